/*
 * Tests the recent-documents view model against the current user's registry key under keyPath. The
 * constructor records the shortest prefix of that path that does not exist yet. If the whole key
 * already exists, it instead saves and deletes every value in it, so each test starts from an
 * empty list. Dispose reverses whichever case applied. xUnit builds a new instance for each test
 * and disposes it afterwards, so this setup and teardown wrap every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using MruDocumentManager.Helpers;
using MruDocumentManager.ViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against the real registry store. Each test starts from an empty list and puts the
    /// store's key back as it found it.
    /// </summary>
    public class RecentDocumentViewModelTests : IDisposable
    {
        private readonly string keyPath = @"Software\" + ApplicationAttributes.CompanyName + @"\" + ApplicationAttributes.ProductName + @"\MruDocumentManager";
        private readonly string firstMissingKey;
        private readonly Dictionary<string, object> savedValues = new Dictionary<string, object>();
        /// <summary>
        /// Field initializers run before the constructor body, so this view model is created before
        /// any saved values are cleared from the key.
        /// </summary>
        private readonly RecentDocumentViewModel viewModel = new RecentDocumentViewModel();

        public RecentDocumentViewModelTests()
        {
            var parts = keyPath.Split('\\');
            // For a path of four segments, this tries the prefixes of one, two, three and four
            // segments in turn and keeps the first that cannot be opened. Null means the whole
            // path already exists.
            firstMissingKey = Enumerable.Range(1, parts.Length)
                .Select(n => string.Join(@"\", parts.Take(n)))
                .FirstOrDefault(path => !KeyExists(path));
            // Only an existing key can hold values that need saving; a missing one has nothing to
            // clear.
            if (firstMissingKey == null)
            {
                using (var key = Registry.CurrentUser.OpenSubKey(keyPath, true))
                {
                    foreach (var name in key.GetValueNames())
                    {
                        savedValues[name] = key.GetValue(name);
                        key.DeleteValue(name);
                    }
                }
            }
        }

        public void Dispose()
        {
            if (firstMissingKey != null)
            {
                // Deleting the shortest missing prefix removes everything the test created beneath
                // it. Passing false means no exception is thrown if the test never created the
                // key.
                Registry.CurrentUser.DeleteSubKeyTree(firstMissingKey, false);
                return;
            }

            using (var key = Registry.CurrentUser.OpenSubKey(keyPath, true))
            {
                // Values written during the test are removed first, so only the saved ones remain
                // afterwards.
                foreach (var name in key.GetValueNames())
                {
                    key.DeleteValue(name);
                }

                foreach (var value in savedValues)
                {
                    key.SetValue(value.Key, value.Value);
                }
            }
        }

        private static bool KeyExists(string path)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(path))
            {
                return key != null;
            }
        }

        private static string Document(string name)
        {
            // Builds a path under the temp directory. No file is created here.
            return Path.Combine(Path.GetTempPath(), "drawings", name + ".isf");
        }

        private string[] Listed()
        {
            return viewModel.RecentDocuments.Select(d => d.DocumentPath).ToArray();
        }

        [Fact]
        public void InsertFilePutsTheNewestFirst()
        {
            viewModel.InsertFile(Document("a"));
            viewModel.InsertFile(Document("b"));

            Assert.Equal(new[] { Document("b"), Document("a") }, Listed());
        }

        [Fact]
        public void InsertingAListedPathInOtherCaseMovesItToTheTop()
        {
            viewModel.InsertFile(Document("a"));
            viewModel.InsertFile(Document("b"));
            // The expected list shows that a path differing only in case replaces the earlier
            // entry, and the newest casing is the one kept.
            viewModel.InsertFile(Document("A"));

            Assert.Equal(new[] { Document("A"), Document("b") }, Listed());
        }

        [Fact]
        public void PastTheMaximumTheOldestDropsOut()
        {
            // Inserts one more document than the maximum. The assertions below assume the maximum
            // is 9: d1 through d10 go in, d10 ends up first, d2 last, and d1 drops out.
            for (var i = 1; i <= viewModel.MaxNumberOfDocuments + 1; i++)
            {
                viewModel.InsertFile(Document("d" + i));
            }

            var listed = Listed();
            Assert.Equal(9, listed.Length);
            Assert.Equal(Document("d10"), listed[0]);
            Assert.Equal(Document("d2"), listed[8]);
        }

        [Fact]
        public void RemoveFileClosesTheGap()
        {
            viewModel.InsertFile(Document("a"));
            viewModel.InsertFile(Document("b"));
            viewModel.InsertFile(Document("c"));

            viewModel.RemoveFile(Document("b"));

            Assert.Equal(new[] { Document("c"), Document("a") }, Listed());
        }

        [Fact]
        public void RecentDocumentsCarryTheCommandAndShortenedMenuText()
        {
            var command = new ValviTec.Core.Command.RelayCommand(o => { }, o => true);
            var longName = Path.Combine(Path.GetTempPath(), "pictures", "drawings", "of", "this", "year", "sketch.isf");
            // A short path at the drive root, with short folder names, for comparison with the
            // long path.
            var shortFolders = Path.Combine(Path.GetPathRoot(Path.GetTempPath()), "this", "a", "year", "of", "old", "sketch.isf");
            viewModel.ICommand = command;
            viewModel.EnableMenuTextFormatting = true;
            // Every display text checked below must fit within 24 characters.
            viewModel.MaxPathLength = 24;
            viewModel.InsertFile(shortFolders);
            viewModel.InsertFile(longName);
            viewModel.InsertFile(Document("b"));

            var documents = viewModel.RecentDocuments;

            Assert.All(documents, d => Assert.Same(command, d.ICommand));
            // Display texts are numbered from 1 in newest-first order, with a leading underscore.
            Assert.StartsWith("_1 ", documents[0].DisplayPath);
            Assert.StartsWith("_2 ", documents[1].DisplayPath);
            // The long path is shortened with an ellipsis, and its display text ends with the file
            // name minus its extension.
            Assert.Contains("...", documents[1].DisplayPath);
            Assert.EndsWith("sketch", documents[1].DisplayPath);
            Assert.True(documents[1].DisplayPath.Length <= viewModel.MaxPathLength);
            Assert.True(documents[2].DisplayPath.Length <= viewModel.MaxPathLength);
        }
    }
}
