/*
 * Exposes a tool's float aspect ratio as a settable property.
 */
namespace ValviTec.Data.Model.Tools
{
    public interface IAspectRatio
    {
        float AspectRatio { get; set; }
    }
}
