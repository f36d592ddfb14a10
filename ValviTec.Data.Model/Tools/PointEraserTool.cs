/*
 * An eraser that removes the parts of strokes under a tip of Size. Its range and its small and
 * large steps are all set by the constructor.
 */
namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Erases the parts of strokes under a square tip of Size.
    /// </summary>
    public class PointEraserTool : Tool, ISize
    {
        /// <summary>
        /// Stored as given; nothing here keeps Size between MinSize and MaxSize.
        /// </summary>
        public PointEraserTool(double size, double minSize, double maxSize, double sizeSteppingFactor, double sizeSteppingFactorLarge)
        {
            Size = size;
            MinSize = minSize;
            MaxSize = maxSize;
            SizeSteppingFactor = sizeSteppingFactor;
            SizeSteppingFactorLarge = sizeSteppingFactorLarge;
        }

        public double Size { get; set; }
        public double MinSize { get; set; }
        public double MaxSize { get; set; }
        public double SizeSteppingFactor { get; set; }
        public double SizeSteppingFactorLarge { get; set; }
    }
}
