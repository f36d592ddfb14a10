using System.Windows.Documents;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Diagnostics;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Markup;

namespace Export.Control
{
    public class CropControl : UserControl, IComponentConnector
    {
        private static Color CheckeredBrush1DefaultColor = (Color)ColorConverter.ConvertFromString("#11808080");
        private static Color CheckeredBrush2DefaultColor = (Color)ColorConverter.ConvertFromString("#11B3B3B3");
        private static Color PreviewBrush1Color = (Color)ColorConverter.ConvertFromString("#00FFFFFF");
        private static Color PreviewBrush2Color = (Color)ColorConverter.ConvertFromString("#00FFFFFF");

        public static readonly DependencyProperty CheckeredBrush1Property = DependencyProperty.Register("CheckeredBrush1", typeof(Brush), typeof(CropControl), new UIPropertyMetadata(new SolidColorBrush(CheckeredBrush1DefaultColor)));
        public static readonly DependencyProperty CheckeredBrush2Property = DependencyProperty.Register("CheckeredBrush2", typeof(Brush), typeof(CropControl), new UIPropertyMetadata(new SolidColorBrush(CheckeredBrush2DefaultColor)));
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(CropControl), new PropertyMetadata(OnImageChanged));
        public static readonly DependencyProperty CropStateProperty = DependencyProperty.Register("CropState", typeof(CropState), typeof(CropControl), new UIPropertyMetadata(CropState.Idle));
        public static readonly DependencyProperty IsCropAreaEditableProperty = DependencyProperty.Register("IsCropAreaEditable", typeof(bool), typeof(CropControl), new UIPropertyMetadata(false));
        public static readonly DependencyProperty CropToolHeightProperty = DependencyProperty.Register("CropToolHeight", typeof(double), typeof(CropControl), new UIPropertyMetadata(Double.NaN));
        public static readonly DependencyProperty CropToolWidthProperty = DependencyProperty.Register("CropToolWidth", typeof(double), typeof(CropControl), new UIPropertyMetadata(Double.NaN));
        public static readonly DependencyProperty CroppedAreaHeightProperty = DependencyProperty.Register("CroppedAreaHeight", typeof(double), typeof(CropControl), new FrameworkPropertyMetadata(OnCroppedAreaHeightChanged));
        public static readonly DependencyProperty CroppedAreaWidthProperty = DependencyProperty.Register("CroppedAreaWidth", typeof(double), typeof(CropControl), new FrameworkPropertyMetadata(OnCroppedAreaWidthChanged));
        public static readonly DependencyProperty CroppedAreaLeftProperty = DependencyProperty.Register("CroppedAreaLeft", typeof(double), typeof(CropControl), new FrameworkPropertyMetadata(OnCroppedAreaLeftChanged));
        public static readonly DependencyProperty CroppedAreaTopProperty = DependencyProperty.Register("CroppedAreaTop", typeof(double), typeof(CropControl), new FrameworkPropertyMetadata(OnCroppedAreaTopChanged));
        public static readonly DependencyProperty MinCropWidthProperty = DependencyProperty.Register("MinCropWidth", typeof(double), typeof(CropControl), new UIPropertyMetadata(Double.NaN));
        public static readonly DependencyProperty MinCropHeightProperty = DependencyProperty.Register("MinCropHeight", typeof(double), typeof(CropControl), new UIPropertyMetadata(Double.NaN));
        public static readonly DependencyProperty CropCommandProperty = DependencyProperty.Register("CropCommand", typeof(RoutedUICommand), typeof(CropControl), new UIPropertyMetadata(CropCommands.Crop));

        private Point startPoint;
        private Point endPoint;
        private Boolean isToolSizeInitialized = false;
        private CroppingAdorner croppingAdorner;
        private FrameworkElement adornedElement;
        private ImageSource originalImage;
        private Rect lastClippingRect;

        //Constructor
        public CropControl()
        {
            InitializeComponent();
            //Cropping commands
            CommandBindings.Add(new CommandBinding(CropCommands.Crop, handleCropCommand, handleCropCanExecute));
            CommandBindings.Add(new CommandBinding(CropCommands.Reset, handleResetCommand, handleResetCanExecute));
            CommandBindings.Add(new CommandBinding(CropCommands.Edit, handleEditCommand, handleEditCanExecute));
        }

