/*
 * Exposes a settable WPF Color from System.Windows.Media for a tool.
 */
using System.Windows.Media;

namespace ValviTec.Data.Model.Tools
{
    public interface IColor
    {
        Color Color { get; set; }
    }
}
