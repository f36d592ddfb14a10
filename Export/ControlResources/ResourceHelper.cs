/*
 * Returns the fixed English texts of the export dialog: file dialog filters, the title, and the
 * pieces of the access error message. One shared instance is returned by getDefaultInstance.
 */
namespace ControlResources
{
    /// <summary>
    /// The texts of the export dialog.
    /// </summary>
    public class ResourceHelper
    {
        private static readonly ResourceHelper defaultInstance = new ResourceHelper();

        public static ResourceHelper getDefaultInstance()
        {
            return defaultInstance;
        }

        public string BMPFilter
        {
            // Each filter follows the file dialog format of a description, a bar, then the
            // pattern.
            get { return "BMP image (*.bmp)|*.bmp"; }
        }

        public string JPGFilter
        {
            get { return "JPEG image (*.jpg)|*.jpg"; }
        }

        public string PNGFilter
        {
            get { return "PNG image (*.png)|*.png"; }
        }

        public string TIFFilter
        {
            get { return "TIFF image (*.tif)|*.tif"; }
        }

        public string ExportViewTITLE
        {
            get { return "Export Artwork"; }
        }

        public string ExportViewErrorAccessMSG
        {
            // Followed by the path and then ExportViewErrorAccessMSG2. This text ends with the
            // opening quote and MSG2 begins with the closing one, so the path appears in quotes.
            get { return "You do not have permission to save \""; }
        }

        public string ExportViewErrorAccessMSG2
        {
            get { return "\". Choose another location."; }
        }

        public string WarningCaption
        {
            get { return "Warning"; }
        }
    }
}
