/*
 * Draws a movable, resizable crop rectangle over another element and shades the part of that
 * element outside it. The rectangle lives in the adorned element's coordinates and is clamped to
 * its RenderSize. Handle drags, body drags and the public setters all pass through
 * SetSelectionArea, which relayouts the handles, redraws and raises CropChanged. The clamping
 * happens before that call, so SetSelectionArea itself accepts any rectangle. MinCropWidth and
 * MinCropHeight start at zero and limit only resizing and ValidateCropSize, not MoveSelection or
 * SetSelectionSize.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Export.Control
{
    /// <summary>
    /// Draws the crop rectangle over the adorned element and shades what lies outside it. The
    /// corner handles resize the rectangle and a drag inside it moves it. CropChanged is raised
    /// whenever the rectangle changes.
    /// </summary>
    public class CroppingAdorner : Adorner
    {
        /// <summary>
        /// Black at alpha 0x80 of 0xFF, so the area outside the rectangle is dimmed to about half
        /// while staying visible.
        /// </summary>
        private static readonly Brush ShadeBrush = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
        private static readonly Pen BorderPen = new Pen(Brushes.White, 1);

        /// <summary>
        /// Holds the four corner thumbs; VisualChildrenCount and GetVisualChild expose this
        /// collection, so WPF renders and hit-tests only these children.
        /// </summary>
        private readonly VisualCollection visualChildren;
        private readonly Thumb topLeft;
        private readonly Thumb topRight;
        private readonly Thumb bottomLeft;
        private readonly Thumb bottomRight;
        private Rect clippingRectangle;
        /// <summary>
        /// Pointer position at the press that starts a body drag, paired with dragOrigin, the
        /// rectangle's top left at that moment.
        /// </summary>
        private Point dragStart;
        private Point dragOrigin;

        public CroppingAdorner(UIElement adornedElement, Rect rect)
            : base(adornedElement)
        {
            visualChildren = new VisualCollection(this);
            clippingRectangle = rect;
            // The -1 and 1 arguments tell Resize which edges a thumb moves: -1 is the left or top
            // edge, 1 the right or bottom.
            topLeft = CreateThumb(Cursors.SizeNWSE, -1, -1);
            topRight = CreateThumb(Cursors.SizeNESW, 1, -1);
            bottomLeft = CreateThumb(Cursors.SizeNESW, -1, 1);
            bottomRight = CreateThumb(Cursors.SizeNWSE, 1, 1);
        }

        public event RoutedEventHandler CropChanged;

        public Rect ClippingRectangle
        {
            get { return clippingRectangle; }
        }

        public double MinCropWidth { get; set; }

        public double MinCropHeight { get; set; }

        private Size Bounds
        {
            get { return AdornedElement.RenderSize; }
        }

        public void SetSelectionArea(Rect rect)
        {
            // An unchanged rectangle returns early, so no relayout happens and CropChanged is not
            // raised; a handler that sets the same rectangle again does not start a loop.
            if (rect == clippingRectangle)
            {
                return;
            }

            clippingRectangle = rect;
            // Arrange repositions the thumbs on the new corners, and the visual is redrawn so the
            // shading follows.
            InvalidateArrange();
            InvalidateVisual();
            if (CropChanged != null)
            {
                CropChanged(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Keeps the top left corner; the size is cut where it would pass the adorned element.
        /// </summary>
        public void SetSelectionSize(Size size)
        {
            // Example: bounds 400 wide, rectangle left at 300, requested width 200 gives
            // Math.Min(200, 100) = 100, so the right edge stops at the element's edge.
            SetSelectionArea(new Rect(
                clippingRectangle.Left,
                clippingRectangle.Top,
                Math.Min(size.Width, Bounds.Width - clippingRectangle.Left),
                Math.Min(size.Height, Bounds.Height - clippingRectangle.Top)));
        }

        /// <summary>
        /// Moves the top left corner to the point, keeping the whole rectangle on the element.
        /// </summary>
        public void MoveSelection(Point topLeftCorner)
        {
            // Min comes before Max, so a rectangle wider than the element is pinned at 0. Example:
            // bounds 400, width 100, requested X 350 gives Math.Min(350, 300) = 300.
            double left = Math.Max(0, Math.Min(topLeftCorner.X, Bounds.Width - clippingRectangle.Width));
            double top = Math.Max(0, Math.Min(topLeftCorner.Y, Bounds.Height - clippingRectangle.Height));
            SetSelectionArea(new Rect(new Point(left, top), clippingRectangle.Size));
        }

        /// <summary>
        /// Makes the rectangle at least MinCropWidth by MinCropHeight and moves it back inside the
        /// adorned element.
        /// </summary>
        public void ValidateCropSize()
        {
            // Bounds is applied last, so when the least size exceeds the element the element wins.
            // Example: MinCropWidth 50, Bounds.Width 30, width 10 gives Math.Min(50, 30) = 30.
            double width = Math.Min(Math.Max(clippingRectangle.Width, MinCropWidth), Bounds.Width);
            double height = Math.Min(Math.Max(clippingRectangle.Height, MinCropHeight), Bounds.Height);
            // Uses the new width, so a rectangle that grew past the right edge is shifted left
            // instead of being cut.
            double left = Math.Max(0, Math.Min(clippingRectangle.Left, Bounds.Width - width));
            double top = Math.Max(0, Math.Min(clippingRectangle.Top, Bounds.Height - height));
            SetSelectionArea(new Rect(left, top, width, height));
        }

        private Thumb CreateThumb(Cursor cursor, int horizontal, int vertical)
        {
            Thumb thumb = new Thumb { Width = 9, Height = 9, Cursor = cursor };
            // The lambda captures this thumb's horizontal and vertical signs, so one Resize serves
            // all four corners.
            thumb.DragDelta += (sender, e) => Resize(horizontal, vertical, e.HorizontalChange, e.VerticalChange);
            visualChildren.Add(thumb);
            return thumb;
        }

        /// <summary>
        /// Moves the left or right edge (horizontal -1 or 1) and the top or bottom edge (vertical
        /// -1 or 1) of the rectangle, within the element and down to the least crop size.
        /// </summary>
        private void Resize(int horizontal, int vertical, double horizontalChange, double verticalChange)
        {
            double left = clippingRectangle.Left;
            double top = clippingRectangle.Top;
            double right = clippingRectangle.Right;
            double bottom = clippingRectangle.Bottom;

            if (horizontal < 0)
            {
                // The left edge stops at 0 and at MinCropWidth short of the right edge. Example:
                // left 10, right 110, MinCropWidth 20, drag +95 gives Math.Min(105, 90) = 90,
                // leaving width 20.
                left = Math.Max(0, Math.Min(left + horizontalChange, right - MinCropWidth));
            }
            else
            {
                // The right edge stops at the element's width and at least MinCropWidth past the
                // left edge; the opposite edge stays where it is.
                right = Math.Min(Bounds.Width, Math.Max(right + horizontalChange, left + MinCropWidth));
            }

            if (vertical < 0)
            {
                top = Math.Max(0, Math.Min(top + verticalChange, bottom - MinCropHeight));
            }
            else
            {
                bottom = Math.Min(Bounds.Height, Math.Max(bottom + verticalChange, top + MinCropHeight));
            }

            // Built from two corners, so the rectangle spans left/top to right/bottom.
            SetSelectionArea(new Rect(new Point(left, top), new Point(right, bottom)));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Presses outside the rectangle are left unhandled and go on to the element below.
            if (clippingRectangle.Contains(e.GetPosition(this)))
            {
                dragStart = e.GetPosition(this);
                dragOrigin = clippingRectangle.TopLeft;
                // Capture keeps move and release events coming to the adorner even when the
                // pointer leaves it, so the drag ends only on release.
                CaptureMouse();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
            {
                // The offset from the press point is added to the starting top left. Example:
                // press at (50, 40) with the rectangle at (10, 10), pointer at (70, 45) asks for
                // (30, 15), which MoveSelection then clamps.
                MoveSelection(dragOrigin + (e.GetPosition(this) - dragStart));
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Exclude subtracts the crop rectangle from the element's full area, leaving only the
            // outside to shade.
            Geometry outside = new CombinedGeometry(
                GeometryCombineMode.Exclude,
                new RectangleGeometry(new Rect(Bounds)),
                new RectangleGeometry(clippingRectangle));
            drawingContext.DrawGeometry(ShadeBrush, null, outside);
            // A transparent fill, so that a press inside the rectangle reaches the adorner.
            drawingContext.DrawRectangle(Brushes.Transparent, BorderPen, clippingRectangle);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Each thumb is centred on its corner, so half of it lies outside the rectangle.
            ArrangeThumb(topLeft, clippingRectangle.TopLeft);
            ArrangeThumb(topRight, clippingRectangle.TopRight);
            ArrangeThumb(bottomLeft, clippingRectangle.BottomLeft);
            ArrangeThumb(bottomRight, clippingRectangle.BottomRight);
            return finalSize;
        }

        private static void ArrangeThumb(Thumb thumb, Point center)
        {
            // Offsetting by half the size centres the thumb. Example: a 9 by 9 thumb on the corner
            // (100, 50) is arranged at (95.5, 45.5).
            thumb.Arrange(new Rect(center.X - thumb.Width / 2, center.Y - thumb.Height / 2, thumb.Width, thumb.Height));
        }

        protected override int VisualChildrenCount
        {
            get { return visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }
    }
}
