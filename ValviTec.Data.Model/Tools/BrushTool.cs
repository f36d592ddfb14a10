/*
 * A paint tool that carries a size, an aspect ratio and an opacity, each with its range and small
 * and large step amounts. Every value comes from the constructor and stays settable.
 */
using System.Windows.Media;

namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Ink brush with a size, a width-to-height ratio and an opacity, each with its limits and
    /// steps.
    /// </summary>
    public class BrushTool : PaintTool, ISize, IOpacity, IAspectRatio
    {
        /// <summary>
        /// HighlighterTool is an example: size 20 within 1 to 200 with steps 1 and 5, ratio 2, and
        /// opacity 0.5 within 0.01 to 1 with steps 0.01 and 0.1. The constructor only stores the
        /// values; Size and Opacity are not checked against their limits.
        /// </summary>
        public BrushTool(Color color,
                         double size, double minSize, double maxSize, double sizeSteppingFactor, double sizeSteppingFactorLarge,
                         float aspectRatio,
                         float opacity, float minOpacity, float maxOpacity, float opacitySteppingFactor, float opacitySteppingFactorLarge)
        {
            Color = color;
            Size = size;
            MinSize = minSize;
            MaxSize = maxSize;
            SizeSteppingFactor = sizeSteppingFactor;
            SizeSteppingFactorLarge = sizeSteppingFactorLarge;
            AspectRatio = aspectRatio;
            Opacity = opacity;
            MinOpacity = minOpacity;
            MaxOpacity = maxOpacity;
            OpacitySteppingFactor = opacitySteppingFactor;
            OpacitySteppingFactorLarge = opacitySteppingFactorLarge;
        }

        public double Size { get; set; }
        public double MinSize { get; set; }
        public double MaxSize { get; set; }
        public double SizeSteppingFactor { get; set; }
        public double SizeSteppingFactorLarge { get; set; }

        public float AspectRatio { get; set; }

        public float Opacity { get; set; }
        public float MinOpacity { get; set; }
        public float MaxOpacity { get; set; }
        public float OpacitySteppingFactor { get; set; }
        public float OpacitySteppingFactorLarge { get; set; }
    }
}
