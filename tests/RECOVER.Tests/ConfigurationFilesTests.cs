/*
 * Tests the configuration-file handling in Xmlimpexp and DataFiles against real files in a
 * temporary folder that each test instance creates and Dispose deletes with its contents. The
 * files come from a small XML helper whose Infos element holds a FileVersion or nothing. This lets
 * the tests cover a versioned file, an unversioned one, text that is not XML and an empty file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RECOVER.Models;
using Xunit;

namespace RECOVER.Tests
{
    public class ConfigurationFilesTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder per test instance keeps tests apart; the trailing separator is
        /// needed because Write joins folder and name by plain concatenation.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + Path.DirectorySeparatorChar;

        public ConfigurationFilesTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private void Write(string name, string content)
        {
            File.WriteAllText(_folder + name, content);
        }

        private static string Configuration(string version)
        {
            var infos = version == null ? "" : "<FileVersion>" + version + "</FileVersion>";
            return "<RECOVERconfiguration><Infos>" + infos + "</Infos></RECOVERconfiguration>";
        }

        [Fact]
        public void FileVersionIsReadFromInfosOrIsV1OrNullForNoXml()
        {
            Write("new.zalbedor", Configuration("v4"));
            Write("old.zalbedor", Configuration(null));
            Write("broken.zalbedor", "not xml");

            Assert.Equal("v4", Xmlimpexp.ReadFileVersionFromXmlFile(_folder, "new.zalbedor"));
            Assert.Equal("v1", Xmlimpexp.ReadFileVersionFromXmlFile(_folder, "old.zalbedor"));
            Assert.Null(Xmlimpexp.ReadFileVersionFromXmlFile(_folder, "broken.zalbedor"));

            Write("empty.zalbedor", "");
            // Run on a task with a ten-second wait, so that if reading an empty file hangs, the
            // test fails instead of blocking forever.
            var empty = Task.Run(() => Xmlimpexp.ReadFileVersionFromXmlFile(_folder, "empty.zalbedor"));
            Assert.True(empty.Wait(10000));
            Assert.Null(empty.Result);
        }

        [Fact]
        public void ListingEnablesCurrentVersionsAndSkipsBrokenFiles()
        {
            Write("Ward A.zalbedor", Configuration("v4"));
            Write("Ward B.zalbedor", Configuration("v3"));
            Write("broken.zalbedor", "not xml");
            Write("notes.txt", "other");

            var files = new DataFiles { ConfigurationFilesSourcePath = _folder };
            files.InitializeFiles();
            // Stops the watcher raising events for the rest of the test, including while Dispose
            // deletes the folder.
            files.Filewatcher.EnableRaisingEvents = false;

            var listed = files.FilesListLocal.OrderBy(f => f.FileName).ToList();
            // Only the two readable .zalbedor files are listed, without their extension: notes.txt
            // and the file that is not XML are absent.
            Assert.Equal(new[] { "Ward A", "Ward B" }, listed.Select(f => f.OnlyNameWithoutExtension));
            Assert.True(listed[0].FileIsEnabled);
            Assert.False(listed[1].FileIsEnabled);
        }

        [Fact]
        public void CopiesGetCopySuffixesAndDeleteRemovesTheFile()
        {
            Write("Ward.zalbedor", Configuration("v4"));
            var files = new DataFiles();

            Assert.True(files.CopyConfiguration("Ward", _folder));
            // Copying the same name twice gives two different files: the second copy gets " - Copy
            // - Copy" because " - Copy" is already taken.
            Assert.True(files.CopyConfiguration("Ward", _folder));
            Assert.True(File.Exists(_folder + "Ward - Copy.zalbedor"));
            Assert.True(File.Exists(_folder + "Ward - Copy - Copy.zalbedor"));

            Assert.True(files.DeleteFile("Ward - Copy.zalbedor", _folder));
            Assert.False(File.Exists(_folder + "Ward - Copy.zalbedor"));
        }
    }
}
