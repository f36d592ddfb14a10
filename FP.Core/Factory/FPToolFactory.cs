using ValviTec.Core.Factory;
using ValviTec.Data.Model.Tools;
using System.Windows.Media;

namespace FP.Core.Factory
{
    /// <summary>
    /// Description: Provides concrete tool instances for the ValviTec library.
    /// How: Overrides the factory methods defined in ToolFactory, allowing 
    /// the library to request specific tools without knowing the underlying class.
    /// </summary>
    public class FPToolFactory : ToolFactory
    {
        /// <summary>
        /// Description: Constructs an instance of HighlighterTool.
        /// How: Directly instantiates a new HighlighterTool object with no parameters.
        /// </summary>
        /// <returns>A new Tool instance representing a highlighter.</returns>
        public override Tool CreateHighlighterTool()
        {
            // Each call returns a new instance, so callers never share one highlighter and changes
            // made to one do not reach the others.
            return new HighlighterTool();
        }

        /// <summary>
        /// Description: Constructs an instance of BrushTool.
        /// How: Directly instantiates a new red BrushTool object with fixed default settings.
        /// </summary>
        /// <returns>A new Tool instance representing a standard brush.</returns>
        public override Tool CreateBrushTool()
        {
            // Built fresh on every call with the same fixed red starting settings, so a brush
            // changed by the user does not alter the next brush this factory creates.
            return new BrushTool(Colors.Red, 10.0, 1.0, 200.0, 1.0, 5.0, 1.0f, 1.0f, 0.01f, 1.0f, 0.01f, 0.01f);
        }

        /// <summary>
        /// Description: Constructs an instance of StrokeEraserTool.
        /// How: Directly instantiates a new StrokeEraserTool object with no parameters.
        /// </summary>
        /// <returns>A new Tool instance representing a stroke eraser.</returns>
        public override Tool CreateStrokeEraserTool()
        {
            return new StrokeEraserTool();
        }

        /// <summary>
        /// Description: Constructs an instance of PointEraserTool.
        /// How: Directly instantiates a new PointEraserTool object with fixed default settings.
        /// </summary>
        /// <returns>A new Tool instance representing a point eraser.</returns>
        public override Tool CreatePointEraserTool()
        {
            // A new eraser on every call, so each caller starts from these same fixed settings.
            return new PointEraserTool(20.0, 1.0, 50.0, 1.0, 5.0);
        }

        /// <summary>
        /// Description: Constructs an instance of ZoomTool.
        /// How: Directly instantiates a new ZoomTool object with no parameters.
        /// </summary>
        /// <returns>A new Tool instance representing the zoom tool.</returns>
        public override Tool CreateZoomTool()
        {
            // A new instance on every call, so zoom state is never shared between callers.
            return new ZoomTool();
        }

        /// <summary>
        /// Description: Constructs an instance of LassoSelectionTool.
        /// How: Directly instantiates a new LassoSelectionTool object with no parameters.
        /// </summary>
        /// <returns>A new Tool instance representing the lasso selection tool.</returns>
        public override Tool CreateLassoSelectionTool()
        {
            return new LassoSelectionTool();
        }
    }
}
