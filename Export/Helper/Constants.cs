/*
 * Holds string constants that are compiled into every assembly reading them, so a changed value
 * takes effect there only after that assembly is rebuilt.
 */
namespace Export.Helper
{
    /// <summary>
    /// The names of the properties that ExportViewModel raises changes for, and the file name the
    /// export starts with.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Each value spells its constant's name in PascalCase without underscores, as
        /// CROPPED_AREA_HEIGHT gives CroppedAreaHeight and IS_TRANSPARENCY_SUPPORTED gives
        /// IsTransparencySupported.
        /// </summary>
        public const string CROPPED_AREA_HEIGHT = "CroppedAreaHeight";
        public const string CROPPED_AREA_WIDTH = "CroppedAreaWidth";
        public const string CROPPED_AREA_LEFT = "CroppedAreaLeft";
        public const string CROPPED_AREA_TOP = "CroppedAreaTop";
        public const string CROP_TOOL_HEIGHT = "CropToolHeight";
        public const string CROP_TOOL_WIDTH = "CropToolWidth";
        public const string FINAL_CROP_HEIGHT = "FinalCropHeight";
        public const string FINAL_CROP_WIDTH = "FinalCropWidth";
        public const string EXPORT_DATA = "ExportData";
        public const string EXPORT_FORMAT = "ExportFormat";
        public const string IS_TRANSPARENCY_SUPPORTED = "IsTransparencySupported";
        public const string CROP_STATE = "CropState";
        public const string CAN_EXPORT = "CanExport";

        /// <summary>
        /// The name is bare, with no extension attached.
        /// </summary>
        public const string DEFAULT_FILE_NAME = "Artwork";
    }
}
