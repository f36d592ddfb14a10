using System.Windows.Media;

namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// A brush for highlighting: a wide yellow tip, twice as high as it is wide.
    /// </summary>
    public class HighlighterTool : BrushTool
    {
        public HighlighterTool()
            : base(Colors.Yellow, 20.0, 1.0, 200.0, 1.0, 5.0, 2.0f, 0.5f, 0.01f, 1.0f, 0.01f, 0.1f)
        {
        }
    }
}
