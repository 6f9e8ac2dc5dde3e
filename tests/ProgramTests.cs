/*
 * Runs the program layer end to end on temporary libraries. The first start reads local metadata
 * and writes the cache, and the next start reads the cache. A rebuild clears cached items and
 * finds new folders, and the create-media-folder view model moves videos into folders. The
 * multiple automatic search finds, merges and saves, and the tracer filters by level. These steps
 * go through shared singletons, so RealKernel is set again after each kernel rebuild.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MetaVideoEditorEvolved.Engine;
using MetaVideoEditorEvolved.Entity;
using MetaVideoEditorEvolved.Helper;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.UI.Entity;
using MetaVideoEditorEvolved.ViewModel;
using mveEngine;
using Xunit;

namespace MetaVideoEditorEvolved.Tests
{
    public class ProgramTests
    {
        readonly KernelHelper kernelHelper = new KernelHelper();

        /// <summary>
        /// Runs what is posted one at a time, in order, as the UI thread does with a background
        /// worker's reports.
        /// </summary>
        sealed class SerialContext : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

            public SerialContext()
            {
                // A single background thread drains the queue in order, forever, since nothing
                // completes it. Being a background thread, it does not keep the test process
                // alive.
                new Thread(() => { foreach (var action in queue.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Only Post is overridden: posted work runs later on the queue thread, while Send
            /// keeps the base behaviour.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                queue.Add(() => callback(state));
            }
        }

        static string CacheFile(VideoMediaElement video)
        {
            // The cache file for a video is named by its Id in the application cache folder.
            return Path.Combine(ApplicationPaths.AppCachePath, video.Id.ToString());
        }

        [Fact]
        public void StartReadsTheLocalDataThenTheNextStartReadsTheCache()
        {
            var root = TestLibrary.NewFolder();
            TestLibrary.AddFile(root, "Alien/alien.mkv");
            var metadata = Path.Combine(root, "Alien", "metadata.xml");
            FileUtil.SaveXml(metadata, new Item { Title = "Alien (Director's Cut)", Year = "1979" });
            // Assigning a new list writes Config.xml; a plain Add on the existing list would not.
            Config.Instance.RootFolders = new List<string> { root };

            kernelHelper.InitKernel();
            KernelSessionManager.SessionInstance.RealKernel = Kernel.Instance;
            var video = (VideoMediaElement)KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems.Single();
            Assert.False(new FileManager().Exists(CacheFile(video)));
            var local = Kernel.Instance.ItemCollection.FindById(video.Id.ToString());
            // Reads metadata.xml into the item and writes the cache file, which did not exist just
            // before.
            kernelHelper.LoadLocalDataAndSaveToCache(local);
            local.CopyToMediaUiEntity(video);
            Assert.Equal("Alien (Director's Cut)", video.Title);

            // With metadata.xml deleted, the title on the second start can only come from the
            // cache.
            File.Delete(metadata);
            kernelHelper.InitKernel();
            KernelSessionManager.SessionInstance.RealKernel = Kernel.Instance;
            video = (VideoMediaElement)KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems.Single();
            Assert.True(new FileManager().Exists(CacheFile(video)));
            var cache = kernelHelper.LoadItemFromCache(video.Id.ToString());
            kernelHelper.CopyDataFromCache(Kernel.Instance.ItemCollection.FindById(video.Id.ToString()), cache);
            cache.CopyToMediaUiEntity(video);

            Assert.Equal("Alien (Director's Cut)", video.Title);
            Assert.Equal("1979", Kernel.Instance.ItemCollection.FindById(video.Id.ToString()).Year);
            // Data loaded from the cache does not mark the video as changed.
            Assert.False(video.HasChanged);
        }

        [Fact]
        public void RebuildClearsTheCachedItemsAndFindsANewFolder()
        {
            var root = TestLibrary.NewFolder();
            TestLibrary.AddFile(root, "Alien/alien.mkv");
            var alien = TestLibrary.Start(root).Single();
            kernelHelper.LoadLocalDataAndSaveToCache(Kernel.Instance.ItemCollection.ItemsList.Single());
            // Marks the cache with the supported version, which the asserts expect the rebuild to
            // keep.
            Kernel.SetSupportedVersionInCache();
            TestLibrary.AddFile(root, "Heat/heat.mp4");

            // Clearing comes before the reload, so the Alien cache file is gone and the new Heat
            // folder is listed next to Alien.
            kernelHelper.ClearCache();
            kernelHelper.ReloadItemCollection();
            KernelSessionManager.SessionInstance.RealKernel = Kernel.Instance;

            Assert.False(File.Exists(CacheFile(alien)));
            Assert.Equal(Kernel.SupportedCacheVersion, KernelSessionManager.SessionInstance.KernelUiEntity.Cache.DetectedVersion);
            Assert.Equal(new[] { "Alien", "Heat" }, KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems.Cast<VideoMediaElement>().Select(v => v.Title).OrderBy(t => t));
        }

        [Fact]
        public void CreateMediaFolderMovesEachVideoWithItsSubtitleIntoItsOwnFolder()
        {
            var root = TestLibrary.NewFolder();
            TestLibrary.AddFile(root, "Alien.mkv");
            TestLibrary.AddFile(root, "Alien.en.srt");
            TestLibrary.AddFile(root, "Alien.Resurrection.mkv");
            TestLibrary.AddFile(root, "Heat.avi");
            var vm = new CreateMediaFolderVM { Path = root };
            // In the order Windows lists them, the shorter name first.
            vm.Items = new System.Collections.ObjectModel.ObservableCollection<CreateMediaFolderItem>(vm.Items.OrderBy(i => i.FilePath, StringComparer.OrdinalIgnoreCase));

            vm.ExecuteCommand.Execute(null);
            // The command works in the background. The test treats CloseCommand becoming available
            // as the end and waits at most ten seconds.
            SpinWait.SpinUntil(() => vm.CloseCommand.CanExecute(null), 10000);

            // The subtitle is not an item, so there are three videos. Alien.en.srt must end up in
            // the Alien folder, not in Alien.Resurrection.
            Assert.Equal(3, vm.Items.Count);
            Assert.Empty(Directory.GetFiles(root));
            Assert.Equal(new[] { "Alien.en.srt", "Alien.mkv" }, Directory.GetFiles(Path.Combine(root, "Alien")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.True(File.Exists(Path.Combine(root, "Heat", "Heat.avi")));
            Assert.True(File.Exists(Path.Combine(root, "Alien.Resurrection", "Alien.Resurrection.mkv")));
        }

        [Fact]
        public void MultiAutoSearchFindsTheKnownTitleThenSavesItWithTheGenreMapping()
        {
            var root = TestLibrary.NewFolder();
            TestLibrary.AddFile(root, "Alien/alien.mkv");
            TestLibrary.AddFile(root, "Zzyzx/zzyzx.mkv");
            TestLibrary.AddFile(root, "Gone/gone.mkv");
            var videos = TestLibrary.Start(root);
            TestLibrary.UseCatalogue(new Item { Id = "7", Title = "Alien", Year = "1979", Genres = { "Sci-Fi" } });
            // Set before the view model is created and cleared after the save, so later tests run
            // without it.
            SynchronizationContext.SetSynchronizationContext(new SerialContext());

            var search = new MultiAutoSearchVM(videos.Cast<MediaItemBaseEntity>().ToList(), false);
            // ProgressValue counts done over total. The wait ends at "3/3" or after ten seconds,
            // and in the latter case the next assert fails.
            SpinWait.SpinUntil(() => search.ProgressValue == "3/3", 10000);

            Assert.Equal("3/3", search.ProgressValue);
            Assert.Equal(ActionStatus.Success, search.Items.Single(i => i.Item.Title == "Alien").Status);
            // Zzyzx is not in the catalogue, so its search ends in Error. Alien's found data is
            // merged and marks it changed.
            Assert.Equal(ActionStatus.Error, search.Items.Single(i => i.Item.Title == "Zzyzx").Status);
            var alien = videos.Single(v => v.Title == "Alien");
            Assert.True(alien.HasChanged);

            Config.Instance.UseGenreMapping = true;
            GenresMappingManager.mappingTable = new GenresMapping { GenreMapping = new[] { new GenresMappingGenreMapping { Original = "Sci-Fi", Mapped = "Science Fiction", VideoType = "All" } } };
            var gone = videos.Single(v => v.Title == "Gone");
            // The Gone folder is removed so saving it fails. The statuses below follow the list
            // order, Gone then Alien.
            Directory.Delete(Path.Combine(root, "Gone"), true);
            var save = new MultiAutoSearchVM(new List<MediaItemBaseEntity> { gone, alien }, true);
            SpinWait.SpinUntil(() => save.ProgressValue == "2/2", 10000);
            // Reset at once so the shared Config does not carry genre mapping into other tests.
            Config.Instance.UseGenreMapping = false;
            SynchronizationContext.SetSynchronizationContext(null);

            var saved = FileUtil.LoadXml<Item>(Path.Combine(root, "Alien", "metadata.xml"));
            Assert.Equal("1979", saved.Year);
            // The "All" rule applies to a movie, so the saved file holds the mapped genre.
            Assert.Equal(new[] { "Science Fiction" }, saved.Genres);
            Assert.Equal(new[] { ActionStatus.Error, ActionStatus.Success }, save.Items.Select(i => i.Status).ToArray());
            // Saving clears HasChanged. Zzyzx was not in the save list and gets no metadata.xml.
            Assert.False(alien.HasChanged);
            Assert.False(File.Exists(Path.Combine(root, "Zzyzx", "metadata.xml")));
        }

        [Fact]
        public void TracerAtLevelErrorWritesErrorsAndSkipsInformation()
        {
            Config.Instance.EnableTraceLogging = true;
            Tracer.TracerInstance.Level = TracerLevel.Error;
            // A unique file name keeps this log apart from any other.
            Tracer.TracerInstance.FileName = "Test-" + Guid.NewGuid();
            var log = Path.Combine(ApplicationPaths.AppDataPath, Tracer.TracerInstance.FileName + ".log");
            try
            {
                Tracer.TracerInstance.TraceInformation("an information");
                Tracer.TracerInstance.TraceError("an error", new InvalidOperationException("boom"));

                var text = File.ReadAllText(log);
                Assert.Contains("an error", text);
                Assert.Contains("boom", text);
                Assert.DoesNotContain("an information", text);
            }
            finally
            {
                // Restores the shared tracer and config and removes the log whatever the outcome.
                Config.Instance.EnableTraceLogging = false;
                Tracer.TracerInstance.FileName = "Application";
                File.Delete(log);
            }
        }
    }
}
