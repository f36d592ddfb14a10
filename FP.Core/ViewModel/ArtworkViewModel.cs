/*
 * Wraps one Artwork together with its layer list and routes stroke edits, saving and image export.
 * Drawing and erasing go to the current layer's strokes and set Artwork.IsModified, while Add
 * fills the layer without marking a change, which Open in the list view model relies on when
 * loading. Save writes Artwork.Strokes in ISF format and clears the modified flag; Export is
 * static and renders any visual to an image file.
 */
using ValviTec.Core.ViewModel;
using FP.Data.Model;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using FileManager;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace FP.Core.ViewModel
{
    public class ArtworkViewModel : ViewModelBase
    {
        #region private variables
        private LayerListViewModel layerListViewModel;
        private Artwork artwork;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ArtworkViewModel()
        {
            layerListViewModel = new LayerListViewModel();
            artwork = new Artwork();
        }

        #region Property Artwork (Artwork)
        /// <summary>
        /// The artwork contains information about this artwork.
        /// </summary>
        public Artwork Artwork
        {
            get { return this.artwork; }
            set
            {
                this.artwork = value;
                this.OnPropertyChanged("Artwork");
            }
        }
        #endregion

        #region Property LayerListViewModel (LayerListViewModel)
        /// <summary>
        /// Contains the list of Layers that are contained in this artwork.
        /// </summary>
        public LayerListViewModel LayerListViewModel
        {
            get { return this.layerListViewModel; }
        }
        #endregion

        #region Add strokes to the active layer and mark the artwork as modified.
        public void CollectStroke(StrokeCollection strokes)
        {
            // The flag is only written when it changes from false to true; later strokes leave it
            // as it is.
            if (this.Artwork.IsModified == false)
            {
                this.Artwork.IsModified = true;
            }
            this.layerListViewModel.CurrentLayer.Layer.Strokes.Add(strokes);
        }
        #endregion

        #region Remove strokes from the active layer.
        /// <param name="strokes"></param>
        public void RemoveStrokes(StrokeCollection strokes)
        {
            if (this.Artwork.IsModified == false)
            {
                this.Artwork.IsModified = true;
            }
            this.layerListViewModel.CurrentLayer.Layer.Strokes.Remove(strokes);
        }
        #endregion

        /// <summary>
        /// Save the strokes to disk
        /// </summary>
        public bool Save(string fileName)
        {
            // The file receives Artwork.Strokes; afterwards the path is remembered and the flag
            // reset, so the parameterless CreateNewArtwork in the list view model treats the
            // drawing as saved.
            FileHandler.Save(fileName, this.Artwork.Strokes, SaveFormat.Isf);
            this.Artwork.FullPath = fileName;
            this.Artwork.IsModified = false;
            return true;
        }

        /// <summary>
        /// Export the specified visual to an image file
        /// </summary>
        public static bool Export(string exportFileName, ContainerVisual visual, ExportFormat exportFormat, Brush canvasBackground)
        {
            if (visual == null)
            {
                return false;
            }

            Rect _rect = visual.DescendantBounds;
            // An empty Rect reports negative infinite width and height, so a visual with no
            // content returns false here.
            if (_rect.Height < 0 && _rect.Width < 0)
            {
                return false;
            }

            // Bounds are truncated to whole pixels; for example, 300.7 by 200.2 gives a 300 by 200
            // bitmap at 96 DPI, one pixel per device-independent unit.
            int _height = (int)visual.DescendantBounds.Height;
            int _width = (int)visual.DescendantBounds.Width;

            RenderTargetBitmap _target = new RenderTargetBitmap(
                _width, _height, 96, 96, PixelFormats.Pbgra32);

            // A VisualBrush maps the visual's content bounds onto the rectangle it fills, so
            // content away from the origin is still drawn from the bitmap's top-left corner.
            VisualBrush _brush = new VisualBrush(visual);
            DrawingVisual _drawingVisual = new DrawingVisual();
            DrawingContext _drawingContext = _drawingVisual.RenderOpen();
            using (_drawingContext)
            {
                // The background is painted first so the visual lands on top of it; skipping it
                // leaves uncovered pixels transparent.
                if (exportFormat != ExportFormat.PngWithTransparency) // PNG with transparency keeps transparent pixels
                {
                    _drawingContext.DrawRectangle(
                        canvasBackground,
                        null,
                        new Rect(new Point(0, 0),
                        new Point(_width, _height)));
                }
                _drawingContext.DrawRectangle(
                    _brush,
                    null,
                    new Rect(
                        new Point(0, 0),
                        new Point(_width, _height)));
            }
            // The drawing content is committed when the context is closed at the end of the using
            // block, so rendering has to come after it.
            _target.Render(_drawingVisual);

            FileHandler.Export(exportFileName, _target, exportFormat);
            return true;
        }

        #region Add a stroke to the active layer of the artwork.
        /// <summary>
        /// Unlike CollectStroke, this leaves IsModified untouched.
        /// </summary>
        public void Add(StrokeCollection strokes)
        {
            this.layerListViewModel.CurrentLayer.Layer.Strokes.Add(strokes);
        }
        #endregion



    }
}
