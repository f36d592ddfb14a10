/*
 * Renders an ink stroke collection into a bitmap, lets a bound view choose a crop rectangle over
 * it, and writes the cropped result to a file through FileHandler. The constructor draws the image
 * once and records its size as the crop tool size. The CroppedArea values are measured in
 * crop-tool units, and the FinalCrop and Max values scale them to image pixels. ExportArtwork
 * turns that selection into a pixel rectangle, re-renders with a transparent margin for PNG, and
 * reports each outcome through the Messenger. Most members dereference the image, so the view
 * model needs at least one stroke.
 */
using ValviTec.Core.Command;
using Export.Control;
using Export.Helper;
using FileManager;
using Messenger = FP.Core.Messenger;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media;

namespace Export.ViewModel
{
    public class ExportViewModel : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Source of the rendered image; null or empty yields a null image.
        /// </summary>
        private System.Windows.Ink.StrokeCollection Strokes = null;

        private double _croppedAreaHeight;
        private double _croppedAreaWidth;
        private double _croppedAreaLeft;
        private double _croppedAreaTop;
        private double _imageHeight;
        private double _imageWidth;

        private ImageSource _image;
        private Model.ExportData _exportData;

        private CropState _cropState;

        private RelayCommand _exportCommand;

        /// <summary>
        /// Size the CroppedArea values are measured against; CreateImageForCropping sets these two
        /// fields directly to the rendered bitmap size, so no change notification is raised.
        /// </summary>
        private double _cropToolHeight;

        private double _cropToolWidth;

        private Messenger _messenger;
        #endregion

        #region Constructors

        /// <summary>
        /// Every other constructor chains here, so the white-background image and the default file
        /// name exist before any overload replaces the data or the name.
        /// </summary>
        public ExportViewModel(System.Windows.Ink.StrokeCollection strokes)
        {
            Strokes = strokes;
            _exportData = new Model.ExportData();
            _image = CreateImageForCropping(false);
            Messenger = new Messenger();
            ExportFileName = Constants.DEFAULT_FILE_NAME;
        }

        public ExportViewModel(System.Windows.Ink.StrokeCollection strokes, Model.ExportData exportData) 
            : this(strokes)
        {
            // Replaces the fresh ExportData created by the chained constructor.
            _exportData = exportData;
        }

        public ExportViewModel(System.Windows.Ink.StrokeCollection strokes, string fileName) 
            : this(strokes)
        {
            ExportFileName = fileName;
        }

        public ExportViewModel(System.Windows.Ink.StrokeCollection strokes, Model.ExportData exportData, string exportFileName)
            :this(strokes, exportData)
        {
            ExportFileName = exportFileName;
        }

        #endregion

        #region public require members

        public Messenger Messenger { get => _messenger; set => _messenger = value; }

        #endregion Public Members

        #region variable members

        public double CroppedAreaHeight
        {
            get { return _croppedAreaHeight; }
            set
            {
                _croppedAreaHeight = value;
                // The crop tool height is also announced so bindings that combine both values
                // refresh together.
                OnPropertyChanged(Constants.CROPPED_AREA_HEIGHT);
                OnPropertyChanged(Constants.CROP_TOOL_HEIGHT);
            }
        }

        public double CroppedAreaWidth
        {
            get { return _croppedAreaWidth; }
            set
            {
                _croppedAreaWidth = value;
                OnPropertyChanged(Constants.CROPPED_AREA_WIDTH);
                OnPropertyChanged(Constants.CROP_TOOL_WIDTH);
            }
        }

        public double CroppedAreaLeft
        {
            get { return _croppedAreaLeft; }
            set
            {
                _croppedAreaLeft = value;
                OnPropertyChanged(Constants.CROP_TOOL_WIDTH);
            }
        }

        public double CroppedAreaTop
        {
            get { return _croppedAreaTop; }
            set
            {
                _croppedAreaTop = value;
                OnPropertyChanged(Constants.CROP_TOOL_WIDTH);
            }
        }



