namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Selects strokes by drawing a lasso around them.
    /// </summary>
    public class LassoSelectionTool : Tool
    {
    }
}
