/*
 * Holds the export format chosen for a drawing, read and written by the export view model.
 */
using FileManager;

namespace Export.Model
{
    public class ExportData
    {
        public ExportFormat ExportFormat { get; set; }
    }
}