        /// <summary>
        /// Stored only; the crop maths reads the rendered image's own size instead.
        /// </summary>
        public double ImageHeight
        {
            get { return _imageHeight; }
            set { _imageHeight = value; }
        }

        public double ImageWidth
        {
            get { return _imageWidth; }
            set { _imageWidth = value; }
        }

        public ImageSource Image
        {
            get { return _image; }
        }

        public Model.ExportData ExportData
        {
            get { return _exportData; }
            set 
            {
                _exportData = value;
                OnPropertyChanged(Constants.EXPORT_DATA);
            }
        }

        public ExportFormat ExportFormat
        {
            // Reads through the ExportData instance, so a null ExportData makes this throw.
            get { return _exportData.ExportFormat; }
            set 
            {
                // Setting the same format again raises no notifications.
                if (_exportData.ExportFormat == value) return;

                _exportData.ExportFormat = value;
                OnPropertyChanged(Constants.EXPORT_FORMAT);
                // IsTransparencySupported is derived from the format, so it must be re-announced
                // here.
                OnPropertyChanged(Constants.IS_TRANSPARENCY_SUPPORTED);
            }
        }

        public bool IsTransparencySupported
        {
            // Only PNG is reported as transparent, and only PNG exports on a transparent margin.
            get { return ExportFormat == ExportFormat.Png; }
        }

        public CropState CropState
        {
            get { return _cropState; }
            set
            {
                _cropState = value;
                OnPropertyChanged(Constants.CROP_STATE);
                // CanExport is derived from the crop state and is re-announced with it.
                OnPropertyChanged(Constants.CAN_EXPORT);
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                // Created on first access and reused; its can-execute always returns true,
                // whatever CanExport reports.
                if (_exportCommand == null)
                {
                    _exportCommand = new RelayCommand(p => ExportArtwork(), p => true);
                }

                return _exportCommand;
            }
        }

        public bool CanExport
        {
            get { return CropState == CropState.Cropping || CropState == CropState.Previewing; }
        }

        #region Helper Members

        public double CropToolHeight
        {
            get { return _cropToolHeight; }
            // Writes only the field; the CroppedArea values are not rescaled to the new size.
            set 
            {
                _cropToolHeight = value;
                OnPropertyChanged(Constants.CROPPED_AREA_TOP);
                OnPropertyChanged(Constants.CROP_TOOL_HEIGHT);
            }
        }

        public double CropToolWidth
        {
            get { return _cropToolWidth; }
            set
            {
                _cropToolWidth = value;
                OnPropertyChanged(Constants.CROPPED_AREA_LEFT);
                OnPropertyChanged(Constants.CROP_TOOL_WIDTH);
            }
        }

        /// <summary>
        /// Image height left below the crop's top edge, in pixels; with image height 600,
        /// CroppedAreaTop 100 and CropToolHeight 300 it is 600 - 600*100/300 = 400.
        /// </summary>
        public double MaxCropHeight
        {
            get { return _image.Height - _image.Height * CroppedAreaTop/CropToolHeight; }
        }

        public double MaxCropWidth
        {
            get { return _image.Width - _image.Width * CroppedAreaLeft/CropToolWidth; }
        }

        public int FinalCropHeight
        {
            get
            {
                // A zero height means nothing has been selected yet, so the whole image height is
                // used.
                if (CroppedAreaHeight == 0.0) return (int)_image.Height;

                // Scales crop-tool units to pixels: image 600, CroppedAreaHeight 150,
                // CropToolHeight 300 gives 300; the two-decimal round is then truncated by the int
                // cast.
                return (int)System.Math.Round(_image.Height * CroppedAreaHeight / CropToolHeight, 2);
            }
            set
            {
                // Both branches apply the inverse scaling: 300 pixels with tool 300 and image 600
                // sets CroppedAreaHeight to 150.
                if (value > FinalCropHeight)
                {
                    CroppedAreaHeight = CropToolHeight * value / _image.Height;
                }
                else
                {
                    CroppedAreaHeight = CropToolHeight * value / _image.Height;
                }
                OnPropertyChanged(Constants.FINAL_CROP_HEIGHT);
                OnPropertyChanged(Constants.CROPPED_AREA_HEIGHT);
            }
        }

