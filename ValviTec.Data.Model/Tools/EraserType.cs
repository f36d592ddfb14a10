namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Eraser size choices; Custom, and the Stroke and Point
    /// eraser modes, sit beside the three fixed sizes.
    /// </summary>
    public enum EraserType
    {
        Small,
        Medium,
        Large,
        Custom,
        Stroke,
        Point
    }
}
