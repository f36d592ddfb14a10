/*
 * Exposes the recent-document list for data binding and passes edits through to RecentListStore.
 * The RecentDocuments getter reads the store on each access and builds new RecentDocument objects,
 * so the collection is replaced rather than updated in place. InsertFile and RemoveFile change the
 * store and then raise PropertyChanged for RecentDocuments so bound views read it again.
 * ShortenPath abbreviates long paths with "..." for the menu labels.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using System.Windows.Input;
using System.IO;
using System.Globalization;
using MruDocumentManager.Model;
using Persistence;

namespace MruDocumentManager.ViewModel
{
    public class RecentDocumentViewModel : INotifyPropertyChanged
    {
        private RecentListStore Store { get; set; }

        public RecentDocumentViewModel()
        {
            Store = new RecentListStore();
            // With nine entries the numbered label prefix stays a single digit, 1 to 9.
            MaxNumberOfDocuments = 9;
            MaxPathLength = 50;
        }

        private int maxNumberOfDocuments;
        /// <summary>
        /// Setters raise no change notification; a new limit takes effect on the next read, insert
        /// or remove.
        /// </summary>
        public int MaxNumberOfDocuments
        {
            get { return maxNumberOfDocuments; }
            set { maxNumberOfDocuments = value; }
        }

        private int maxPathLength;
        public int MaxPathLength
        {
            get { return maxPathLength; }
            set { maxPathLength = value; }
        }

        /// <summary>
        /// When true, labels get a numbered prefix whose leading underscore marks the menu access
        /// key, and the path part is shortened.
        /// </summary>
        private bool enableMenuTextFormatting;
        public bool EnableMenuTextFormatting
        {
            get { return enableMenuTextFormatting; }
            set { enableMenuTextFormatting = value; }
        }

        private ICommand command;
        public ICommand ICommand
        {
            get { return this.command; }
            set { this.command = value; }
        }

        /// <summary>
        /// Each access queries the registry, so read it once per refresh rather than in a loop.
        /// </summary>
        public ObservableCollection<RecentDocument> RecentDocuments
        {
            get
            {
                var documents = Store.GetRecentPaths(MaxNumberOfDocuments);
                var result = new ObservableCollection<RecentDocument>();
                var index = 0;
                foreach (var documentPath in documents)
                {
                    var doc = new RecentDocument(index++, documentPath, ICommand);

                    if (EnableMenuTextFormatting)
                    {
                        // For slot 0 and C:\Docs\Report.txt this gives "_1 C:\Docs\Report"; longer
                        // paths are shortened against MaxPathLength - 2.
                        doc.DisplayPath = "_" + (doc.Index + 1).ToString(CultureInfo.InvariantCulture) + " " + ShortenPath(Path.Combine(Path.GetDirectoryName(doc.DocumentPath), Path.GetFileNameWithoutExtension(doc.DocumentPath)), MaxPathLength - 2);
                    }
                    else
                    {
                        // Drops the extension but applies no length limit.
                        doc.DisplayPath = Path.Combine(Path.GetDirectoryName(doc.DocumentPath), Path.GetFileNameWithoutExtension(doc.DocumentPath));
                    }
                    result.Add(doc);
                }
                return result;
            }
        }

        public void RemoveFile(string documentPath)
        {
            Store.RemoveRecentPath(documentPath, MaxNumberOfDocuments);
            OnPropertyChanged("RecentDocuments");
        }

        public void InsertFile(string documentPath)
        {
            Store.AddRecentPath(documentPath, MaxNumberOfDocuments);
            OnPropertyChanged("RecentDocuments");
        }

        /// <summary>
        /// Keeps the root and file name and replaces inner directories with "..." until the
        /// estimated length fits cchMax. The path is returned as is when it already fits, and also
        /// when it is a single part of five or fewer characters.
        /// </summary>
        private static string ShortenPath(string pszPath, int cchMax)
        {
            if (pszPath.Length <= cchMax)
            {
                return pszPath;
            }

            var pszRoot = Path.GetPathRoot(pszPath);
            // A drive root such as C:\ is three characters and already ends with a separator;
            // longer roots, such as a UNC share, get one appended.
            if (pszRoot.Length > 3)
            {
                pszRoot += Path.DirectorySeparatorChar;
            }

            var pathParts = pszPath.Substring(pszRoot.Length).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var indexLast = pathParts.GetLength(0) - 1;

            // A single part longer than five characters is cut to end in "..."; the whole text is
            // truncated to cchMax - 3 unless the root leaves too little room, in which case only
            // three characters are kept.
            if (pathParts.GetLength(0) == 1)
            {
                if (pathParts[0].Length > 5)
                {
                    if (pszRoot.Length + 6 >= cchMax)
                    {
                        return pszRoot + pathParts[0].Substring(0, 3) + "...";
                    }

                    return pszPath.Substring(0, cchMax - 3) + "...";
                }
            }
            else
            {
                // If even root + "...\" + file name is too long, all directories are dropped and
                // the file name itself may be cut. With cchMax 20, root C:\ and file
                // VeryLongFileName this yields "C:\...\VeryLongFi...", 20 characters.
                if (pszRoot.Length + 4 + pathParts[indexLast].Length > cchMax)
                {
                    pszRoot += "...\\";

                    int cch = pathParts[indexLast].Length;
                    // Names under six characters are kept whole even if the limit is exceeded.
                    if (cch < 6)
                    {
                        return pszRoot + pathParts[indexLast];
                    }

                    if (pszRoot.Length + 6 >= cchMax)
                    {
                        cch = 3;
                    }
                    else
                    {
                        cch = cchMax - pszRoot.Length - 3;
                    }

                    return pszRoot + pathParts[indexLast].Substring(0, cch) + "...";
                }

                if (pathParts.GetLength(0) == 2)
                {
                    return pszRoot + "...\\" + pathParts[1];
                }

                // Finds the longest directory, excluding the file name; on ties the earliest wins
                // because the test is strict.
                int cchBiggest = 0;
                int indexBiggest = 0;
                for (var i = 0; i < indexLast; ++i)
                {
                    if (pathParts[i].Length > cchBiggest)
                    {
                        indexBiggest = i;
                        cchBiggest = pathParts[i].Length;
                    }
                }

                // Estimated length once the longest directory is replaced by "...". For
                // C:\aa\bbbbbbbbbb\cc\file (24 characters) this is 17, so with cchMax 20 the loop
                // is skipped and the result is C:\aa\...\cc\file.
                int cchSize = pszPath.Length - cchBiggest + 3;
                int indexFirst = indexBiggest + 1;

                // Widens the elided range by one part on the left, then one on the right, lowering
                // the estimate each time, until it fits or only the root and file name remain; the
                // range ends up from indexBiggest to indexFirst - 1.
                while (cchSize > cchMax)
                {
                    if (indexBiggest > 0)
                    {
                        cchSize -= pathParts[--indexBiggest].Length - 1;
                    }

                    if (cchSize <= cchMax)
                    {
                        break;
                    }

                    if (indexFirst < indexLast)
                    {
                        cchSize -= pathParts[indexFirst++].Length - 1;
                    }

                    if ((indexBiggest == 0) && (indexFirst == indexLast))
                    {
                        break;
                    }
                }

                // Rebuilds with a fixed backslash separator: parts before the elided range,
                // "...\", then the parts after it and the file name.
                for (var i = 0; i < indexBiggest; ++i)
                {
                    pszRoot += pathParts[i] + '\\';
                }
                pszRoot += "...\\";
                for (var i = indexFirst; i < indexLast; ++i)
                {
                    pszRoot += pathParts[i] + '\\';
                }
                return pszRoot + pathParts[indexLast];
            }
            return pszPath;
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Raises a debug assertion when the name is not a property of this object; calls to it are
        /// left out of builds without DEBUG defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            var propertyDescriptor = TypeDescriptor.GetProperties(this)[propertyName];
            if (propertyDescriptor == null)
            {
                string msg = "Invalid property name: " + propertyName;
                System.Diagnostics.Debug.Fail(msg);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same value
            // if a handler unsubscribes in between.
            var handler = PropertyChanged;

            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion
    }
}
