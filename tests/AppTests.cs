/*
 * Exercises app rules directly on model and view-model types, each fact building its own input.
 * Tests that touch Config run through WithOwnConfig, which points the data folder at a fresh
 * temporary folder and reloads the shared Config.Instance before and after the test. Other tests
 * create temporary files or folders and remove them at the end.
 */
using System;
using System.IO;
using System.Linq;
using Sytemex.Converter.UI.Model;
using Sytemex.Converter.UI.Utils;
using Sytemex.Converter.UI.ViewModel;
using Xunit;

namespace Sytemex.Converter.Tests
{
    /// <summary>
    /// The rules of the app that run without WPF: what a drop adds, the saved config and the
    /// chosen language, the log, a device model's settings and the unsupported-file alert.
    /// </summary>
    public class AppTests
    {
        [Fact]
        public void ADropKeepsSupportedFilesAndSearchesFolders()
        {
            string root = Directory.CreateTempSubdirectory("drop").FullName;
            // Creates any missing parent folders first, so names with subfolders such as
            // shelf/deep work, and writes one character so that each file exists with content.
            string Make(string name)
            {
                string path = Path.Combine(root, name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "x");
                return path;
            }

            string book = Make("book.fb2");
            string notes = Make("notes.doc");
            // The folder search matches the upper-case extensions; on Windows it ignores case.
            string nested = Make("shelf/deep/novel.EPUB");
            Make("shelf/deep/picture.JPG");
            // Never created, so the drop includes a path that does not exist.
            string missing = Path.Combine(root, "missing.pdf");

            // The folder is dropped first, yet the expected order puts the directly dropped book
            // before the nested novel; the .doc, the .JPG and the missing path are all left out.
            string[] files = Helpers.BuildFileListFromDrop(new[] { Path.Combine(root, "shelf"), notes, book, missing });

            Assert.Equal(new[] { book, nested }, files);
            Assert.Empty(Helpers.BuildFileListFromDrop(new[] { notes, missing }));
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Runs the test with the config file in a folder of its own.
        /// </summary>
        private static void WithOwnConfig(Action test)
        {
            string home = Directory.CreateTempSubdirectory("config").FullName;
            // .NET on Linux takes the local application data folder from XDG_DATA_HOME, so the
            // config file is expected to land in this fresh folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            try
            {
                Config.Reload();
                test();
            }
            finally
            {
                // Removing the file and reloading puts Config.Instance back to its defaults before
                // the variable is cleared.
                File.Delete(Config.getCfgFileName());
                Config.Reload();
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            }
        }

        [Fact]
        public void TheConfigIsSavedAndReadBack()
        {
            WithOwnConfig(() =>
            {
                // A fresh folder has no config, so Reload is expected to give the defaults and to
                // write a new file.
                Assert.Null(Config.Instance.activeLanguage);
                Assert.True(File.Exists(Config.getCfgFileName()));

                Config.Instance.activeLanguage = "ru";
                Config.Instance.lastCheck = new DateTime(2026, 12, 1);
                Config.Instance.Save();
                Config.Reload();
                Assert.Equal("ru", Config.Instance.activeLanguage);
                Assert.Equal(new DateTime(2026, 12, 1), Config.Instance.lastCheck);

                // A file that can't be read gives the defaults, written back over it.
                File.WriteAllText(Config.getCfgFileName(), "<not config");
                Config.Reload();
                Assert.Null(Config.Instance.activeLanguage);
                // This second Reload reads the file that the first one wrote back, and that file
                // must parse and hold CheckUpdates as true.
                Config.Reload();
                Assert.True(Config.Instance.CheckUpdates);
            });
        }

        [Fact]
        public void TheOptionsSaveTheChosenLanguage()
        {
            WithOwnConfig(() =>
            {
                new OptionsFormVM { SelectedLanguage = Languages.GetLanguage("ru") }.Save();
                Assert.True(Config.Instance.HasChanged);
                Config.Reload();
                Assert.Equal("ru", Config.Instance.activeLanguage);

                // Saved before the form read the language: the stored one is kept as it is.
                new OptionsFormVM().Save();
                Assert.False(Config.Instance.HasChanged);
                Assert.Equal("ru", Config.Instance.activeLanguage);
            });
        }

        [Fact]
        public void TheLogKeepsEarlierRuns()
        {
            string path = Path.GetTempFileName();
            foreach (string message in new[] { "first run", "second run" })
            {
                // Each run opens a new writer with the second argument true, and the log must
                // still hold the first run's line after the second writer has written.
                using (var writer = new LogWriterToTextFile(path, true))
                    writer.WriteLog(new LoggedRecord(TypeLogRecord.Info, DateTime.Now, "Test", message));
            }

            string log = File.ReadAllText(path);
            File.Delete(path);
            Assert.Contains("first run", log);
            Assert.Contains("second run", log);
        }

        [Fact]
        public void ADeviceModelReadsItsSettings()
        {
            var info = new DeviceItemInfo
            {
                DeviceItemName = "Reader",
                Settings = new[] { new DeviceSetting("SupportedFormats", "epub,Pdf"), new DeviceSetting("FileExtention", ".epub") }
            };
            var item = new DeviceItem(info, null);

            // The comma list is split and upper-cased, while the extension is kept as written.
            Assert.Equal(new[] { "EPUB", "PDF" }, item.SupportedFormats);
            Assert.Equal(".epub", item.FileExt);
            Assert.Equal("N/A", item.Format);
            Assert.Equal("N/A", item.FileSize);

            // With no settings at all, the model falls back to an empty format list and to
            // FileExtDefault.
            var bare = new DeviceItem(new DeviceItemInfo { DeviceItemName = "Bare" }, null);
            Assert.Empty(bare.SupportedFormats);
            Assert.Equal(DeviceItem.FileExtDefault, bare.FileExt);
        }

        [Fact]
        public void TheUpdateCheckRunsOnceADay()
        {
            // The last check is given as today, so CheckUpdates(false) is expected to report
            // Unknown and to leave LastException unset.
            var webManager = new WebManager("en", new Version(1, 0), DateTime.Today);
            Assert.Equal(UpdateCheckStatus.Unknown, webManager.CheckUpdates(false));
            Assert.Null(webManager.LastException);
        }

        [Fact]
        public void TheAlertNamesTheFilesOneAtATime()
        {
            var alert = new VMFileNotSupportedAlert();
            alert.SetFiles(new[] { @"C:\books\a.doc", "b.xls" });
            // Only the file name is shown, without its folder, and OK moves on to the next file.
            Assert.Equal("a.doc", alert.ProcessingFileName);

            alert.OKCommand.Execute(null);
            Assert.Equal("b.xls", alert.ProcessingFileName);
        }
    }
}
