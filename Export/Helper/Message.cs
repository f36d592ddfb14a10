/*
 * Enumerates message kinds for showing a saved file, dialogs, or closing a window.
 */
namespace Export.Helper
{
    public enum Message
    {
        ShowSavedFile = 0,
        ShowUnauthorizedAccessDialog = 1,
        ShowUnsupportedFileFormatDialog = 2,
        CloseWindow = 3,
        ShowExportArtworkDialog = 4
    }
}
