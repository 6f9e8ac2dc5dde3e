using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetaVideoEditorEvolved.Engine;
using MetaVideoEditorEvolved.Engine.Entity;
using mveEngine;
using Xunit;

namespace MetaVideoEditorEvolved.Tests
{
    public class AddInTests
    {
        /// <summary>
        /// A second reader, as one found in the AddIns folder would be.
        /// </summary>
        public class SecondReader : IMetadataReader
        {
            public string Name { get { return "Second reader"; } }
            /// <summary>
            /// Holds "saved" so the test can tell whether loading the configuration replaced the
            /// in-memory options.
            /// </summary>
            public object Options { get; set; } = new List<string> { "saved" };
            public Item Read(Item item) { return new Item(); }
        }

        [Fact]
        public void LoadingTheSettingsFilePutsBackWhatWasSaved()
        {
            var manager = AddInReaderManager.Current;
            var local = manager.AddIns.Single(a => a.AddIn is LocalXmlAddIn);
            var second = new AddInInformation { Name = "Second reader", AddIn = new SecondReader(), Index = 1, RetrieveProperty = mveEngine.Helper.AllProperties.ToList() };
            manager.AddIns.Add(second);
            try
            {
                // The state to save: second first, local second and without Overview.
                second.Index = 0;
                local.Index = 1;
                local.RetrieveProperty.Remove(AddInProperty.Overview);
                manager.SaveAllConfiguration();
                // Every saved value is then changed in memory, so the asserts can only pass if the
                // load brings the saved values back.
                local.Index = 0;
                second.Index = 1;
                local.RetrieveProperty = new List<AddInProperty>();
                ((List<string>)second.AddIn.Options)[0] = "changed";

                manager.LoadAllConfigurationFileAddIn();

                Assert.Equal(new[] { second, local }, manager.AddIns.OrderBy(a => a.Index));
                Assert.Equal(new[] { 0, 1 }, manager.AddIns.Select(a => a.Index).OrderBy(i => i));
                Assert.Equal(mveEngine.Helper.AllProperties.Where(p => p != AddInProperty.Overview), local.RetrieveProperty);
                Assert.Equal("saved", ((List<string>)second.AddIn.Options).Single());
            }
            finally
            {
                // The shared manager is restored and saved again, leaving the local reader alone,
                // first, with every property.
                manager.AddIns.Remove(second);
                local.Index = 0;
                local.RetrieveProperty = mveEngine.Helper.AllProperties.ToList();
                manager.SaveAllConfiguration();
            }
        }

        [Fact]
        public void SaverThenReaderGiveBackTheTickedPropertiesAndThePoster()
        {
            var root = TestLibrary.NewFolder();
            var image = TestLibrary.AddFile(root, "poster.png");
            TestLibrary.AddFile(root, "Alien/alien.mkv");
            TestLibrary.Scan(root);
            var item = Kernel.Instance.ItemCollection.ItemsList.Single();
            item.Title = "Alien (1979)";
            item.Year = "1979";
            item.Overview = "In space";
            item.ImagesPaths.Add(new Poster { Image = image, Checked = true });
            var saver = AddInSaverManager.Current.AddIns.Single();
            // Overview is not ticked, so it is not saved and reads back as null.
            saver.RetrieveProperty = new List<AddInProperty> { AddInProperty.Title, AddInProperty.Year, AddInProperty.Posters };
            try
            {
                AddInSaverManager.Current.Save(item);
            }
            finally
            {
                // Restored in finally so a failing save does not leave the shared saver limited to
                // three properties.
                saver.RetrieveProperty = mveEngine.Helper.AllProperties.ToList();
            }

            // A new scan gives fresh items, so whatever Read fills in can only come from the saved
            // files.
            TestLibrary.Scan(root);
            var read = Kernel.Instance.ItemCollection.ItemsList.Single();
            AddInReaderManager.Current.Read(read);

            Assert.Equal(new[] { "Alien (1979)", "1979", null }, new[] { read.Title, read.Year, read.Overview });
            var poster = read.ImagesPaths.Single();
            Assert.True(poster.Checked);
            // Compared by file content rather than by path.
            Assert.Equal(File.ReadAllText(image), File.ReadAllText(poster.Image));
        }

        [Fact]
        public void StandInFindsTitlesContainingTheQueryAndMultiFetchMergesThem()
        {
            TestLibrary.UseCatalogue(
                new Item { Id = "1", Title = "Star Wars", Year = "1977", Genres = { "SF" } },
                new Item { Id = "2", Title = "The STAR WARS Holiday Special", Year = "1978", Overview = "Life Day", Genres = { "Musical" } },
                new Item { Id = "3", Title = "Alien" });

            var found = ProvidersUtil.FindPossible(new Item { Title = "star wars" });
            var merged = ProvidersUtil.MultiFetch(found);

            // Matching ignores case and looks for the query inside the title. Both Star Wars
            // entries match and Alien does not.
            Assert.Equal(new[] { "1", "2" }, found.Select(i => i.Id));
            // Each field comes from the first match that has a value. Overview is empty in item 1,
            // so "Life Day" comes from item 2, while Genres keeps only "SF".
            Assert.Equal(new[] { "Star Wars", "1977", "Life Day", "SF" }, new[] { merged.Title, merged.Year, merged.Overview, merged.Genres.Single() });
            Assert.Empty(ProvidersUtil.FindPossible(new Item { Title = "Unknown" }));
        }

        [Fact]
        public void GenreMappedForMoviesAppliesToAMovieOnly()
        {
            // Replaces the mapping table directly. "sci-fi" on the movie still matches "Sci-Fi",
            // while the series keeps its genre because the rule is for movies only.
            GenresMappingManager.mappingTable = new GenresMapping { GenreMapping = new[] { new GenresMappingGenreMapping { Original = "Sci-Fi", Mapped = "Science Fiction", VideoType = "Movie" } } };
            var movie = new Item { Type = MediaType.Movie, Genres = { "sci-fi", "Drama" } };
            var series = new Item { Type = MediaType.Series, Genres = { "Sci-Fi" } };

            GenresMappingManager.ApplyMapping(movie);
            GenresMappingManager.ApplyMapping(series);

            Assert.Equal(new[] { "Science Fiction", "Drama" }, movie.Genres);
            Assert.Equal(new[] { "Sci-Fi" }, series.Genres);
        }
    }
}
