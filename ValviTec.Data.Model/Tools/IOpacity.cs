/*
 * Declares a float opacity with its minimum, maximum, and a normal and large stepping factor.
 */
namespace ValviTec.Data.Model.Tools
{
    public interface IOpacity
    {
        float Opacity { get; set; }

        float MinOpacity { get; set; }
        float MaxOpacity { get; set; }

        float OpacitySteppingFactor { get; set; }
        float OpacitySteppingFactorLarge { get; set; }
    }
}
