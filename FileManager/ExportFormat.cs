namespace FileManager
{
    /// <summary>
    /// Enumerates the available formats to export image to.
    /// </summary>
    public enum ExportFormat
    {
        /// <summary>
        /// Export to PNG.
        /// </summary>
        Png,

        /// <summary>
        /// Export to JPEG.
        /// </summary>
        Jpeg,

        /// <summary>
        /// Export to BMP.
        /// </summary>
        Bmp,

        /// <summary>
        /// Export to PNG with transparency.
        /// </summary>
        PngWithTransparency,

        /// <summary>
        /// Export to Grayscale.
        /// </summary>
        Grayscale,

        /// <summary>
        /// Export to GIF.
        /// </summary>
        Gif,

        /// <summary>
        /// Export to TIFF.
        /// </summary>
        Tiff,
    }
}
