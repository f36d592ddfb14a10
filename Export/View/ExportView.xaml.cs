/*
 * A WPF user control that carries out requests its view model sends through a messenger. When
 * OnLoaded runs, it registers four handlers by message name: one shows a save dialog for exporting
 * artwork, one shows an access-denied warning, one closes the window and one opens the saved file.
 * The export dialog writes the chosen path and image format back into the view model, and keeps
 * the last confirmed file name so the next dialog starts from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO;

using Export.Helper;

namespace Export.View
{
    /// <summary>
    /// Interaction logic for ExportView.xaml
    /// </summary>
    public partial class ExportView : UserControl
    {
        
        /// <summary>
        /// Holds only the file name part of a path, with no folder. It stays null until the first
        /// dialog, which seeds it from the view model.
        /// </summary>
        private String exportFileName = null;

        // Initializes a new instance of the ExportView class.
        public ExportView()
        {
            InitializeComponent();
        }
        
        public Export.ViewModel.ExportViewModel ExportViewModel
        {
            // Returns null when DataContext is null, and throws if DataContext is some other type.
            get { return (Export.ViewModel.ExportViewModel)DataContext; }
        }

        #region Loading/Unloading
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // If DataContext is not set when the control loads, no handlers are registered, so
            // later messages from the view model find no receiver here.
            if (ExportViewModel != null)
            {
                // Keys are the enum names as strings, so the view model must send exactly these
                // strings.
                ExportViewModel.Messenger.Register(Message.ShowExportArtworkDialog.ToString(), new Action(this.ShowExportArtworkDialog));
                ExportViewModel.Messenger.Register(Message.ShowUnauthorizedAccessDialog.ToString(), new Action(this.ShowUnauthorizedAccessDialog));
                ExportViewModel.Messenger.Register(Message.CloseWindow.ToString(), new Action(this.CloseWindow));
                ExportViewModel.Messenger.Register(Message.ShowSavedFile.ToString(), new Action(this.ShowSavedFile));
            }
        }
        #endregion

        #region Custom TabIndex order support for embedded DataControls

        private void OnSelectingElement(object sender, MouseButtonEventArgs e)
        {
            // Turns Tab navigation off inside this control until OnSelectedElement sets it back to
            // Continue.
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.None);
        }

        private void OnSelectedElement(object sender, MouseButtonEventArgs e)
        {
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Continue);
        }

        #endregion

        #region IEnvironmentInterop
        public void CloseWindow()
        {
            // With a null target, the routed command goes to the element with keyboard focus, so a
            // Close binding up the tree must handle it.
            System.Windows.Input.ApplicationCommands.Close.Execute(null, null);
        }

        public void ShowSavedFile()
        {
            try
            {
                // Opens the file with its associated program. A Win32Exception, such as when no
                // program is associated, falls back to showing the file in Explorer.
                System.Diagnostics.Process.Start(this.ExportViewModel.ExportFileName)?.Dispose();
            }
            catch(System.ComponentModel.Win32Exception)
            {
                SelectFileInExplorer(this.ExportViewModel.ExportFileName);
            }
        }

        private static void SelectFileInExplorer(string fileName)
        {
            // The quotes keep a path with spaces as one argument after "/Select,".
            System.Diagnostics.Process.Start("explorer", "/Select,\"" + fileName + "\"")?.Dispose();
        }

        public void ShowExportArtworkDialog()
        {
            // Create SaveFileDialog 
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            // We want to keep the file name the user typed.
            if (string.IsNullOrEmpty(this.exportFileName))
            {
                // Only the file name part is kept, and only on the first call; later calls reuse
                // the name last confirmed rather than the view model's value.
                this.exportFileName = System.IO.Path.GetFileName(ExportViewModel.ExportFileName);
            }
            // Set filter for file extension and default file extension 
            dlg.Filter = ControlResources.ResourceHelper.getDefaultInstance().BMPFilter + "|" +
                         ControlResources.ResourceHelper.getDefaultInstance().JPGFilter + "|" +
                         ControlResources.ResourceHelper.getDefaultInstance().PNGFilter + "|" +
                         ControlResources.ResourceHelper.getDefaultInstance().TIFFilter;
            dlg.FileName = this.exportFileName;
            dlg.Title = ControlResources.ResourceHelper.getDefaultInstance().ExportViewTITLE;

            // We need to know which field had focus so once we close, we set it back the focus, because ShowDialog seems to shift the focus.
            UIElement currentFocus = (UIElement)Keyboard.FocusedElement;
            // Cleared before the dialog opens, so a cancel leaves the view model with an empty
            // name rather than the old path.
            ExportViewModel.ExportFileName = "";
            dlg.CheckPathExists = true;
            bool? result = dlg.ShowDialog();

            // Process save file dialog box results 
            if (result == true)
            {
                // Save document 
                ExportViewModel.ExportFileName = dlg.FileName;
                this.exportFileName = System.IO.Path.GetFileName(dlg.FileName);

                // FilterIndex is 1-based and follows the filter order above, so picking the third
                // filter (PNG) gives 3 and Png. Any other value leaves the format unchanged.
                switch (dlg.FilterIndex)
                {
                    case 1: ExportViewModel.ExportFormat = FileManager.ExportFormat.Bmp; break;
                    case 2: ExportViewModel.ExportFormat = FileManager.ExportFormat.Jpeg; break;
                    case 3: ExportViewModel.ExportFormat = FileManager.ExportFormat.Png; break;
                    case 4: ExportViewModel.ExportFormat = FileManager.ExportFormat.Tiff; break;
                    case 5: ExportViewModel.ExportFormat = FileManager.ExportFormat.Gif; break;
                    default: break;
                }
            }
            // Restores the focus that ShowDialog moved.
            if (currentFocus != null)
            {
                Keyboard.Focus(currentFocus);
            }
        }

        private void ShowUnauthorizedAccessDialog()
        {
            // The text is the first message, then the path, then the second message; the box is
            // owned by the main window.
            MessageBox.Show(
                System.Windows.Application.Current.MainWindow, 
                ControlResources.ResourceHelper.getDefaultInstance().ExportViewErrorAccessMSG + ExportViewModel.ExportFileName + ControlResources.ResourceHelper.getDefaultInstance().ExportViewErrorAccessMSG2,
                ControlResources.ResourceHelper.getDefaultInstance().WarningCaption, 
                MessageBoxButton.OK, 
                MessageBoxImage.Warning);
        }
        #endregion
    }
}
