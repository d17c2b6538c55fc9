/*
 * Checks how DirectoryHelper.GetFileName lays out a saved file for several save options, and that
 * it falls back to the stored SaveOption. Every test gets a new, not yet created temporary folder
 * and today's date string. The constructor stashes and deletes any stored SaveOption so it cannot
 * sway the results, and Dispose puts it back and removes the folder.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using torriNia;
using Xunit;

// The tests share the registry and the Windows Forms message loop, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torriNia.Tests
{
    public class DirectoryHelperTests : IDisposable
    {
        /// <summary>
        /// The expected paths use 15551234567, so only the digits of this number should reach the
        /// path.
        /// </summary>
        private const string PHONE = "+1 (555) 123-4567";
        /// <summary>
        /// xUnit builds a new instance for each test, so no test sees another's folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Eight digits, year then month then day, in the invariant culture to match the names
        /// GetFileName makes.
        /// </summary>
        private readonly string _date = DateTime.Now.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        /// <summary>
        /// Null when nothing was stored, and then nothing is written back.
        /// </summary>
        private readonly object _savedOption;

        public DirectoryHelperTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\torriNia"))
            {
                _savedOption = key.GetValue("SaveOption");
                key.DeleteValue("SaveOption", false);
            }
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\torriNia"))
            {
                if (_savedOption != null)
                {
                    key.SetValue("SaveOption", _savedOption);
                }
            }
            if (Directory.Exists(_dir))
            {
                // Recursive because the options nest phone and date folders.
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void FolderOptionNestsPhoneThenDateAndCreatesTheFolder()
        {
            // Passing option explicitly bypasses the stored SaveOption.
            string path = DirectoryHelper.GetFileName(_dir, "photo.jpg", PHONE, option: 2);

            Assert.Equal(Path.Combine(_dir, "15551234567", _date, "photo.jpg"), path);
            Assert.True(Directory.Exists(Path.GetDirectoryName(path)));
        }

        [Fact]
        public void NamePrefixOptionKeepsTheFileInDir()
        {
            string path = DirectoryHelper.GetFileName(_dir, "photo.jpg", PHONE, option: 6);

            Assert.Equal(Path.Combine(_dir, "15551234567_" + _date + "_photo.jpg"), path);
            Assert.True(Directory.Exists(_dir));
        }

        [Fact]
        public void MixedOptionPutsThePhoneFolderAndTheDatePrefix()
        {
            string path = DirectoryHelper.GetFileName(_dir, "photo.jpg", PHONE, option: 10);

            Assert.Equal(Path.Combine(_dir, "15551234567", _date + "_photo.jpg"), path);
            Assert.True(Directory.Exists(Path.Combine(_dir, "15551234567")));
        }

        [Fact]
        public void StoredSaveOptionIsUsedAndOneWhenNoneIsStored()
        {
            // The constructor removed SaveOption, so this path shows the default, option 1: the
            // file sits straight in the folder.
            Assert.Equal(Path.Combine(_dir, "photo.jpg"), DirectoryHelper.GetFileName(_dir, "photo.jpg", PHONE));

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\torriNia"))
            {
                // Stored as a DWord; with 5 the file goes into a phone-number folder.
                key.SetValue("SaveOption", 5, RegistryValueKind.DWord);
            }
            Assert.Equal(Path.Combine(_dir, "15551234567", "photo.jpg"), DirectoryHelper.GetFileName(_dir, "photo.jpg", PHONE));
        }

        [Fact]
        public void OptionOutsideOneToElevenReturnsDirUnchangedAndCreatesNothing()
        {
            // With 12 the folder itself comes back, not a file path, and nothing is created.
            Assert.Equal(_dir, DirectoryHelper.GetFileName(_dir, "photo.jpg", PHONE, option: 12));
            Assert.False(Directory.Exists(_dir));
        }
    }
}