        public int FinalCropWidth
        {
            get
            {
                // Same rule as the height: zero width selects the full image width.
                if (CroppedAreaWidth == 0.0) return (int)_image.Width;

                return (int)System.Math.Round(_image.Width * CroppedAreaWidth / CropToolWidth, 2);
            }
            set
            {
                // Inverse of the getter, turning a pixel width back into crop-tool units.
                if (value > FinalCropWidth)
                {
                    CroppedAreaWidth = CropToolWidth * value / _image.Width;
                }
                else
                {
                    CroppedAreaWidth = CropToolWidth * value / _image.Width;
                }
                OnPropertyChanged(Constants.FINAL_CROP_WIDTH);
                OnPropertyChanged(Constants.CROPPED_AREA_WIDTH);
            }
        }

        /// <summary>
        /// Defaults to Constants.DEFAULT_FILE_NAME; an empty value makes ExportArtwork stop before
        /// writing.
        /// </summary>
        public string ExportFileName { get; set; }
        #endregion Helper Members

        #endregion Variable Members

        #region Private Methods

        /// <summary>
        /// Draws the strokes, trims the bitmap to their bounds, and centres the result on a canvas
        /// 100 pixels larger in each dimension, so 50 pixels of margin surround the strokes on
        /// every side.
        /// </summary>
        private ImageSource CreateImageForCropping(bool transparent)
        {
            if (Strokes == null) return null;
            if (Strokes.Count == 0) return null;

            System.Windows.Media.Imaging.RenderTargetBitmap strokesBitmap = null;
            System.Windows.Rect rect = Strokes.GetBounds();

            // The bitmap spans from the origin to the far edge of the strokes.
            int width = (int)(rect.Width + rect.X);
            int height = (int)(rect.Height + rect.Y);

            strokesBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 96.0, 96.0, PixelFormats.Pbgra32);
            System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
            System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen();

            using (drawingContext)
            {
                Strokes.Draw(drawingContext);
            }

            strokesBitmap.Render(drawingVisual);



