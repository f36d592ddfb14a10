/*
 * Keeps the painter's tool state on top of the base tool selection: it remembers the last brush
 * chosen and switches between point and stroke erasing. An eraser choice comes in through
 * SelectEraserTypeCommand and is stored by the EraserType setter. The setter then selects the
 * matching eraser tool and updates the two flags a view can bind to.
 */
using System;
using System.Windows.Input;
using ValviTec.Core.Command;
using ValviTec.Core.Factory;
using ValviTec.Core.ViewModel;
using ValviTec.Data.Model.Tools;
using FP.Core.Factory;

namespace FP.Core.ViewModel
{
    public class FPToolsViewModel : ToolsViewModel
    {
        private bool _isPointEraserSelected;
        private bool _isStrokeEraserSelected;
        /// <summary>
        /// Set only by SelectTool, and only for BrushTool.
        /// </summary>
        private Type _lastDrawingTool;
        private EraserType _selectedEraserType;
        private RelayCommand _selectedEraserTypeCommand;


        public Type LastDrawingTool
        {
            get { return _lastDrawingTool; }
            set { _lastDrawingTool = value; }
        }

        /// <summary>
        /// Starts with point erasing marked as chosen but selects no eraser tool; the stroke flag
        /// keeps its default false.
        /// </summary>
        public FPToolsViewModel(FPToolFactory factory) : base(factory)
        {
            _isPointEraserSelected = true;
            _selectedEraserType = EraserType.Point;
        }

        public EraserType EraserType
        {
            get { return _selectedEraserType; }
            set
            {
                // The value is stored and the change raised even when OnEraserTypeChanged returns
                // early, so EraserType can differ from the two flags.
                _selectedEraserType = value;
                OnEraserTypeChanged(_selectedEraserType);
                OnPropertyChanged("EraserType");
            }
        }

        public ICommand SelectEraserTypeCommand
        {
            get
            {
                // Created once on first read and always executable.
                return _selectedEraserTypeCommand ?? (_selectedEraserTypeCommand
                                                      = new RelayCommand(SelectEraserType, t => true));
            }
        }

        public bool IsPointEraserSelected
        {
            get { return _isPointEraserSelected; }
            set
            {
                _isPointEraserSelected = value;
                OnPropertyChanged("IsPointEraserSelected");
            }
        }

        public bool IsStrokeEraserSelected
        {
            get { return _isStrokeEraserSelected; }
            set
            {
                _isStrokeEraserSelected = value;
                OnPropertyChanged("IsStrokeEraserSelected");
            }
        }

        #region Private Methods

        private void OnEraserTypeChanged(EraserType eraserType)
        {
            // Both eraser kinds depend on whether the factory lets PointEraserTool be selected; if
            // not, no tool is selected and both flags keep their values.
            if (!CanSelectTool(typeof (PointEraserTool)))
                return;

            switch (eraserType)
            {
                case EraserType.Stroke:
                    SelectStrokeEraserTool();
                    IsPointEraserSelected = false;
                    IsStrokeEraserSelected = true;
                    break;
                case EraserType.Point:
                    SelectPointEraserTool();
                    IsPointEraserSelected = true;
                    IsStrokeEraserSelected = false;
                    break;
            }
        }

        public override void SelectTool(Type toolType)
        {
            if (toolType == null) return;

            // Type.ToString returns the full name, so only BrushTool itself is remembered as the
            // last drawing tool; a null type returns before the base call.
            if (toolType.FullName == typeof(BrushTool).ToString())
                LastDrawingTool = toolType;

            base.SelectTool(toolType);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// param must hold an EraserType; a value of another type makes the unboxing cast throw.
        /// </summary>
        void SelectEraserType(object param)
        {
            EraserType = (EraserType)param;
        }
        #endregion
    }
}
