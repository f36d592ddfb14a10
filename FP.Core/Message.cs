/*
 * Declares ten named message values that cover several dialogs to show, selecting all strokes and
 * closing the window.
 */
namespace FP.Core
{
    public enum Message
    {
        ShowSaveFileDialog,
        ShowOpenFileDialog,
        ShowConfirmationDialog,
        ShowRemoveArtworkReferenceConfirmationDialog,
        ShowUnauthorizedAccessDialog,
        SelectAllStrokes,
        ShowUnsupportedFileFormatDialog,
        CloseWindow,
        ShowUnableToExportDialog,
        ShowExportArtworkDialog
    }
}
