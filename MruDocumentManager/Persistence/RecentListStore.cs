/*
 * Keeps the most-recently-used paths as string values under a key in HKEY_CURRENT_USER. Each path
 * is stored under a value named by its two-digit slot, with "00" holding the newest, and the slots
 * are kept contiguous because reading stops at the first gap. Adding first removes any
 * case-insensitive duplicate, then shifts entries up a slot and writes the new path to "00".
 * Removing deletes a slot and shifts every later entry down one.
 */
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using MruDocumentManager.Helpers;

namespace Persistence
{
    class RecentListStore
    {
        public RecentListStore()
        {
            // With company C and product P the key is Software\C\P\MruDocumentManager.
            SetRegistryKeyPath(@"Software\" + ApplicationAttributes.CompanyName + @"\" + ApplicationAttributes.ProductName + @"\MruDocumentManager");
        }

        private string registryKeyPath;

        public string GetRegistryKeyPath()
        {
            return registryKeyPath;
        }

        public void SetRegistryKeyPath(string value)
        {
            registryKeyPath = value;
        }

        /// <summary>
        /// Pads to two digits, so 3 gives "03" and 12 gives "12".
        /// </summary>
        private static string GetValueName(int index)
        {
            return index.ToString("d2", CultureInfo.InvariantCulture);
        }

        public List<string> GetRecentPaths(int maxNumberOfDocuments)
        {
            // Creates the key when it is absent, so a first run returns an empty list instead of
            // failing.
            var key = Registry.CurrentUser.OpenSubKey(GetRegistryKeyPath());
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(GetRegistryKeyPath());
            }

            var documents = new List<string>(maxNumberOfDocuments);
            for (var i = 0; i < maxNumberOfDocuments; ++i)
            {
                var documentPath = (string)key.GetValue(GetValueName(i));
                // Stops at the first missing or empty slot, so entries after a gap are never read.
                if (string.IsNullOrEmpty(documentPath)) break;
                documents.Add(documentPath);
            }
            key.Close();
            return documents;
        }
        public void AddRecentPath(string documentPath, int maxNumberOfDocuments)
        {
            var key = Registry.CurrentUser.OpenSubKey(GetRegistryKeyPath());
            // Ensures the key exists and releases the creation handle, then reopens it writable
            // below.
            if (key == null)
            {
                Registry.CurrentUser.CreateSubKey(GetRegistryKeyPath()).Close();
            }
            key?.Close();

            key = Registry.CurrentUser.OpenSubKey(GetRegistryKeyPath(), true);

            // Removing an existing copy first keeps the path in the list once and moves it to the
            // front.
            RemoveRecentPath(documentPath, maxNumberOfDocuments);

            // Runs from the top down so each value is copied before it is overwritten. With a
            // limit of 3 and slots A, B, C: B goes to 02, A to 01, and C is dropped.
            for (var i = maxNumberOfDocuments - 2; i >= 0; --i)
            {
                var indexKeyName = GetValueName(i);
                var indexPlusOneKeyName = GetValueName(i + 1);

                var value = key.GetValue(indexKeyName);
                if (value != null)
                {
                    key.SetValue(indexPlusOneKeyName, value);
                }
            }

            key.SetValue(GetValueName(0), documentPath);
            key.Close();
        }
        public void RemoveRecentPath(string documentPath, int maxNumberOfDocuments)
        {
            var key = Registry.CurrentUser.OpenSubKey(GetRegistryKeyPath());
            if (key == null)
            {
                return;
            }

            for (var i = 0; i < maxNumberOfDocuments; ++i)
            {
                var storedDocumentPath = (string) key.GetValue(GetValueName(i));
                // Compares with the current culture and ignores case, so paths differing only in
                // letter case count as the same document.
                if (storedDocumentPath != null && storedDocumentPath.Equals(documentPath, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    RemoveIndex(i, maxNumberOfDocuments);
                    // Re-checks the same slot, since RemoveIndex has just moved the next entry
                    // into it.
                    --i;
                }
            }
        }

        /// <summary>
        /// Deletes one slot and moves each later value down one, deleting its old name. With A, B,
        /// C removing slot 0 leaves B in 00 and C in 01; the loop stops at the first empty slot.
        /// </summary>
        private void RemoveIndex(int removedIndex, int maxNumberOfDocuments)
        {
            var key = Registry.CurrentUser.OpenSubKey(GetRegistryKeyPath(), true);
            if (key == null)
            {
                return;
            }

            // Passing false means a missing value is ignored instead of throwing.
            key.DeleteValue(GetValueName(removedIndex), false);

            for (var i = removedIndex; i < maxNumberOfDocuments - 1; ++i)
            {
                var indexKeyName = GetValueName(i);
                var indexPlusOneKeyName = GetValueName(i + 1);
                
                var value = key.GetValue(indexPlusOneKeyName);
                if (value == null)
                {
                    return;
                }

                key.SetValue(indexKeyName, value);
                key.DeleteValue(indexPlusOneKeyName);
            }
        }
    }
}
