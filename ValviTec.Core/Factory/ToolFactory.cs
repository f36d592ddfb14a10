using System;
using ValviTec.Data.Model.Tools;

namespace ValviTec.Core.Factory
{
    /// <summary>
    /// Creates the tools for ToolsViewModel. A tool whose method is not overridden throws
    /// NotImplementedException, and ToolsViewModel then leaves that tool out.
    /// </summary>
    public abstract class ToolFactory
    {
        public virtual Tool CreateBrushTool()
        {
            throw new NotImplementedException("CreateBrushTool");
        }

        public virtual Tool CreateHighlighterTool()
        {
            throw new NotImplementedException("CreateHighlighterTool");
        }

        public virtual Tool CreatePointEraserTool()
        {
            throw new NotImplementedException("CreatePointEraserTool");
        }

        public virtual Tool CreateStrokeEraserTool()
        {
            throw new NotImplementedException("CreateStrokeEraserTool");
        }

        public virtual Tool CreateLassoSelectionTool()
        {
            throw new NotImplementedException("CreateLassoSelectionTool");
        }

        public virtual Tool CreateZoomTool()
        {
            throw new NotImplementedException("CreateZoomTool");
        }
    }
}
