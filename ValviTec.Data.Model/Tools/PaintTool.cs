using System.Windows.Media;

namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// A tool that lays down colour.
    /// </summary>
    public abstract class PaintTool : Tool, IColor
    {
        public Color Color { get; set; }
    }
}