        private CroppingAdorner GetAdorner()
        {
            return croppingAdorner;
        }

        public Brush CheckeredBrush1
        {
            get
            {
                return (Brush)GetValue(CheckeredBrush1Property);
            }
            set
            {
                SetValue(CheckeredBrush1Property, value);
            }
        }

        public Brush CheckeredBrush2
        {
            get
            {
                return (Brush)GetValue(CheckeredBrush2Property);
            }
            set
            {
                SetValue(CheckeredBrush2Property, value);
            }
        }

        private void handleCropCommand(object sender, ExecutedRoutedEventArgs e)
        {
          ShowCroppedImage();
          CropCommand = CropCommands.Edit;
        }

        private void handleCropCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
          e.CanExecute = CropState == CropState.Cropped;
        }

        private void handleResetCommand(object sender, ExecutedRoutedEventArgs e)
        {
          Reset();
          CropCommand = CropCommands.Crop;
        }

        private void handleResetCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
          e.CanExecute = CropState == CropState.Previewing || CropState == CropState.Cropped;
        }

        private void handleEditCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
          e.CanExecute = CropState == CropState.Previewing;
        }

        private void handleEditCommand(object sender, ExecutedRoutedEventArgs e)
        {
            EditCrop();
            CropCommand = CropCommands.Crop;
        }

        public ImageSource Image
        {
            get
            {
                return (ImageSource)GetValue(ImageProperty);
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        private static void OnImageChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ResizeImageToFit(o as CropControl, e.NewValue as ImageSource);
        }

        private static void ResizeImageToFit(CropControl cropControl, ImageSource image)
        {
            if (cropControl == null || image == null)
            {
                return;
            }

            double imageHeight = image.Height;
            double imageWidth = image.Width;
            cropControl.ImageToCrop.Width = Double.NaN;
            cropControl.ImageToCrop.Height = Double.NaN;

            if (image.Width > cropControl.ActualWidth && image.Height > cropControl.ActualHeight)
            {
                double actualHeight = cropControl.ActualHeight;
                double actualWidth = cropControl.ActualWidth;
                double imgHeight = image.Height;
                double imgWidth = image.Width;
                double heightChanged = actualHeight;
                double widthChanged = actualWidth;
                if (image.Width > image.Height)
                {
                    heightChanged = imgHeight * widthChanged / imgWidth;
                    if (heightChanged > actualHeight)
                    {
                        heightChanged = actualHeight;
                        widthChanged = heightChanged * imgWidth / imgHeight;
                    }
                    cropControl.ImageToCrop.Width = widthChanged;
                }
                else
                {
                    widthChanged = imgWidth * heightChanged / imgHeight;
                    if (widthChanged > actualWidth)
                    {
                        widthChanged = actualWidth;
                        heightChanged = widthChanged * imgHeight / imgWidth;
                    }
                    cropControl.ImageToCrop.Height = heightChanged;
                }
            }
            else if (image.Width > cropControl.ActualWidth)
            {
                cropControl.ImageToCrop.Width = cropControl.ActualWidth;
            }
            else if (image.Height > cropControl.ActualHeight)
            {
                cropControl.ImageToCrop.Height = cropControl.ActualHeight;
            }
            else
            {
                cropControl.ImageToCrop.Width = imageWidth;
                cropControl.ImageToCrop.Height = imageHeight;
            }
        }

        public CropState CropState
        {
            get
            {
                return (CropState)GetValue(CropStateProperty);
            }
            set
            {
                SetValue(CropStateProperty, value);
            }
        }

        public Boolean IsCropAreaEditable
        {
            get
            {
                return (Boolean)GetValue(IsCropAreaEditableProperty);
            }
            set
            {
                SetValue(IsCropAreaEditableProperty, value);
            }
        }

        public double CropToolHeight
        {
            get
            {
                return (double)GetValue(CropToolHeightProperty);
            }
            set
            {
                SetValue(CropToolHeightProperty, value);
            }
        }

        public double CropToolWidth
        {
            get
            {
                return (double)GetValue(CropToolWidthProperty);
            }
            set
            {
                SetValue(CropToolWidthProperty, value);
            }
        }

        public double CroppedAreaHeight
        {
            get
            {
                return (double)GetValue(CroppedAreaHeightProperty);
            }
            set
            {
                SetValue(CroppedAreaHeightProperty, value);
            }
        }

        public double CroppedAreaWidth
        {
            get
            {
                return (double)GetValue(CroppedAreaWidthProperty);
            }
            set
            {
                SetValue(CroppedAreaWidthProperty, value);
            }
        }

        public double CroppedAreaLeft
        {
            get
            {
                return (double)GetValue(CroppedAreaLeftProperty);
            }
            set
            {
                SetValue(CroppedAreaLeftProperty, value);
            }
        }

        public double CroppedAreaTop
        {
            get
            {
                return (double)GetValue(CroppedAreaTopProperty);
            }
            set
            {
                SetValue(CroppedAreaTopProperty, value);
            }
        }

        public double MinCropWidth
        {
            get
            {
                return (double)GetValue(MinCropWidthProperty);
            }
            set
            {
                SetValue(MinCropWidthProperty, value);
            }
        }

        public double MinCropHeight
        {
            get
            {
                return (double)GetValue(MinCropHeightProperty);
            }
            set
            {
                SetValue(MinCropHeightProperty, value);
            }
        }

        private static void OnCroppedAreaTopChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            CropControl cropControl = o as CropControl;
            if (cropControl.GetAdorner() == null)
            {
                return;
            }
            Point newPosition = new Point(cropControl.GetAdorner().ClippingRectangle.Left, (Double)e.NewValue);
            cropControl.GetAdorner().MoveSelection(newPosition);
        }

        private static void OnCroppedAreaLeftChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            CropControl cropControl = o as CropControl;
            if (cropControl.GetAdorner() == null)
            {
                return;
            }
            Point newPosition = new Point((Double)e.NewValue, cropControl.GetAdorner().ClippingRectangle.Top);
            cropControl.GetAdorner().MoveSelection(newPosition);
        }

        private static void OnCroppedAreaHeightChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            CropControl cropControl = o as CropControl;
            if (cropControl.GetAdorner() == null)
            {
                return;
            }
            if ((Double)e.NewValue > 0)
            {
                Size newAreaSize = new Size(cropControl.GetAdorner().ClippingRectangle.Width, (Double)e.NewValue);
                cropControl.GetAdorner().SetSelectionSize(newAreaSize);
            }
        }

        private static void OnCroppedAreaWidthChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            CropControl cropControl = o as CropControl;
            if (cropControl.GetAdorner() == null)
            {
                return;
            }
            if ((Double)e.NewValue > 0)
            {
                Size newAreaSize = new Size((Double)e.NewValue, cropControl.GetAdorner().ClippingRectangle.Height);
                cropControl.GetAdorner().SetSelectionSize(newAreaSize);
            }
        }

        public RoutedUICommand CropCommand
        {
            get
            {
                return (RoutedUICommand)GetValue(CropCommandProperty);
            }
            set
            {
                SetValue(CropCommandProperty, value);
            }
        }

        private void OnImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!ImageToCrop.IsMouseCaptured && CropState == CropState.Idle && isCropEnabled)
            {
                startPoint = e.GetPosition(ImageToCrop);
                ImageToCrop.CaptureMouse();
            }
        }

        private void OnImageMouseMove(object sender, MouseEventArgs e)
        {
            if (ImageToCrop.IsMouseCaptured)
            {
                endPoint = e.GetPosition(ImageToCrop);
                if (CropState == CropState.Idle)
                {
                    AddAdorner(ImageToCrop);
                    croppingAdorner.SetSelectionArea(new Rect(startPoint.X, startPoint.Y, 1, 1));
                    CropState = CropState.Cropping;
                }
                Double left = Math.Min(startPoint.X, endPoint.X);
                Double top = Math.Min(startPoint.Y, endPoint.Y);
                Double width = Math.Abs(startPoint.X - endPoint.X);
                Double height = Math.Abs(startPoint.Y - endPoint.Y);
                if (height < 1)
                {
                    height = 1;
                }
                if (width < 1)
                {
                    width = 1;
                }
                croppingAdorner.SetSelectionArea(new Rect(left, top, width, height));
            }
        }

        private void OnImageMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ImageToCrop.IsMouseCaptured)
            {
                ImageToCrop.ReleaseMouseCapture();
                if (CropState == CropState.Cropping)
                {
                    GetAdorner().ValidateCropSize();
                    ImageToCrop.Cursor = Cursors.Arrow;
                    CropState = CropState.Cropped;
                    IsCropAreaEditable = true;
                }
            }
        }

        private void OnImageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!isToolSizeInitialized || CropState == CropState.Idle)
            {
                CropToolHeight = ImageToCrop.ActualHeight;
                CropToolWidth = ImageToCrop.ActualWidth;
                isToolSizeInitialized = true;
            }
        }

        private void RemoveAdorner()
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
            adornerLayer.Remove(croppingAdorner);
            dummyCanvas.Height = 0;
            dummyCanvas.Width = 0;
            dummyCanvas.Visibility = Visibility.Collapsed;
        }

        private void HideAdorner()
        {
            croppingAdorner.Visibility = Visibility.Collapsed;
            dummyCanvas.Visibility = Visibility.Collapsed;
        }

        private void ShowAdorner()
        {
            croppingAdorner.Visibility = Visibility.Visible;
            dummyCanvas.Visibility = Visibility.Visible;
            GetAdorner().SetSelectionArea(lastClippingRect);
            CroppedAreaHeight = GetAdorner().ClippingRectangle.Height;
            CroppedAreaWidth = GetAdorner().ClippingRectangle.Width;
        }

        private void AddAdorner(FrameworkElement element)
        {
            if (adornedElement != null)
            {
                RemoveAdorner();
            }
            Rect rect = new Rect(element.ActualWidth * 0.2, element.ActualHeight * 0.2, element.ActualWidth * 0.6, element.ActualHeight * 0.6);
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);
            croppingAdorner = new CroppingAdorner(element, rect);
            adornerLayer.Add(croppingAdorner);
            croppingAdorner.CropChanged += new RoutedEventHandler(OnCropChanged);
            adornedElement = element;
            dummyCanvas.Visibility = Visibility.Visible;
            Double minCropHeight = ImageToCrop.ActualHeight * 20 / Image.Height;
            Double minCropWidth = ImageToCrop.ActualWidth * 20 / Image.Width;
            MinCropWidth = minCropWidth;
            MinCropHeight = minCropHeight;
            croppingAdorner.MinCropWidth = minCropWidth;
            croppingAdorner.MinCropHeight = minCropHeight;
        }

        private void OnCropChanged(object sender, RoutedEventArgs e)
        {
            dummyCanvas.Height = croppingAdorner.ClippingRectangle.Height;
            dummyCanvas.Width = croppingAdorner.ClippingRectangle.Width;
            dummyCanvas.SetValue(Canvas.LeftProperty, croppingAdorner.ClippingRectangle.Left);
            dummyCanvas.SetValue(Canvas.TopProperty, croppingAdorner.ClippingRectangle.Top);
            CroppedAreaHeight = GetAdorner().ClippingRectangle.Height;
            CroppedAreaWidth = GetAdorner().ClippingRectangle.Width;
            CroppedAreaLeft = GetAdorner().ClippingRectangle.Left;
            CroppedAreaTop = GetAdorner().ClippingRectangle.Top;
        }

        private void OnDummyCanvasPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (dummyCanvas.IsMouseCaptured)
            {
                double left = (Double)dummyCanvas.GetValue(Canvas.LeftProperty);
                double top = (Double)dummyCanvas.GetValue(Canvas.TopProperty);
                croppingAdorner.MoveSelection(new Point(left, top));
            }
        }

        public void ShowCroppedImage()
        {
            GetAdorner().ValidateCropSize();
            lastClippingRect = GetAdorner().ClippingRectangle;
            originalImage = Image;
            ImageToCrop.Width = Double.NaN;
            ImageToCrop.Height = Double.NaN;
            Image = CreateCroppedImage();
            CropState = CropState.Previewing;
            IsCropAreaEditable = false;
            HideAdorner();
            CheckeredBrush1 = new SolidColorBrush(PreviewBrush1Color);
            CheckeredBrush2 = new SolidColorBrush(PreviewBrush2Color);
        }

        private ImageSource CreateCroppedImage()
        {
            BitmapSource bitmap = (BitmapSource)Image;
            double width = bitmap.PixelWidth * CroppedAreaWidth / CropToolWidth;
            double height = bitmap.PixelHeight * CroppedAreaHeight / CropToolHeight;
            double left = bitmap.PixelWidth * CroppedAreaLeft / CropToolWidth;
            double top = bitmap.PixelHeight * CroppedAreaTop / CropToolHeight;
            Int32Rect rect = new Int32Rect((Int32)left, (Int32)top, (Int32)width, (Int32)height);
            if (rect.Width + rect.X > bitmap.PixelWidth)
            {
                rect.Width = bitmap.PixelWidth - rect.X;
            }
            if (rect.Height + rect.Y > bitmap.PixelHeight)
            {
                rect.Height = bitmap.PixelHeight - rect.Y;
            }
            if (rect.Width <= 0)
            {
                rect.Width = 1;
            }
            if (rect.Height <= 0)
            {
                rect.Height = 1;
            }
            return new CroppedBitmap(bitmap, rect);
        }

        public void Reset()
        {
            CroppedAreaHeight = 0;
            CroppedAreaWidth = 0;
            if (CropState == CropState.Cropped)
            {
                RemoveAdorner();
            }
            else if (CropState == CropState.Previewing)
            {
                ImageToCrop.Height = Double.NaN;
                ImageToCrop.Width = Double.NaN;
                Image = originalImage;
            }
            ImageToCrop.Cursor = Cursors.Cross;
            CropState = CropState.Idle;
            IsCropAreaEditable = false;
            RestoreCheckeredBrushes();
        }

        private void RestoreCheckeredBrushes()
        {
            CheckeredBrush1 = new SolidColorBrush(CheckeredBrush1DefaultColor);
            CheckeredBrush2 = new SolidColorBrush(CheckeredBrush2DefaultColor);
        }

        private void EditCrop()
        {
            ImageToCrop.Height = Double.NaN;
            ImageToCrop.Width = Double.NaN;
            Image = originalImage;
            CropState = CropState.Cropped;
            ImageToCrop.Cursor = Cursors.Arrow;
            IsCropAreaEditable = true;
            ShowAdorner();
            RestoreCheckeredBrushes();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            Uri uri = new Uri("/Export;component/control/cropcontrol.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, uri);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate CreateHandlerDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.cropControl = ((Export.Control.CropControl)(target));
                    return;
                case 2:
                    this.baseGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 3:
                    this.ImageContainer = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 4:
                    this.ImageToCrop = ((System.Windows.Controls.Image)(target));
                    this.ImageToCrop.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.OnImageMouseDown);
                    this.ImageToCrop.MouseMove += new System.Windows.Input.MouseEventHandler(this.OnImageMouseMove);
                    this.ImageToCrop.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.OnImageMouseUp);
                    this.ImageToCrop.SizeChanged += new System.Windows.SizeChangedEventHandler(this.OnImageSizeChanged);
                    return;
                case 5:
                    this.dummyCanvas = ((System.Windows.Controls.Canvas)(target));
                    this.dummyCanvas.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.OnDummyCanvasPreviewMouseMove);
                    return;
            }
            this._contentLoaded = true;
        }

        private Boolean isCropEnabled = true;
        private Boolean _contentLoaded;

        internal System.Windows.Controls.Canvas ImageContainer;
        internal System.Windows.Controls.Image ImageToCrop;
        internal System.Windows.Controls.Canvas dummyCanvas;
        internal Export.Control.CropControl cropControl;
        internal System.Windows.Controls.Grid baseGrid;
    }
}
