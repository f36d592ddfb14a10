/*
 * The main window over FreehandPainterViewModel. On construction it registers one callback per
 * Message with the artwork section's messenger, using the enum names as message names. Each dialog
 * callback writes the user's answer back onto the section, for example the chosen file name, the
 * MessageBoxResult, or the export format. It also listens to the canvas's stroke collection and
 * copies added and erased strokes into the current artwork.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using FileManager;
using FP.Core;
using FP.Core.ViewModel;
using FP.Core.ViewModel.SectionsViewModel;
using Microsoft.Win32;

namespace FP.App
{
    /// <summary>
    /// The main window over FreehandPainterViewModel. It answers the messages that the artwork
    /// section sends with dialogs, and keeps the canvas's strokes in step with the current layer.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string IsfFilter = "Ink Serialized Format (*.isf)|*.isf";
        /// <summary>
        /// The filter holds five entries in the same order as ExportFormats. A file dialog's
        /// FilterIndex counts from 1, so these two lists must stay aligned.
        /// </summary>
        private const string ExportFilter = "PNG image (*.png)|*.png|PNG image with transparency (*.png)|*.png|JPEG image (*.jpg)|*.jpg|BMP image (*.bmp)|*.bmp|GIF image (*.gif)|*.gif";

        /// <summary>
        /// The formats of ExportFilter, in its order.
        /// </summary>
        private static readonly ExportFormat[] ExportFormats = { ExportFormat.Png, ExportFormat.PngWithTransparency, ExportFormat.Jpeg, ExportFormat.Bmp, ExportFormat.Gif };

        /// <summary>
        /// Created with the window and set as its DataContext, so the XAML bindings and these
        /// handlers share this one instance.
        /// </summary>
        private readonly FreehandPainterViewModel viewModel = new FreehandPainterViewModel();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = viewModel;

            // The messenger holds its colleagues weakly; these are methods of the window, which
            // lives as long as the program.
            Messenger messenger = Section.Messenger;
            messenger.Register(Message.ShowSaveFileDialog.ToString(), ShowSaveFileDialog);
            messenger.Register(Message.ShowOpenFileDialog.ToString(), ShowOpenFileDialog);
            messenger.Register(Message.ShowConfirmationDialog.ToString(), ShowConfirmationDialog);
            messenger.Register(Message.ShowRemoveArtworkReferenceConfirmationDialog.ToString(), ShowRemoveArtworkReferenceConfirmationDialog);
            messenger.Register(Message.ShowUnauthorizedAccessDialog.ToString(), ShowUnauthorizedAccessDialog);
            messenger.Register(Message.SelectAllStrokes.ToString(), SelectAllStrokes);
            messenger.Register(Message.ShowUnsupportedFileFormatDialog.ToString(), ShowUnsupportedFileFormatDialog);
            // Close is registered directly, so a CloseWindow message closes this window.
            messenger.Register(Message.CloseWindow.ToString(), Close);
            messenger.Register(Message.ShowUnableToExportDialog.ToString(), ShowUnableToExportDialog);
            messenger.Register(Message.ShowExportArtworkDialog.ToString(), ShowExportArtworkDialog);

            // The subscription lasts as long as the window.
            Section.ToolsViewModel.SketchpadData.PropertyChanged += OnSketchpadDataChanged;
        }

        private ArtworkSectionViewModel Section
        {
            get { return viewModel.ArtworkSectionViewModel; }
        }

        private void OnSelectSection(object sender, RoutedEventArgs e)
        {
            // The sender's Tag must hold a SelectedSection value; any other Tag makes the cast
            // throw.
            viewModel.SelectedSection = (SelectedSection)((FrameworkElement)sender).Tag;
        }

        private void OnSketchpadDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // EraserShape is not a dependency property, so it is set here rather than bound.
            if (e.PropertyName == "EraserShape")
            {
                inkCanvas.EraserShape = Section.ToolsViewModel.SketchpadData.EraserShape;
            }
        }

        private void OnStrokesReplaced(object sender, InkCanvasStrokesReplacedEventArgs e)
        {
            // The old collection is detached, so only the canvas's current strokes feed the
            // artwork and no edit is reported twice.
            if (e.PreviousStrokes != null)
            {
                e.PreviousStrokes.StrokesChanged -= OnStrokesChanged;
            }

            e.NewStrokes.StrokesChanged += OnStrokesChanged;
        }

        /// <summary>
        /// Strokes drawn on the canvas go to the current layer and strokes erased leave it; the
        /// point eraser replaces a stroke by what is left of it.
        /// </summary>
        private void OnStrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            // Edits always go to whichever artwork is current at the time of the change.
            ArtworkViewModel artwork = Section.ArtworkListViewModel.CurrentArtwork;
            // Removals are applied before additions, matching the point eraser case in which the
            // old stroke leaves and its remaining pieces arrive in the same event.
            if (e.Removed.Count > 0)
            {
                artwork.RemoveStrokes(e.Removed);
            }

            if (e.Added.Count > 0)
            {
                artwork.CollectStroke(e.Added);
            }
        }

        private string AskFileName(FileDialog dialog)
        {
            // ShowDialog returns a nullable bool. Both false and null count as cancel and give an
            // empty string.
            return dialog.ShowDialog(this) == true ? dialog.FileName : string.Empty;
        }

        private MessageBoxResult Show(string text, MessageBoxButton buttons, MessageBoxImage image)
        {
            // The window is the owner and its title is the caption, so every message stays on top
            // of this window.
            return MessageBox.Show(this, text, Title, buttons, image);
        }

        private void ShowSaveFileDialog()
        {
            Section.SaveFileName = AskFileName(new SaveFileDialog { Filter = IsfFilter });
        }

        private void ShowOpenFileDialog()
        {
            Section.OpenFileName = AskFileName(new OpenFileDialog { Filter = IsfFilter });
        }

        private void ShowConfirmationDialog()
        {
            // The Yes, No or Cancel answer is stored in Section.DialogResult.
            Section.DialogResult = Show("Do you want to save the changes to the drawing?", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        private void ShowRemoveArtworkReferenceConfirmationDialog()
        {
            // The name shown is the section's OpenFileName at the moment of the message.
            Section.DialogResult = Show("\"" + Section.OpenFileName + "\" no longer exists. Do you want to remove it from the recent files?", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        private void ShowUnauthorizedAccessDialog()
        {
            Show("You do not have permission to use \"" + Section.UnauthorizedFileName + "\".", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void SelectAllStrokes()
        {
            inkCanvas.Select(inkCanvas.Strokes);
        }

        private void ShowUnsupportedFileFormatDialog()
        {
            Show("The file is not an ISF drawing, so it cannot be opened.", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void ShowUnableToExportDialog()
        {
            Show("Unable to export: the drawing is empty.", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ShowExportArtworkDialog()
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = ExportFilter };
            Section.SaveFileName = AskFileName(dialog);
            // Example: choosing the JPEG entry gives FilterIndex 3, which selects
            // ExportFormats[2], Jpeg. The format is set even when the dialog is cancelled, and
            // SaveFileName is then empty.
            Section.ExportFormat = ExportFormats[dialog.FilterIndex - 1];
        }
    }
}
