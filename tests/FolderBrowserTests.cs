/*
 * Tests the folder browser: ShellExecuteCommand starting a program, a folder model listing its
 * folder again after being re-enabled, parameter splitting in ExtractParameterSegment, and the
 * columns PathModelDetailReader builds from folder item properties. Tests that touch the disk use
 * their own temporary directories and delete them in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Lobster.FolderBrowser;
using Lobster.FolderBrowser.Commands;
using Xunit;

namespace Lobster.Tests
{
    public class FolderBrowserTests
    {
        [Fact]
        public void ShellCommandStartsTheProgramInTheWorkingDirectoryWithTheRestAsArguments()
        {
            // The directory name contains spaces, so it has to be quoted in the command text.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lobster shell " + Guid.NewGuid())).FullName;
            try
            {
                // The first segment is the quoted working directory, the next is the program and
                // the rest are its arguments; touch has to be found on the path.
                new ShellExecuteCommand().Execute("\"" + dir + "\" touch made.txt", null);

                var made = Path.Combine(dir, "made.txt");
                // The program runs as its own process, so the test polls for the file every 50 ms
                // for up to 20 seconds.
                var clock = Stopwatch.StartNew();
                while (!File.Exists(made) && clock.Elapsed < TimeSpan.FromSeconds(20))
                    Thread.Sleep(50);
                Assert.True(File.Exists(made));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FolderModelListsItsFolderAgainWhenEnabledAfterBeingDisabled()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lobster-model-" + Guid.NewGuid())).FullName;
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
                Directory.CreateDirectory(Path.Combine(dir, "sub"));
                // The model the folder creator makes for a folder path.
                var type = typeof(FolderModelConfiguration).Assembly.GetType("Lobster.FolderBrowser.FolderModel");
                var model = (IPathModel)Activator.CreateInstance(type, dir, new FolderModelConfiguration());
                // Every ItemsChanged adds one count and every Wait takes one, so each Wait needs
                // another raise of ItemsChanged to pass.
                var listed = new SemaphoreSlim(0);
                model.ItemsChanged += () => listed.Release();

                model.Enabled = true;
                Assert.True(listed.Wait(TimeSpan.FromSeconds(20)));
                model.Enabled = false;
                model.Enabled = true;
                Assert.True(listed.Wait(TimeSpan.FromSeconds(20)));

                // Sorted by name, so the test does not depend on the listing's order.
                Assert.Equal(new[] { "a.txt", "sub" }, model.Items.Select(i => i.ItemName).OrderBy(n => n));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ExtractParameterSegmentTakesQuotedSegmentsWholeAndBareOnesUpToTheSpace()
        {
            // Tracing: the first call returns My Docs without quotes, the second returns C:\x, and
            // the rest starts at the space after it, so " rest" is left.
            var parameters = "\"My Docs\" C:\\x rest";
            Assert.Equal("My Docs", Utils.ExtractParameterSegment(ref parameters));
            Assert.Equal("C:\\x", Utils.ExtractParameterSegment(ref parameters));
            Assert.Equal(" rest", parameters);
        }

        [Fact]
        public void DetailReaderTurnsTheFolderItemPropertiesIntoColumns()
        {
            var infos = new PathModelDetailReader().Read(new FolderModelConfiguration()).ToDictionary(i => i.PropertyName);

            // [PropertyHidden] and properties of other types are left out.
            Assert.DoesNotContain("Attributes", infos.Keys);
            Assert.DoesNotContain("NameID", infos.Keys);
            Assert.DoesNotContain("Icon", infos.Keys);
            Assert.DoesNotContain("MajorSortIndex", infos.Keys);

            // Pathname is hidden by default and ItemName is shown; a column title can differ from
            // its property name.
            Assert.False(infos["Pathname"].EnabledByDefault);
            Assert.True(infos["ItemName"].EnabledByDefault);
            Assert.Equal("File name", infos["ItemName"].Title);
            Assert.Equal("Mark", infos["Bookmarks"].Title);

            // FileSize and Bookmarks get their own column kinds, while text and date properties
            // such as ItemName and CreationTime stay Default.
            Assert.Equal(PathModelDetailType.MemSize, infos["FileSize"].Type);
            Assert.Equal(PathModelDetailType.Bookmark, infos["Bookmarks"].Type);
            Assert.Equal(PathModelDetailType.Default, infos["ItemName"].Type);
            Assert.Equal(PathModelDetailType.Default, infos["CreationTime"].Type);
        }
    }
}