            // Trims to the stroke bounds, since the bitmap itself starts at the origin.
            System.Windows.Int32Rect cropRect = new System.Windows.Int32Rect((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

            // Part of the strokes left of the origin is not in the bitmap, so the crop starts at 0
            // and loses that width: X -10 with width 100 gives X 0, width 90.
            if (rect.X < 0.0)
            {
                cropRect.X = 0;
                cropRect.Width = (int)(cropRect.Width + rect.X);
            }
            if (rect.Y < 0.0)
            {
                cropRect.Y = 0;
                cropRect.Height = (int)(cropRect.Height + rect.Y);
            }
            // Caps the far edges at 2900 pixels, so a stroke reaching Y 3000 from Y 100 keeps
            // height 2800.
            if (cropRect.Y + cropRect.Height > 2900)
            {
                cropRect.Height = 2900 - cropRect.Y;
            }
            if (cropRect.X + cropRect.Width > 2900)
            {
                cropRect.Width = 2900 - cropRect.X;
            }

            ImageSource imageSource = new System.Windows.Media.Imaging.CroppedBitmap(strokesBitmap, cropRect);

            System.Windows.Media.Imaging.RenderTargetBitmap backgroundBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
                (int) (imageSource.Width + 100.0), (int) (imageSource.Height + 100.0), 
                96, 96, PixelFormats.Pbgra32);

            drawingVisual = new System.Windows.Media.DrawingVisual();
            drawingContext = drawingVisual.RenderOpen();
            // Offsets the strokes by half the added margin so they sit centred on the canvas.
            System.Windows.Rect DrawingImageRect = new System.Windows.Rect(
                (backgroundBitmap.Width - imageSource.Width) / 2,
                (backgroundBitmap.Height - imageSource.Height) / 2,
                imageSource.Width,
                imageSource.Height
                );
            using (drawingContext)
            {
                // Add a white background if the selected background is the white option
                if (!transparent)
                {
                    drawingContext.DrawRectangle(
                        Brushes.White,
                        null,
                        new System.Windows.Rect(
                            0, 0,
                            backgroundBitmap.Width, backgroundBitmap.Height));
                }

                // Add the strokes image to the canvas
                drawingContext.DrawImage(imageSource, DrawingImageRect);
            }
            backgroundBitmap.Render(drawingVisual);

            

            // Because these fields are overwritten on every call, the transparent re-render during
            // export resets the crop tool size as well.
            _cropToolHeight = backgroundBitmap.Height;
            _cropToolWidth = backgroundBitmap.Width;

            return backgroundBitmap;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Converts the selection into a pixel rectangle, asks for the export dialog, and writes
        /// the file unless the name is empty.
        /// </summary>
        public void ExportArtwork()
        {

            System.Windows.Size cropToolSize = new System.Windows.Size(_cropToolWidth, _cropToolHeight);
            System.Windows.Rect rect = new System.Windows.Rect(
                0, 0, _image.Width, _image.Height);

            // Left and top are scaled from crop-tool units to pixels: image width 600, tool width
            // 300, CroppedAreaLeft 50 gives X 100.
            rect.X = rect.Width * CroppedAreaLeft / cropToolSize.Width;
            rect.Y = rect.Height * CroppedAreaTop / cropToolSize.Height;

            System.Windows.Int32Rect cropRect = new System.Windows.Int32Rect( 
                (int) Math.Floor(rect.Left), (int)Math.Floor(rect.Top),
                FinalCropWidth, FinalCropHeight);

            // Shrinks the rectangle so it ends at the image edge: Y 100 with height 550 on a
            // 600-pixel image becomes height 500.
            if (cropRect.Height + cropRect.Y > _image.Height)
            {
                cropRect.Height = (int) (cropRect.Height - ((cropRect.Height + cropRect.Y) - _image.Height));
            }
            if (cropRect.Width + cropRect.X > _image.Width)
            {
                cropRect.Width = (int) (cropRect.Width - ((cropRect.Width + cropRect.X) - _image.Width));
            }
            
            // The dialog is requested before the file name is checked, so an empty name ends the
            // export without writing anything.
            Messenger.NotifyColleagues(Message.ShowExportArtworkDialog.ToString());

            if (String.IsNullOrEmpty(ExportFileName))
            {
                return;
            }

            try
            {
                // The transparent format re-renders on a transparent margin; the same rectangle fits
                // because the size depends only on the strokes.
                if (IsTransparencySupported)
                {
                    // Renders with no white fill so the 50-pixel margin stays transparent in the
                    // exported file.
                    System.Windows.Media.Imaging.BitmapSource transparentImage = (System.Windows.Media.Imaging.BitmapSource)CreateImageForCropping(true);
                    FileHandler.Export(ExportFileName, new System.Windows.Media.Imaging.CroppedBitmap(transparentImage, cropRect), ExportFormat);
                }
                else
                {
                    // Other formats export from the white-background image already on screen.
                    FileHandler.Export(ExportFileName, new System.Windows.Media.Imaging.CroppedBitmap((System.Windows.Media.Imaging.BitmapSource)_image, cropRect), ExportFormat);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only an access failure is caught, and the window stays open; any other exception
                // leaves this method.
                Messenger.NotifyColleagues(Message.ShowUnauthorizedAccessDialog.ToString());
                return;
            }
            
            // Closing and showing the saved file happen only after a successful write.
            Messenger.NotifyColleagues(Message.CloseWindow.ToString());
            Messenger.NotifyColleagues(Message.ShowSavedFile.ToString());
        }
        #endregion 

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Calls to this are dropped unless DEBUG is defined; it looks the name up among this
        /// object's properties.
        /// </summary>
        [Conditional( "DEBUG" ), DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so an unsubscribe between the null check and the call cannot leave
            // a null handler.
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null )
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
