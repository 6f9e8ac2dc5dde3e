/*
 * Tests the engine's scan, settings file, item merging and startup folder reading, using temporary
 * folders from TestLibrary and the shared Config instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mveEngine;
using Xunit;

namespace MetaVideoEditorEvolved.Tests
{
    public class EngineTests
    {
        [Fact]
        public void ScanFindsMoviesAndSeriesWithTheSameIdsOnEveryScan()
        {
            var root = TestLibrary.NewFolder();
            TestLibrary.AddFile(root, "Alien/alien.mkv");
            TestLibrary.AddFile(root, "Lost/Season 1/pilot.avi");
            // A folder holding only a non-film file is not listed, and a Season folder makes Lost
            // a series.
            TestLibrary.AddFile(root, "Notes/readme.txt");

            TestLibrary.Scan(root);
            var items = Kernel.Instance.ItemCollection.ItemsList;

            Assert.Equal(new[] { "Alien", "Lost" }, items.Select(i => i.Title).OrderBy(t => t));
            Assert.Equal(MediaType.Movie, items.Single(i => i.Title == "Alien").Type);
            Assert.Equal(MediaType.Series, items.Single(i => i.Title == "Lost").Type);
            var ids = items.ToDictionary(i => i.Title, i => i.Id);

            // A second scan must hand out the same Id for each title.
            TestLibrary.Scan(root);

            foreach (var pair in ids)
                Assert.Equal(pair.Key, Kernel.Instance.ItemCollection.FindById(pair.Value).Title);
        }

        [Fact]
        public void ConfigValueSurvivesAReloadFromItsFile()
        {
            // Each assignment writes Config.xml, so Load, which reads the file into a new object,
            // sees both values.
            Config.Instance.MaxBdSaved = 7;
            Config.Instance.RootFolders = new List<string> { "one", "two" };

            var reloaded = Config.Load();

            Assert.Equal(7, reloaded.MaxBdSaved);
            Assert.Equal(new[] { "one", "two" }, reloaded.RootFolders);
        }

        [Fact]
        public void UpdateItemOverwritesOrWithAddMissingDataOnlyFillsEmptyFields()
        {
            var old = new Item { Id = "id", Path = "path", Title = "Old", Overview = "", Genres = { "Drama" } };
            var fetched = new Item { Id = "other", Title = "New", Overview = "Plot", Genres = { "Action" }, ImagesPaths = { new Poster { Image = "a.jpg", Checked = true } } };

            // Without AddMissingData, fetched values overwrite the old ones, but Id and Path stay
            // the old item's. With it, only the empty Overview is filled, and Title and Genres
            // stay as they were.
            Config.Instance.AddMissingData = false;
            var overwritten = mveEngine.Helper.UpdateItem(old, fetched);
            Config.Instance.AddMissingData = true;
            var filled = mveEngine.Helper.UpdateItem(old, fetched);

            Assert.Equal(new[] { "id", "path", "New", "Plot", "Action" }, new[] { overwritten.Id, overwritten.Path, overwritten.Title, overwritten.Overview, overwritten.Genres.Single() });
            Assert.Equal(new[] { "id", "Old", "Plot", "Drama" }, new[] { filled.Id, filled.Title, filled.Overview, filled.Genres.Single() });
            Assert.Equal("a.jpg", filled.PrimaryImage.Image);
            // UpdateItem returns a new item and leaves the old one as it was.
            Assert.Equal("Old", old.Title);
        }

        [Fact]
        public void GetMBfoldersReadsTheFoldersOfTheStartupFolderFiles()
        {
            FileUtil.MBStartupFolder = TestLibrary.NewFolder();
            // Each "folder:" line of a .vf file in the startup folder is returned in file order;
            // the name line is skipped.
            File.WriteAllLines(Path.Combine(FileUtil.MBStartupFolder, "Movies.vf"), new[] { "name: Movies", "folder: /media/movies", "folder: /media/more" });

            Assert.Equal(new[] { "/media/movies", "/media/more" }, FileUtil.GetMBfolders());
        }
    }
}
