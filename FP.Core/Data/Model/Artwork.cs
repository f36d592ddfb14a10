using System.IO;
using System.Windows.Ink;
using ValviTec.Core.ViewModel;

namespace FP.Data.Model
{
    /// <summary>
    /// One drawing: its file, its strokes and whether they changed since the last save. Name is
    /// the file name of FullPath without its extension.
    /// </summary>
    public class Artwork : ViewModelBase
    {
        private string _fullPath;
        private StrokeCollection _strokes = new StrokeCollection();
        private bool _isModified;

        public string FullPath
        {
            get { return _fullPath; }
            set
            {
                _fullPath = value;
                OnPropertyChanged("FullPath");
                OnPropertyChanged("Name");
            }
        }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(_fullPath); }
        }

        public StrokeCollection Strokes
        {
            get { return _strokes; }
            set
            {
                _strokes = value;
                OnPropertyChanged("Strokes");
            }
        }

        public bool IsModified
        {
            get { return _isModified; }
            set
            {
                _isModified = value;
                OnPropertyChanged("IsModified");
            }
        }
    }
}
