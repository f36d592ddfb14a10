/*
 * Declares a double size with its bounds and a normal and large stepping factor.
 */
namespace ValviTec.Data.Model.Tools
{
    public interface ISize
    {
        double Size { get; set; }

        double MinSize { get; set; }
        double MaxSize { get; set; }

        double SizeSteppingFactor { get; set; }
        double SizeSteppingFactorLarge { get; set; }
    }
}
