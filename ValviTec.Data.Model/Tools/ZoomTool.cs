/*
 * Holds the sketchpad zoom as a level with fixed limits and two step sizes.
 */
namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Zoom of the sketchpad, starting at 1, between MinZoomLevel and MaxZoomLevel.
    /// </summary>
    public class ZoomTool : Tool
    {
        public ZoomTool()
        {
            // The level starts at 1 within 0.25 to 4. From 1, three small steps of 0.25 reach the
            // minimum, and three large steps of 1 reach the maximum.
            ZoomLevel = 1.0f;
            MinZoomLevel = 0.25f;
            MaxZoomLevel = 4.0f;
            ZoomLevelSteppingFactor = 0.25f;
            ZoomLevelSteppingFactorLarge = 1.0f;
        }

        public float ZoomLevel { get; set; }
        public float MinZoomLevel { get; set; }
        public float MaxZoomLevel { get; set; }
        public float ZoomLevelSteppingFactor { get; set; }
        public float ZoomLevelSteppingFactorLarge { get; set; }
    }
}
