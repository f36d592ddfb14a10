/*
 * Handles the artwork editing section: saving, opening, creating and exporting artwork and
 * selecting all strokes, each exposed as a lazily built command. It never shows dialogs itself.
 * Instead it sends a Message name through the Messenger and then reads back properties such as
 * SaveFileName, OpenFileName, DialogResult and ExportFormat, so those properties are state shared
 * with whatever handles the messages. File work goes through the current artwork of
 * ArtworkListViewModel, and a successful save or open records the artwork's FullPath in
 * RecentDocumentViewModel. An UnauthorizedAccessException is turned into a dialog message, with
 * UnauthorizedFileName set first so the handler can read it.
 */
namespace FP.Core.ViewModel.SectionsViewModel
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using ValviTec.Core.Command;
    using ValviTec.Data.Model.Tools;

    using FileManager;

    using FP.Core.Factory;

    using MruDocumentManager.ViewModel;

    /// <summary>
    /// Represents an artwork section
    /// </summary>
    public class ArtworkSectionViewModel : SectionViewModelBase
    {
        /// <summary>
        /// Each of the six command fields stays null until its property is first read, and then
        /// holds the one RelayCommand that property returns on every later read.
        /// </summary>
        private ICommand _saveArtworkCommand;

        private ICommand _saveAsArtworkCommand;

        private ICommand _openArtworkCommand;

        private ICommand _newArtworkCommand;

        private ICommand _exportArtworkCommand;

        private ICommand _selectAllStrokesCommand;

        /// <summary>
        /// Gets or sets the tools view model
        /// </summary>
        public FPToolsViewModel ToolsViewModel { get; set; }

        /// <summary>
        /// Gets or sets the artwork list view model
        /// </summary>
        public ArtworkListViewModel ArtworkListViewModel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArtworkSectionViewModel" /> class
        /// </summary>
        public ArtworkSectionViewModel()
        {
            this.ArtworkListViewModel = new ArtworkListViewModel();
            this.ToolsViewModel = new FPToolsViewModel(new FPToolFactory());
            this.RecentDocumentViewModel = new RecentDocumentViewModel();
            this.RecentDocumentViewModel.EnableMenuTextFormatting = true;
            // Reading OpenArtworkCommand here builds the command, so choosing a recent document
            // runs OpenArtwork with that entry as the parameter.
            this.RecentDocumentViewModel.ICommand = this.OpenArtworkCommand;
            // Assigning Messenger after the command is built still works, because the command's
            // lambda reads Messenger only when it executes, not when it is created.
            this.Messenger = new Messenger();
        }

        /// <summary>
        /// Gets or sets the messenger
        /// </summary>
        public Messenger Messenger { get; set; }

        /// <summary>
        /// Gets or sets the open file name
        /// </summary>
        public string OpenFileName { get; set; }

        /// <summary>
        /// Gets or sets the save file name
        /// </summary>
        public string SaveFileName { get; set; }

        /// <summary>
        /// Gets or sets the unauthorized file name
        /// </summary>
        public string UnauthorizedFileName { get; set; }

        /// <summary>
        /// Gets or sets the export format value
        /// </summary>
        public ExportFormat ExportFormat { get; set; }

        /// <summary>
        /// Gets or sets the dialog result value
        /// </summary>
        public MessageBoxResult DialogResult { get; set; }

        /// <summary>
        /// Gets the save artwork command
        /// </summary>
        public ICommand SaveArtworkCommand
        {
            get
            {
                if (this._saveArtworkCommand == null)
                {
                    // The can-execute delegate always returns true, and the bool that SaveArtwork
                    // returns is discarded.
                    this._saveArtworkCommand = new RelayCommand(
                        o =>
                        {
                            this.SaveArtwork();
                        },
                        o =>
                        {
                            return true;
                        });
                }

                return this._saveArtworkCommand;
            }
        }

        /// <summary>
        /// Gets or sets the recent document view model
        /// </summary>
        public RecentDocumentViewModel RecentDocumentViewModel { get; set; }

        /// <summary>
        /// Saves the artwork
        /// </summary>
        /// <returns>Determines if the artwork was saved or not</returns>
        public bool SaveArtwork()
        {
            // When no file exists at the artwork's FullPath, as with artwork never written to
            // disk, a save dialog is requested and SaveFileName is read right after, so the
            // handler must have set it by then.
            if (!File.Exists(this.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath))
            {
                this.Messenger.NotifyColleagues(Message.ShowSaveFileDialog.ToString());

                // If this save succeeds, the method does not return here but goes on to the save
                // below with the same SaveFileName.
                if (this.Save(this.SaveFileName))
                {
                    this.RecentDocumentViewModel.InsertFile(this.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The artwork already has a file on disk, so that path becomes the target and no
                // dialog is requested.
                this.SaveFileName = this.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath;
            }

            // A denied write falls back to SaveAsArtwork, which prompts for another path, and its
            // result becomes this method's result.
            try
            {
                this.ArtworkListViewModel.CurrentArtwork.Save(this.SaveFileName);
            }
            catch (UnauthorizedAccessException)
            {
                return this.SaveAsArtwork();
            }

            this.RecentDocumentViewModel.InsertFile(this.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath);

            return true;
        }

        /// <summary>
        /// Saves the artwork to the specified file
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <returns>Determines if the artwork was saved or not</returns>
        public bool Save(string fileName)
        {
            // A null or empty name returns false without any attempt to save, so a dialog that
            // leaves SaveFileName empty ends the save here.
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    return this.ArtworkListViewModel.CurrentArtwork.Save(fileName);
                }
                catch (UnauthorizedAccessException)
                {
                    // The file name is stored before the notification so it is already set when
                    // the unauthorized-access message is handled.
                    this.UnauthorizedFileName = fileName;
                    this.Messenger.NotifyColleagues(Message.ShowUnauthorizedAccessDialog.ToString());
                }
            }

            return false;
        }

        /// <summary>
        /// Confirms if the artwork should be saved and saves it
        /// </summary>
        /// <returns>Determines if the artwork was saved or not</returns>
        public bool ConfirmAndSave()
        {
            // Unmodified artwork needs no prompt and returns true, so the caller goes ahead at
            // once.
            if (this.ArtworkListViewModel.CurrentArtwork.Artwork.IsModified)
            {
                this.Messenger.NotifyColleagues(Message.ShowConfirmationDialog.ToString());

                // DialogResult is read after the confirmation message. Cancel returns false, Yes
                // returns whatever SaveArtwork returns, and any other result, such as No, falls
                // through to true, so the caller goes ahead without saving.
                switch (this.DialogResult)
                {
                    case MessageBoxResult.Cancel:
                        return false;
                    case MessageBoxResult.Yes:
                        return this.SaveArtwork();
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the save as artwork command
        /// </summary>
        public ICommand SaveAsArtworkCommand
        {
            get
            {
                if (this._saveAsArtworkCommand == null)
                {
                    this._saveAsArtworkCommand = new RelayCommand(
                        o =>
                        {
                            this.SaveAsArtwork();
                        },
                        o =>
                        {
                            return true;
                        });
                }

                return this._saveAsArtworkCommand;
            }
        }

        /// <summary>
        /// Saves the artwork as another file
        /// </summary>
        /// <returns>Determines if the artwork was saved or not</returns>
        public bool SaveAsArtwork()
        {
            // Unlike SaveArtwork, this always requests a save dialog, even when the artwork
            // already has a file.
            this.Messenger.NotifyColleagues(Message.ShowSaveFileDialog.ToString());

            if (this.Save(this.SaveFileName))
            {
                this.RecentDocumentViewModel.InsertFile(this.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the open artowork command
        /// </summary>
        public ICommand OpenArtworkCommand
        {
            get
            {
                if (this._openArtworkCommand == null)
                {
                    this._openArtworkCommand = new RelayCommand(
                        o =>
                        {
                            // The parameter's ToString value is used as the path, as when a recent
                            // document is chosen. A null parameter passes null, which makes
                            // OpenArtwork request a dialog.
                            if (o != null) this.OpenArtwork(o.ToString());
                            else this.OpenArtwork(null);
                        },
                        o =>
                        {
                            return true;
                        });
                }

                return this._openArtworkCommand;
            }
        }

        /// <summary>
        /// Opens an artwork from a file
        /// </summary>
        /// <param name="fileName">Optional file name, if specified the open artwork dialog will not be invoked</param>
        /// <returns>Determines if there is an artwork open or not</returns>
        public bool OpenArtwork(string fileName)
        {
            // With no name given, the open dialog is expected to set OpenFileName. OpenFileName is
            // never cleared, so a value left from an earlier call is used if the handler does not
            // change it.
            if (string.IsNullOrEmpty(fileName))
            {
                this.Messenger.NotifyColleagues(Message.ShowOpenFileDialog.ToString());
            }
            else
            {
                this.OpenFileName = fileName;
            }

            if (!string.IsNullOrEmpty(this.OpenFileName))
            {
                // Unsaved changes are handled before the file is checked: Cancel stops the open,
                // Yes stops it if saving fails, and any other result goes on without saving.
                if (this.ArtworkListViewModel.CurrentArtwork.Artwork.IsModified)
                {
                    this.Messenger.NotifyColleagues(Message.ShowConfirmationDialog.ToString());

                    switch (this.DialogResult)
                    {
                        case MessageBoxResult.Cancel:
                            return false;
                        case MessageBoxResult.Yes:
                            if (!this.SaveArtwork())
                            {
                                return false;
                            }

                            break;
                    }
                }

                // A missing file always returns false. If the path is also listed in the recent
                // documents, the user is asked whether to drop it; for example, a recent entry
                // whose file was deleted is removed only on Yes.
                if (!File.Exists(this.OpenFileName))
                {
                    var recentDocuments =
                        this.RecentDocumentViewModel.RecentDocuments.Where(o => o.DocumentPath == this.OpenFileName).ToList();

                    if (recentDocuments.Count > 0)
                    {
                        this.Messenger.NotifyColleagues(Message.ShowRemoveArtworkReferenceConfirmationDialog.ToString());

                        switch (this.DialogResult)
                        {
                            case MessageBoxResult.Yes:
                                this.RecentDocumentViewModel.RemoveFile(this.OpenFileName);
                                break;
                        }
                    }

                    return false;
                }

                // Denied access and an InvalidFileFormatException from Open each send their own
                // dialog message and return false, so the path is not recorded.
                try
                {
                    this.ArtworkListViewModel.Open(this.OpenFileName);
                }
                catch (UnauthorizedAccessException)
                {
                    this.UnauthorizedFileName = this.OpenFileName;
                    this.Messenger.NotifyColleagues(Message.ShowUnauthorizedAccessDialog.ToString());
                    return false;
                }
                catch (InvalidFileFormatException)
                {
                    this.Messenger.NotifyColleagues(Message.ShowUnsupportedFileFormatDialog.ToString());
                    return false;
                }

                // The recent list gets the current artwork's FullPath after opening, not
                // OpenFileName directly.
                this.RecentDocumentViewModel.InsertFile(this.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the new artwork command
        /// </summary>
        public ICommand NewArtworkCommand
        {
            get
            {
                if (this._newArtworkCommand == null)
                {
                    this._newArtworkCommand = new RelayCommand(
                        o =>
                        {
                            this.NewArtwork();
                        },
                        o =>
                        {
                            return true;
                        });
                }

                return this._newArtworkCommand;
            }
        }

        /// <summary>
        /// Creates a new artwork
        /// </summary>
        public void NewArtwork()
        {
            // False from ConfirmAndSave, meaning Cancel or a failed save, leaves the current
            // artwork in place.
            if (!this.ConfirmAndSave())
            {
                return;
            }

            this.ArtworkListViewModel.CreateNewArtwork();
        }

        /// <summary>
        /// Gets the export artwork command
        /// </summary>
        public ICommand ExportArtworkCommand
        {
            get
            {
                if (this._exportArtworkCommand == null)
                {
                    this._exportArtworkCommand = new RelayCommand(
                        o =>
                        {
                            // Parameters that are not a FrameworkElement are ignored, and nothing
                            // is exported.
                            var frameworkElement = o as FrameworkElement;

                            if (frameworkElement != null)
                            {
                                this.ExportArtwork(frameworkElement);
                            }
                        },
                        o =>
                        {
                            return true;
                        });
                }

                return this._exportArtworkCommand;
            }
        }

        /// <summary>
        /// Exports the artwork to file
        /// </summary>
        /// <param name="frameworkElement">The visual</param>
        /// <returns>Determines if the artwork was exported or not</returns>
        public bool ExportArtwork(DependencyObject frameworkElement)
        {
            // The element must contain a ContainerVisual somewhere in its visual tree. If none is
            // found the result is null and reading DescendantBounds throws.
            var containerVisual = this.FindVisualChild<ContainerVisual>(frameworkElement);

            // A negative width or height means empty bounds; WPF's Rect.Empty has negative
            // infinite size. A canvas with nothing drawn therefore gets the unable-to-export
            // message.
            if (containerVisual.DescendantBounds.Height < 0
                || containerVisual.DescendantBounds.Width < 0)
            {
                this.Messenger.NotifyColleagues(Message.ShowUnableToExportDialog.ToString());
                return false;
            }

            // The export dialog is expected to set SaveFileName and ExportFormat. SaveFileName is
            // the same property that the save paths use, so an empty value here is read as no
            // choice made.
            this.Messenger.NotifyColleagues(Message.ShowExportArtworkDialog.ToString());

            if (string.IsNullOrEmpty(this.SaveFileName))
            {
                return false;
            }

            try
            {
                // The element must be an InkCanvas, because its Background is passed to Export.
                // Any other element type makes this cast throw, and that exception is not caught.
                return ArtworkViewModel.Export(
                    this.SaveFileName, 
                    containerVisual, 
                    this.ExportFormat,
                    ((InkCanvas)frameworkElement).Background);
            }
            catch (UnauthorizedAccessException)
            {
                this.UnauthorizedFileName = this.SaveFileName;
                this.Messenger.NotifyColleagues(Message.ShowUnauthorizedAccessDialog.ToString());
                return false;
            }
        }

        /// <summary>
        /// Finds a visual child from the framework element
        /// </summary>
        /// <typeparam name="T">The type of visual</typeparam>
        /// <param name="o">The depdendency object</param>
        /// <returns>The found visual</returns>
        private T FindVisualChild<T>(DependencyObject o) where T : DependencyObject
        {
            // Searches depth first in pre-order: each child is tested, then its own subtree is
            // searched before the next sibling is tried. The first match wins, and default(T),
            // which is null, is returned when nothing matches.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = VisualTreeHelper.GetChild(o, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }

                var childItem = this.FindVisualChild<T>(child);
                if (childItem != null)
                {
                    return childItem;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Gets the select all strokes command
        /// </summary>
        public ICommand SelectAllStrokesCommand
        {
            get
            {
                if (this._selectAllStrokesCommand == null)
                {
                    this._selectAllStrokesCommand = new RelayCommand(
                        o =>
                        {
                            // With no strokes there is nothing to select, so the tool is not
                            // switched and no message is sent.
                            if (this.ArtworkListViewModel.CurrentArtwork.Artwork.Strokes.Count == 0)
                            {
                                return;
                            }

                            // The tool switch goes through SelectToolCommand with the tool type as
                            // parameter. This puts the lasso tool in place before the
                            // SelectAllStrokes message is sent.
                            if (!(this.ToolsViewModel.SelectedTool is LassoSelectionTool))
                            {
                                this.ToolsViewModel.SelectToolCommand.Execute(typeof(LassoSelectionTool));
                            }

                            this.Messenger.NotifyColleagues(Message.SelectAllStrokes.ToString());
                        },
                        o =>
                        {
                            return true;
                        });
                }

                return this._selectAllStrokesCommand;
            }
        }
    }
}
