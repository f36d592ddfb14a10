/*
 * Holds one entry of the recent-document list: its zero-based position, full path, label text and
 * the command a menu item runs. Neither constructor sets DisplayPath; RecentDocumentViewModel
 * fills it in after construction.
 */
using System;
using System.Windows.Input;

namespace MruDocumentManager.Model
{
    public class RecentDocument
    {
        /// <summary>
        /// Leaves ICommand null; use the other overload when the entry must be bound to a command.
        /// </summary>
        public RecentDocument(int index, string documentPath)
        {
            Index = index;
            DocumentPath = documentPath;
        }

        public RecentDocument(int index, string documentPath, ICommand command)
        {
            Index = index;
            DocumentPath = documentPath;
            ICommand = command;
        }

        private string documentPath;
        public string DocumentPath
        {
            get { return documentPath; }
            set { documentPath = value; }
        }

        private ICommand icommand;
        public ICommand ICommand
        {
            get { return icommand; }
            set { icommand = value; }
        }

        /// <summary>
        /// Text shown to the user, built by the view model from the path without its extension.
        /// </summary>
        private string displayPath;
        public string DisplayPath
        {
            get { return displayPath; }
            set { displayPath = value; }
        }

        /// <summary>
        /// Zero-based, so the first entry's menu number is Index + 1.
        /// </summary>
        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
    }
}
