/*
 * Keeps a set of drawing tools from a ToolFactory and keeps a SketchpadData's ink settings in step
 * with whichever tool is selected. Tool commands set the InkCanvas editing mode and then
 * SelectedTool, whose setter reapplies color, opacity and size to the drawing attributes. Size
 * acts on the selected tool. Color and Opacity always read and write the brush tool, and ZoomLevel
 * always reads and writes the zoom tool. Commands are built lazily and cached, and their step
 * handlers assign through these properties, so range checks, sketchpad updates and
 * property-changed notifications happen in one place.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using ValviTec.Core.Command;
using ValviTec.Core.Factory;
using ValviTec.Data.Model.Ink;
using ValviTec.Data.Model.Tools;

namespace ValviTec.Core.ViewModel
{
    /// <summary>
    /// The constructor fills one property per tool kind, and a tool the factory cannot build stays
    /// null. SelectedTool is compared by reference with these properties in several places.
    /// Replacing a property after construction therefore changes which instance counts as, for
    /// example, the stroke eraser.
    /// </summary>
    public class ToolsViewModel : ViewModelBase
    {

        #region Members
        /// <summary>
        /// Currently selected tool
        /// </summary>
        private Tool _selectedTool;

        /// <summary>
        /// Sketchpad data viewmodel instance used by the view
        /// </summary>
        private SketchpadData _sketchpadData;

        /// <summary>
        /// Reference to Tool Factory
        /// </summary>
        private ToolFactory _toolFactory;
        #endregion

        #region Commands

        /// <summary>
        /// Increases the size of the currently selected tool.
        /// </summary>
        private RelayCommand _increaseToolSizeCommand;

        /// <summary>
        /// Decreases the size of the currently selected tool.
        /// </summary>
        private RelayCommand _decreaseToolSizeCommand;

        /// <summary>
        /// Changes the color of the currently selected tool.
        /// </summary>
        private RelayCommand _selectToolColorCommand;

        /// <summary>
        /// Selects a tool.
        /// </summary>
        private RelayCommand _selectToolCommand;

        /// <summary>
        /// Increases the opacity level of the currently selected tool.
        /// </summary>
        private RelayCommand _increaseToolOpacityCommand;

        /// <summary>
        /// Decreases the opacity level of the currently selected tool.
        /// </summary>
        private RelayCommand _decreaseToolOpacityCommand;

        /// <summary>
        /// Increases the zoom level of the currently selected tool.
        /// </summary>
        private RelayCommand _increaseZoomLevelCommand;

        /// <summary>
        /// Decreases the zoom level of the currently selected tool.
        /// </summary>
        private RelayCommand _decreaseZoomLevelCommand;

        #endregion

        #region Tools

        /// <summary>
        /// Brush tool instance.
        /// </summary>
        public Tool BrushTool { get; set; }

        /// <summary>
        /// Brush tool instance used for highlighting text.
        /// </summary>
        public Tool HighlighterTool { get; set; }

        /// <summary>
        /// Stroke eraser tool instance.
        /// </summary>
        public Tool StrokeEraserTool { get; set; }

        /// <summary>
        /// Point eraser tool instance.
        /// </summary>
        public Tool PointEraserTool { get; set; }

        /// <summary>
        /// Zoom tool instance.
        /// </summary>
        public Tool ZoomTool { get; set; }

        /// <summary>
        /// Lasso selection tool
        /// </summary>
        public Tool LassoSelectionTool { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Sketchpad data viewmodel instance used by the view
        /// </summary>
        public virtual SketchpadData SketchpadData
        {
            get { return this._sketchpadData; }
            set
            {
                // Only replaces the reference: no notification is raised and the tool settings are
                // not reapplied to the new instance.
                this._sketchpadData = value;
            }
        }

        /// <summary>
        /// Represents the size of the currently selected tool.
        /// </summary>
        public double Size
        {
            get
            {
                // Reads the size from the selected tool when it implements ISize; tools without a
                // size, and a null selection, report 0.0.
                ISize size = this.SelectedTool as ISize;
                if (size != null)
                {
                    return size.Size;
                }
                return 0.0;
            }
            set
            {
                // Nothing happens when the selected tool has no size.
                ISize size = this.SelectedTool as ISize;
                if (size != null)
                {
                    // Size changes are ignored for the stroke eraser instance, which keeps its 1
                    // by 1 shape, and no notification is raised.
                    if (size == this.StrokeEraserTool)
                    {
                        return;
                    }

                    // Out-of-range values are clamped rather than rejected: with MinSize 2 and
                    // MaxSize 40, setting 55 stores 40 and setting 0 stores 2.
                    if (value < size.MinSize)
                    {
                        size.Size = size.MinSize;
                    }
                    else if (value > size.MaxSize)
                    {
                        size.Size = size.MaxSize;
                    }
                    else
                    {
                        size.Size = value;
                    }

                    // Pushes the stored, clamped value into the eraser shape or ink drawing
                    // attributes before notifying.
                    this.UpdateSketchpad();

                    OnPropertyChanged("Size");
                }
            }
        }

        /// <summary>
        /// Represents the color of the currently selected tool.
        /// </summary>
        public Color Color
        {
            get
            {
                // Always the brush tool's color, whatever tool is selected; requires BrushTool to
                // be a PaintTool.
                return (this.BrushTool as PaintTool).Color;
            }
            set
            {
                (this.BrushTool as PaintTool).Color = value;
                // Rebuilds the ink color from this color and the brush opacity; the helper also
                // raises the Color and Opacity notifications.
                this.UpdateSketchpadDrawingAttributeColor();
            }
        }

        /// <summary>
        /// Represents the opacity level of the currently selected tool.
        /// </summary>
        public float Opacity
        {
            get
            {
                // Like Color, opacity always belongs to the brush tool, and reading it requires
                // BrushTool to be a BrushTool instance.
                return (this.BrushTool as BrushTool).Opacity;
            }
            set
            {
                BrushTool tool = this.BrushTool as BrushTool;
                // When the brush is missing or of another type, the assignment is ignored and
                // nothing is raised.
                if (tool != null)
                {
                    // Clamped like Size: with MinOpacity 0.1 and MaxOpacity 1, a value of 1.2
                    // stores 1 and -0.3 stores 0.1.
                    if (value < tool.MinOpacity)
                    {
                        tool.Opacity = tool.MinOpacity;
                    }
                    else if (value > tool.MaxOpacity)
                    {
                        tool.Opacity = tool.MaxOpacity;
                    }
                    else
                    {
                        tool.Opacity = value;
                    }

                    // Opacity is the alpha channel of the ink color, so the drawing attributes are
                    // rebuilt here.
                    this.UpdateSketchpadDrawingAttributeColor();

                    OnPropertyChanged("Opacity");
                }
            }
        }

        /// <summary>
        /// Represents the currently selected tool.
        /// </summary>
        public Tool SelectedTool
        {
            get
            {
                return this._selectedTool;
            }
            set
            {
                // The field is set before the helpers run, because UpdateSketchpad and Size read
                // SelectedTool to decide what to update.
                this._selectedTool = value;
                OnPropertyChanged("SelectedTool");
                // Color and opacity come from the brush, so this rewrites the ink color from the
                // brush even when the newly selected tool is not the brush.
                if ((_selectedTool is IColor) || 
                    (_selectedTool is IOpacity))
                {
                    // reapply current color and opacity
                    this.UpdateSketchpadDrawingAttributeColor();
                }
                // The stroke eraser is excluded here by type, and the Size setter excludes it by
                // reference, so its 1 by 1 eraser shape is not overwritten. For other sized tools,
                // the current size is reapplied and Size is announced again because it now reads a
                // different tool.
                if (_selectedTool is ISize && !(_selectedTool is StrokeEraserTool))
                {
                    UpdateSketchpad();
                    OnPropertyChanged("Size");
                }

                // update button states
                OnPropertyChanged("IncreaseToolSizeCommand");
                OnPropertyChanged("SelectToolCommand");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Increases the size of the currently selected tool.
        /// </summary>
        public ICommand IncreaseToolSizeCommand
        {
            get
            {
                // Built on first access and cached in the field, so every binding gets the same
                // command; the parameter must be a SteppingFactorType value because it is cast
                // directly.
                return this._increaseToolSizeCommand
                       ?? (this._increaseToolSizeCommand = new RelayCommand(o => { this.IncreaseToolSize((SteppingFactorType) o); }, o => CanToolSizeIncrease));
            }
        }

        public bool CanToolSizeIncrease
        {
            get
            {
                // Same test as CanToolSizeDecrease: true only when the selected tool has a size
                // and is not the stroke eraser instance.
                return (this.SelectedTool is ISize) && (this.SelectedTool != this.StrokeEraserTool);
            }
        }

        private void IncreaseToolSize(SteppingFactorType factor)
        {
            ISize size = this.SelectedTool as ISize;

            if (size != null)
            {
                // Stepping factor values other than Normal and Large leave the size unchanged.
                switch (factor)
                {
                    case SteppingFactorType.Normal:
                        // Assigning through Size clamps the result: with Size 38,
                        // SizeSteppingFactorLarge 5 and MaxSize 40, the new size is 40, not 43.
                        this.Size = this.Size + size.SizeSteppingFactor;
                        break;
                    case SteppingFactorType.Large:
                        this.Size = this.Size + size.SizeSteppingFactorLarge;
                        break;
                }
            }
        }

        /// <summary>
        /// Decreases the size of the currently selected tool.
        /// </summary>
        public ICommand DecreaseToolSizeCommand
        {
            get
            {
                // Cached like the increase command, with the same SteppingFactorType parameter
                // rule.
                return this._decreaseToolSizeCommand
                       ?? (this._decreaseToolSizeCommand = new RelayCommand(o => { this.DecreaseToolSize((SteppingFactorType)o); }, o => CanToolSizeDecrease));
            }
        }

        public bool CanToolSizeDecrease
        {
            get
            {
                return (this.SelectedTool is ISize) && (this.SelectedTool != this.StrokeEraserTool);
            }
        }

        private void DecreaseToolSize(SteppingFactorType factor)
        {
            ISize size = this.SelectedTool as ISize;

            if (size != null)
            {
                switch (factor)
                {
                    case SteppingFactorType.Normal:
                        // Subtracts the step and relies on the Size setter to clamp: Size 3, a
                        // step of 2 and MinSize 2 give 2 rather than 1.
                        this.Size = this.Size - size.SizeSteppingFactor;
                        break;
                    case SteppingFactorType.Large:
                        this.Size = this.Size - size.SizeSteppingFactorLarge;
                        break;
                }
            }
        }

        /// <summary>
        /// Changes the color of the currently selected tool.
        /// </summary>
        public ICommand SelectToolColorCommand
        {
            get
            {
                // Cached on first use, and its can-execute predicate always returns true. A null
                // parameter is ignored, and any other value must unbox to Color.
                return this._selectToolColorCommand
                       ?? (this._selectToolColorCommand = new RelayCommand(o =>
                                                                           {
                                                                               if (o != null)
                                                                               {
                                                                                   this.SelectToolColor((Color)o);
                                                                               }
                                                                           }, o => true));
            }
        }

        public bool CanToolColorChange
        {
            // True only when the selected tool is a BrushTool or a subclass of it.
            get { return this.SelectedTool is BrushTool; }
        }

        private void SelectToolColor(Color color)
        {
            // Goes through the Color setter, so the color always lands on the brush tool and the
            // ink color is rebuilt.
            this.Color = color;
        }

        /// <summary>
        /// Selects a tool.
        /// </summary>
        public ICommand SelectToolCommand
        {
            get
            {
                // The parameter is a Type naming the tool class, and both the action and the
                // predicate cast it.
                return this._selectToolCommand
                       ?? (this._selectToolCommand = new RelayCommand(o => { this.SelectTool((Type)o); }, o => CanSelectTool((Type)o)));
            }
        }

        /// <summary>
        /// Checks the requested type against five tool classes by full name. A class is selectable
        /// only when its instance exists and is enabled. ZoomTool and any other type give false,
        /// and a null type throws ArgumentNullException.
        /// </summary>
        public virtual bool CanSelectTool(Type toolType)
        {
            if (toolType == null)
            {
                throw new ArgumentNullException("toolType");
            }

            // Type.ToString returns the full name for these non-generic classes, so the request is
            // matched against the declared class rather than against the instance's runtime type.
            if (toolType.FullName == typeof(BrushTool).ToString())
            {
                if (this.BrushTool != null && this.BrushTool.IsEnabled)
                {
                    return true;
                }

                return false;
            }
            else if (toolType.FullName == typeof(HighlighterTool).ToString())
            {
                if (this.HighlighterTool != null && this.HighlighterTool.IsEnabled)
                {
                    return true;
                }

                return false;
            }
            else if (toolType.FullName == typeof(StrokeEraserTool).ToString())
            {
                if (this.StrokeEraserTool != null && this.StrokeEraserTool.IsEnabled)
                {
                    return true;
                }

                return false;
            }
            else if (toolType.FullName == typeof(PointEraserTool).ToString())
            {
                if (this.PointEraserTool != null && this.PointEraserTool.IsEnabled)
                {
                    return true;
                }

                return false;
            }
            else if (toolType.FullName == typeof(LassoSelectionTool).ToString())
            {
                if (this.LassoSelectionTool != null && this.LassoSelectionTool.IsEnabled)
                {
                    return true;
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// A null type is ignored. Each comparison uses the tool instance's runtime type; a tool the
        /// factory did not make matches nothing.
        /// </summary>
        public virtual void SelectTool(Type toolType)
        {
            if (toolType == null)
            {
                return;
            }

            // Branches are tried in this order and the first match wins, so if two tool properties
            // had the same runtime type, the earlier one would be chosen; a null tool property
            // yields null through the conditional access and so never matches.
            if (toolType.FullName == this.BrushTool?.GetType().ToString())
            {
                this.SelectBrushTool();
            }
            else if (toolType.FullName == this.HighlighterTool?.GetType().ToString())
            {
                this.SelectHighlighterTool();
            }
            else if (toolType.FullName == this.StrokeEraserTool?.GetType().ToString())
            {
                this.SelectStrokeEraserTool();
            }
            else if (toolType.FullName == this.PointEraserTool?.GetType().ToString())
            {
                this.SelectPointEraserTool();
            }
            else if (toolType.FullName == this.LassoSelectionTool?.GetType().ToString())
            {
                this.SelectLassoSelectionTool();
            }
        }

        protected void SelectLassoSelectionTool()
        {
            // Switches the canvas to selection mode, assigning only when the mode differs, then
            // records the lasso tool as selected.
            if (this.SketchpadData.EditingMode != InkCanvasEditingMode.Select)
            {
                this.SketchpadData.EditingMode = InkCanvasEditingMode.Select;
            }

            this.SelectedTool = this.LassoSelectionTool;
        }

        protected void SelectPointEraserTool()
        {
            if (this.SketchpadData.EditingMode != InkCanvasEditingMode.EraseByPoint)
            {
                // If the point eraser has a size, the SelectedTool setter below resizes the eraser
                // shape to Size by Size through UpdateSketchpad.
                this.SketchpadData.EditingMode = InkCanvasEditingMode.EraseByPoint;
            }

            this.SelectedTool = this.PointEraserTool;
        }

        protected void SelectStrokeEraserTool()
        {
            if (this.SketchpadData.EditingMode != InkCanvasEditingMode.EraseByStroke)
            {
                this.SketchpadData.EditingMode = InkCanvasEditingMode.EraseByStroke;
            }

            this.SelectedTool = this.StrokeEraserTool;

            // Set after SelectedTool, so the stroke eraser always ends up with a 1 by 1 rectangle;
            // neither SelectedTool nor Size resizes this tool.
            this.SketchpadData.EraserShape = new RectangleStylusShape(1, 1);
        }

        protected void SelectHighlighterTool()
        {
            if (this.SketchpadData.EditingMode != InkCanvasEditingMode.Ink)
            {
                this.SketchpadData.EditingMode = InkCanvasEditingMode.Ink;
            }
            // The highlighter flag and rectangular tip are set before SelectedTool, so the
            // setter's color and size updates apply to attributes already marked as highlighter.
            this.SketchpadData.DrawingAttributes.IsHighlighter = true;
            this.SketchpadData.DrawingAttributes.StylusTip = StylusTip.Rectangle;
            this.SelectedTool = this.HighlighterTool;
        }

        protected void SelectBrushTool()
        {
            if (this.SketchpadData.EditingMode != InkCanvasEditingMode.Ink)
            {
                this.SketchpadData.EditingMode = InkCanvasEditingMode.Ink;
            }

            // Restores the round tip; IsHighlighter is cleared after SelectedTool, so switching
            // from the highlighter to the brush turns the flag off.
            this.SketchpadData.DrawingAttributes.StylusTip = StylusTip.Ellipse;
            this.SelectedTool = this.BrushTool;
            this.SketchpadData.DrawingAttributes.IsHighlighter = false;
        }

        /// <summary>
        /// Increases the opacity level of the currently selected tool.
        /// </summary>
        public ICommand IncreaseToolOpacityCommand
        {
            get
            {
                // Cached like the size commands, and the parameter is cast to SteppingFactorType.
                return this._increaseToolOpacityCommand
                       ?? (this._increaseToolOpacityCommand = new RelayCommand(o => { this.IncreaseToolOpacity((SteppingFactorType)o); }, o => CanToolOpacityIncrease));
            }
        }

        public bool CanToolOpacityIncrease
        {
            get
            {
                // Both opacity predicates allow stepping only while a BrushTool is selected, and
                // Opacity writes the brush tool.
                return (this.SelectedTool is BrushTool);
            }
        }

        private void IncreaseToolOpacity(SteppingFactorType factor)
        {
            // Step sizes come from the selected tool, but the value goes through Opacity to the
            // brush and is clamped there: opacity 0.9 plus a step of 0.25 with MaxOpacity 1 stores
            // 1.
            IOpacity opacity = this.SelectedTool as IOpacity;

            if (opacity != null)
            {
                switch (factor)
                {
                    case SteppingFactorType.Normal:
                        this.Opacity = this.Opacity + opacity.OpacitySteppingFactor;
                        break;
                    case SteppingFactorType.Large:
                        this.Opacity = this.Opacity + opacity.OpacitySteppingFactorLarge;
                        break;
                }
            }
        }

        /// <summary>
        /// Decreases the opacity level of the currently selected tool.
        /// </summary>
        public ICommand DecreaseToolOpacityCommand
        {
            get
            {
                return this._decreaseToolOpacityCommand
                       ?? (this._decreaseToolOpacityCommand = new RelayCommand(o => { this.DecreaseToolOpacity((SteppingFactorType)o); }, o => CanToolOpacityDecrease));
            }
        }

        public bool CanToolOpacityDecrease
        {
            get
            {
                return (this.SelectedTool is BrushTool);
            }
        }

        private void DecreaseToolOpacity(SteppingFactorType factor)
        {
            // Mirrors the increase: opacity 0.2 minus a step of 0.25 with MinOpacity 0.1 stores
            // 0.1.
            IOpacity opacity = this.SelectedTool as IOpacity;

            if (opacity != null)
            {
                switch (factor)
                {
                    case SteppingFactorType.Normal:
                        this.Opacity = this.Opacity - opacity.OpacitySteppingFactor;
                        break;
                    case SteppingFactorType.Large:
                        this.Opacity = this.Opacity - opacity.OpacitySteppingFactorLarge;
                        break;
                }
            }
        }

        /// <summary>
        /// Increases the zoom level of the currently selected tool.
        /// </summary>
        public ICommand IncreaseZoomLevelCommand
        {
            get
            {
                // Both zoom commands act on the ZoomTool property, not on the selected tool.
                return this._increaseZoomLevelCommand
                       ?? (this._increaseZoomLevelCommand = new RelayCommand(o => { this.IncreaseZoomLevel((SteppingFactorType)o); }, o => CanZoomLevelIncrease));
            }
        }

        public bool CanZoomLevelIncrease
        {
            get
            {
                // Zooming in is offered only while a BrushTool is selected, whereas zooming out is
                // always offered.
                return (this.SelectedTool is BrushTool);
            }
        }

        private void IncreaseZoomLevel(SteppingFactorType factor)
        {
            // A missing zoom tool, or one that is not a ZoomTool, makes this do nothing.
            ZoomTool zoomTool = this.ZoomTool as ZoomTool;

            if (zoomTool != null)
            {
                // Starting from the current level means an unrecognised stepping factor reassigns
                // the same level.
                float newZoomLevel = this.ZoomLevel;

                switch (factor)
                {
                    case SteppingFactorType.Normal:
                        newZoomLevel = zoomTool.ZoomLevel + zoomTool.ZoomLevelSteppingFactor;
                        break;
                    case SteppingFactorType.Large:
                        newZoomLevel = zoomTool.ZoomLevel + zoomTool.ZoomLevelSteppingFactorLarge;
                        break;
                }

                // Unlike size and opacity, an out-of-range step is rejected rather than clamped:
                // at 1.8 with a step of 0.5 and MaxZoomLevel 2, the candidate 2.3 fails and the
                // level stays 1.8.
                if (newZoomLevel <= zoomTool.MaxZoomLevel)
                {
                    this.ZoomLevel = newZoomLevel;
                }
            }
        }

        /// <summary>
        /// Decreases the zoom level of the currently selected tool.
        /// </summary>
        public ICommand DecreaseZoomLevelCommand
        {
            get
            {
                return this._decreaseZoomLevelCommand
                       ?? (this._decreaseZoomLevelCommand = new RelayCommand(o => { this.DecreaseZoomLevel((SteppingFactorType)o); }, o => CanZoomLevelDecrease));
            }
        }

        public static bool CanZoomLevelDecrease
        {
            get
            {
                // Static and constant, so the decrease command is always enabled;
                // DecreaseZoomLevel enforces the lower bound.
                return true;
            }
        }

        /// <summary>
        /// Represents the zoom level.
        /// </summary>
        public float ZoomLevel
        {
            get
            {
                // Requires the ZoomTool property to hold a ZoomTool.
                return (this.ZoomTool as ZoomTool).ZoomLevel;
            }
            set
            {
                ZoomTool tool = this.ZoomTool as ZoomTool;
                if (tool != null)
                {
                    // Any value is accepted here; only the step methods check MinZoomLevel and
                    // MaxZoomLevel.
                    tool.ZoomLevel = value;
                    UpdateSketchpadScaleTransform();

                    OnPropertyChanged("ZoomLevel");
                }
            }
        }

        private void UpdateSketchpadScaleTransform()
        {
            // Scaling is uniform because X and Y both take the zoom level, so a level of 1.5 draws
            // the sketchpad at 150 percent in each direction.
            this.SketchpadData.SketchpadScaleTransform.ScaleX = ZoomLevel;
            this.SketchpadData.SketchpadScaleTransform.ScaleY = ZoomLevel;
        }

        private void DecreaseZoomLevel(SteppingFactorType factor)
        {
            ZoomTool zoomTool = this.ZoomTool as ZoomTool;

            if (zoomTool != null)
            {
                float newZoomLevel = this.ZoomLevel;

                switch (factor)
                {
                    case SteppingFactorType.Normal:
                        newZoomLevel = zoomTool.ZoomLevel - zoomTool.ZoomLevelSteppingFactor;
                        break;
                    case SteppingFactorType.Large:
                        newZoomLevel = zoomTool.ZoomLevel - zoomTool.ZoomLevelSteppingFactorLarge;
                        break;
                }

                // Levels below the minimum are refused: at 0.6 with a step of 0.25 and
                // MinZoomLevel 0.5, the candidate 0.35 fails and the level stays 0.6.
                if (newZoomLevel >= zoomTool.MinZoomLevel)
                {
                    this.ZoomLevel = newZoomLevel;
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Tools ViewModel constructor.
        /// </summary>
        /// <param name="toolFactory">Tool Factory object.</param>
        public ToolsViewModel(ToolFactory toolFactory)
        {
            if (toolFactory == null)
            {
                // Thrown before any state is created.
                throw new ArgumentNullException("toolFactory");
            }

            this._toolFactory = toolFactory;

            // The sketchpad data exists before any tool is created, so the drawing attribute
            // writes at the end have a target.
            this._sketchpadData = new SketchpadData();
            
            // Each tool is created in its own try block, so a factory that throws
            // NotImplementedException for one kind leaves only that property null. Other exception
            // types are not caught and abort construction.
            try
            {
                this.BrushTool = this._toolFactory.CreateBrushTool();
                this._selectedTool = this.BrushTool;
            }
            catch (NotImplementedException notImplementedException)
            {
                Trace(notImplementedException);
            }

            try
            {
                this.HighlighterTool = this._toolFactory.CreateHighlighterTool();
            }
            catch (NotImplementedException notImplementedException)
            {
                Trace(notImplementedException);
            }

            try
            {
                this.PointEraserTool = this._toolFactory.CreatePointEraserTool();
            }
            catch (NotImplementedException notImplementedException)
            {
                Trace(notImplementedException);
            }

            try
            {
                this.StrokeEraserTool = this._toolFactory.CreateStrokeEraserTool();
            }
            catch (NotImplementedException notImplementedException)
            {
                Trace(notImplementedException);
            }

            try
            {
                this.LassoSelectionTool = _toolFactory.CreateLassoSelectionTool();
            }
            catch (NotImplementedException notImplementedException)
            {
                Trace(notImplementedException);
            }

            try
            {
                this.ZoomTool = _toolFactory.CreateZoomTool();
            }
            catch (NotImplementedException notImplementedException)
            {
                Trace(notImplementedException);
            }

            // Assigned to the field directly, bypassing the SelectedTool setter, so no
            // notifications fire; the lines below apply the brush settings by hand instead.
            this._selectedTool = this.BrushTool;

            // Without a brush there is no colour, opacity or size to start the ink with.
            if (this.BrushTool == null)
            {
                return;
            }

            // Opacity becomes the ScA channel alongside the brush color's ScRGB channels, as in
            // UpdateSketchpadDrawingAttributeColor.
            this._sketchpadData.DrawingAttributes.Color =  Color.FromScRgb(this.Opacity, this.Color.ScR, this.Color.ScG, this.Color.ScB);
            this._sketchpadData.DrawingAttributes.Height = this.Size;
            // Width is Size divided by the aspect ratio, so Size 12 with AspectRatio 3 gives
            // Height 12 and Width 4; the brush must implement IAspectRatio.
            this._sketchpadData.DrawingAttributes.Width = this.Size / (this.SelectedTool as IAspectRatio).AspectRatio;

        }
        #endregion

        #region Private Methods

        private void UpdateSketchpad()
        {
            // The point eraser is tested first. A BrushTool or subclass updates the ink
            // attributes, and any other tool leaves the sketchpad unchanged.
            if (this.SelectedTool is PointEraserTool)
            {
                // The eraser shape is a square whose side is the current Size.
                this.SketchpadData.EraserShape = new RectangleStylusShape(this.Size, this.Size);
            }
            else if (this.SelectedTool is BrushTool)
            {
                this.SketchpadData.DrawingAttributes.Height = this.Size;
                // Uses the same height-to-width rule as the constructor: Size 10 and AspectRatio 2
                // give Width 5.
                this.SketchpadData.DrawingAttributes.Width = this.Size / (this.SelectedTool as IAspectRatio).AspectRatio;
            }
        }

        private void UpdateSketchpadDrawingAttributeColor()
        {
            // Combines the brush opacity, as alpha, with the brush color's ScRGB channels: opacity
            // 0.5 on pure red gives half-transparent red ink.
            this.SketchpadData.DrawingAttributes.Color = Color.FromScRgb(this.Opacity, this.Color.ScR, this.Color.ScG, this.Color.ScB);
            OnPropertyChanged("Color");
            OnPropertyChanged("Opacity");
        }

        private static void Trace(Exception notImplementedException)
        {
            // Writes only the message to the console and does not rethrow, so construction
            // continues with that tool left null.
            Console.WriteLine(notImplementedException.Message);
        }

        #endregion

    }
}
