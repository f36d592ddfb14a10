namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Erases whole strokes it touches. Its tip is fixed at 1 by 1, so its size never steps.
    /// </summary>
    public class StrokeEraserTool : Tool, ISize
    {
        public StrokeEraserTool()
        {
            Size = 1.0;
            MinSize = 1.0;
            MaxSize = 1.0;
        }

        public double Size { get; set; }
        public double MinSize { get; set; }
        public double MaxSize { get; set; }
        public double SizeSteppingFactor { get; set; }
        public double SizeSteppingFactorLarge { get; set; }
    }
}
