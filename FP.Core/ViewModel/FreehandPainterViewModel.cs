/*
 * Top-level view model of the painter window: it owns the artwork and gallery sections, tracks
 * which section is shown and builds the window title from the current artwork. Two handlers keep
 * the title current. One follows the artwork list and moves a subscription to each new current
 * artwork's model, and the other raises Title when that model's name or modified state changes.
 * Closing is only announced as a message for others to act on.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;
using ValviTec.Core.Command;
using ValviTec.Core.ViewModel;
using FP.Core.ViewModel.SectionsViewModel;

namespace FP.Core.ViewModel
{
    public class FreehandPainterViewModel : ViewModelBase
    {
        private RelayCommand _closeWindowCommand;
        private ArtworkSectionViewModel _artworkSection;
        private SelectedSection _selectedSection;
        private ArtworkViewModel _currentArtwork;
        private GallerySectionViewModel _gallerySection;

        public FreehandPainterViewModel()
        {
            // SECTIONS
            ArtworkSectionViewModel = new ArtworkSectionViewModel();
            GallerySectionViewModel = new GallerySectionViewModel();

            // SELECTED SECTION
            _selectedSection = SelectedSection.GallerySection;

            // Requires that CurrentArtwork and its Artwork already exist; the first artwork is
            // subscribed here because no CurrentArtwork change is raised for it.
            if (ArtworkSectionViewModel.ArtworkListViewModel != null)
            {
                ArtworkSectionViewModel.ArtworkListViewModel.PropertyChanged += OnArtworkListViewModelPropertyChanged;
                ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.PropertyChanged += OnArtworkModelPropertyChanged;

                _currentArtwork = ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork;
            }
        }

        void OnArtworkListViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when a different, non-null artwork becomes current, so reselecting the
            // same one never attaches the handler twice.
            if (e.PropertyName == "CurrentArtwork"
                && ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork != null
                && ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork != _currentArtwork)
            {
                // The old model is unhooked first so its later edits no longer refresh the title.
                if (_currentArtwork != null && _currentArtwork.Artwork != null)
                    _currentArtwork.Artwork.PropertyChanged -= OnArtworkModelPropertyChanged;
                ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.PropertyChanged += OnArtworkModelPropertyChanged;

                // store current artwork
                _currentArtwork = ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork;

                OnPropertyChanged("Title");
            }
        }

        void OnArtworkModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Title shows the name and the modified mark, so a change of either refreshes it.
            if (e.PropertyName == "Name" || e.PropertyName == "IsModified")
            {
                OnPropertyChanged("Title");
            }
        }

        public ArtworkSectionViewModel ArtworkSectionViewModel
        {
            get { return _artworkSection; }
            set { _artworkSection = value; }
        }

        public GallerySectionViewModel GallerySectionViewModel
        {
            get { return _gallerySection; }
            set { _gallerySection = value; }
        }

        public SelectedSection SelectedSection
        {
            get { return _selectedSection; }
            set
            {
                // Rejects integers cast to SelectedSection that name no member, and raises nothing
                // when the value is unchanged.
                if (Enum.IsDefined(typeof(SelectedSection), value)
                    && _selectedSection != value)
                {
                    _selectedSection = value;
                    OnPropertyChanged("SelectedSection");
                }
            }
        }

        public string Title
        {
            get
            {
                // With a file on disk the title is the name, a star when modified, then " - " and
                // the application name, e.g. a modified artwork named Sketch gives "Sketch* - " in
                // front; an artwork whose file does not exist shows the application name alone.
                return (File.Exists(ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.FullPath)
                     ? ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.Name + (ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.IsModified ? "*" : "") + " - "
                     : "") + "Contoso Arts";
            }
        }

        public string FileName
        {
            get
            {
                // Unlike Title, this does not check the file on disk, so a changed artwork named
                // Sketch gives Sketch* even if never saved.
                return ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.Name + (ArtworkSectionViewModel.ArtworkListViewModel.CurrentArtwork.Artwork.IsModified ? "*" : "");
            }
        }

        public ICommand CloseWindowCommand
        {
            get
            {
                // Built once on first read; CanWindowClose always allows it.
                return _closeWindowCommand ?? (_closeWindowCommand
                    = new RelayCommand(param => CloseWindow(),
                                        param => CanWindowClose));
            }
        } 

        public static bool CanWindowClose
        {
            get { return true; }
        }

        public void CloseWindow()
        {
            // Closes nothing itself: it sends the CloseWindow message name through the artwork
            // section's Messenger to whatever colleagues listen for it.
            ArtworkSectionViewModel.Messenger.NotifyColleagues(Message.CloseWindow.ToString());
        }
    }
}
