/*
 * Keeps the collection of open artworks and the one currently shown. Every path that starts a
 * drawing clears the collection and adds a single ArtworkViewModel, so the collection holds one
 * entry afterwards. Open loads strokes through the file handler, rebuilds the collection via
 * CreateNewArtwork, then copies the strokes into the artwork and its active layer. The
 * parameterless CreateNewArtwork skips the rebuild while the current drawing is unmodified and has
 * no file on disk.
 */
using System.Collections.ObjectModel;
using ValviTec.Core.ViewModel;

namespace FP.Core.ViewModel
{
    public class ArtworkListViewModel : ViewModelBase
    {
        #region private variables
        private ArtworkViewModel currentArtwork;
        private ObservableCollection<ArtworkViewModel> artworks;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ArtworkListViewModel()
        {
            this.artworks = new ObservableCollection<ArtworkViewModel>();

            this.Init();
            // Init has just added the single default entry, so index 0 exists; the field is set
            // directly, so no change notification is raised during construction.
            currentArtwork = this.artworks[0];
        }

        #region Property CurrentArtwork (ArtworkViewModel)
        public ArtworkViewModel CurrentArtwork
        {
            get { return this.currentArtwork; }
            set
            {
                // Null is ignored, so CurrentArtwork stays non-null once it has been set.
                if (value != null)
                {
                    this.currentArtwork = value;
                    this.OnPropertyChanged("CurrentArtwork");
                }
            }
        }
        #endregion

        #region Property Artworks
        public ObservableCollection<ArtworkViewModel> Artworks
        {
            get
            {
                return artworks;
            }
        }
        #endregion

        private void Init()
        {
            this.AddArtwork("default.png");
        }

        #region
        private void AddArtwork(string artworkName)
        {
            // Add only one Artwork
            this.Artworks.Add(
                new ArtworkViewModel()
                {
                    Artwork = new Data.Model.Artwork() { FullPath = artworkName }
                }
            );
        }
        #endregion

        #region Create a new document and purge the existing artworks.
        public bool CreateNewArtwork(string fileName)
        {
            // Remove all preexisting artworks
            artworks.Clear();
            AddArtwork(fileName);
            this.currentArtwork = null;
            // Assigning through the property raises the CurrentArtwork notification for the fresh
            // entry.
            this.CurrentArtwork = artworks[0];
            return true;
        }
        #endregion

        /// <summary>
        /// Open the specified file.
        /// </summary>
        /// <param name="fileName">The file to open.</param>
        public bool Open(string fileName)
        {
            System.Windows.Ink.StrokeCollection _strokes = FileManager.FileHandler.Open(fileName);
            this.CreateNewArtwork(fileName);
            // The loaded strokes are cloned into the artwork, and the clone's strokes are then
            // added to the current layer, so the layer holds the same Stroke objects as
            // Artwork.Strokes.
            this.CurrentArtwork.Artwork.Strokes = _strokes.Clone();
            this.CurrentArtwork.Artwork.FullPath = fileName;
            this.CurrentArtwork.Add(this.CurrentArtwork.Artwork.Strokes);
            this.CurrentArtwork.Artwork.IsModified = false; // Not modified yet
            return true;
        }

        /// <summary>
        /// Start a new drawing, replacing the existing artworks, unless the
        /// current one is an unmodified drawing that has not been saved.
        /// </summary>
        public bool CreateNewArtwork()
        {
            // Don't create if not modified and the file does not exist
            if ((this.CurrentArtwork.Artwork.IsModified == false)
                && (System.IO.File.Exists(this.CurrentArtwork.Artwork.FullPath) == false))
            {
                // For example, at start-up the entry is "default.png" and unmodified; if no such
                // file exists, this returns true and leaves the drawing untouched.
                return true;
            }
            return this.CreateNewArtwork("default.png");
        }
    }
}
