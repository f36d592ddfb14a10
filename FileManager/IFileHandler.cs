namespace FileManager
{
    using System.Windows;
    using System.Windows.Ink;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Handles saving, opening and exporting of files.
    /// </summary>
    public interface IFileHandler
    {
        /// <summary>
        /// Saves the drawn ink to a file.
        /// </summary>
        /// <param name="fileName">Path and name of the file.</param>
        /// <param name="strokes">The drawn inking.</param>
        /// <param name="saveFormat">Which format to save as.</param>
        void Save(string fileName, StrokeCollection strokes, SaveFormat saveFormat);

        /// <summary>
        /// Exports the given framework element to an image.
        /// </summary>
        /// <param name="fileName">Path and name of the file.</param>
        /// <param name="frameworkElement">The element to export.</param>
        /// <param name="exportFormat">Which format to export to.</param>
        void Export(string fileName, FrameworkElement frameworkElement, ExportFormat exportFormat);

        /// <summary>
        /// Exports the given <see cref="RenderTargetBitmap"/> to an image.
        /// </summary>
        /// <param name="fileName">Path and name of the file.</param>
        /// <param name="renderTargetBitmap">The bitmap to export.</param>
        /// <param name="exportFormat">Which format to export to.</param>
        void Export(
            string fileName,
            RenderTargetBitmap renderTargetBitmap,
            ExportFormat exportFormat);

        /// <summary>
        /// Opens and returns the ink drawings from an saved ISF file.
        /// </summary>
        /// <param name="fileName">Path and name of the file.</param>
        /// <returns>The ink drawings as <see cref="StrokeCollection"/>.</returns>
        StrokeCollection Open(string fileName);
    }
}
