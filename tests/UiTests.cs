/*
 * Tests that build a throwaway media folder, start the kernel on it through TestLibrary and check
 * the items it shows. A second test checks the cache version that the session's kernel entity
 * detects. That check happens before and after Kernel.SetSupportedVersionInCache runs.
 */
using System.IO;
using System.Linq;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.UI.Entity;
using MetaVideoEditorEvolved.UI.Helper;
using mveEngine;
using Xunit;

namespace MetaVideoEditorEvolved.Tests
{
    public class UiTests
    {
        [Fact]
        public void SettingTheKernelShowsItsItemsAsTheyAreThen()
        {
            var root = TestLibrary.NewFolder();
            TestLibrary.AddFile(root, "Alien/alien.mkv");
            TestLibrary.AddFile(root, "Lost/Season 1/pilot.avi");

            var videos = TestLibrary.Start(root);

            // Titles are sorted so the check does not depend on the order the kernel lists items.
            Assert.Equal(new[] { "Alien", "Lost" }, videos.Select(v => v.Title).OrderBy(t => t));
            Assert.Equal(MediaType.Series, EntityUiHelper.RetrieveEntityType(videos.Single(v => v.Title == "Lost")));
            Assert.Equal(MediaType.Movie, EntityUiHelper.RetrieveEntityType(videos.Single(v => v.Title == "Alien")));

            TestLibrary.AddFile(root, "Heat/heat.mp4");

            // The second Start call is what must list the file added after the first one.
            Assert.Contains(TestLibrary.Start(root), v => v.Title == "Heat");
        }

        [Fact]
        public void CacheVersionIsDetectedOnceTheSupportedOneIsWritten()
        {
            // Clearing the cache folder first means Start sees an empty cache.
            foreach (var file in Directory.GetFiles(ApplicationPaths.AppCachePath))
                File.Delete(file);
            TestLibrary.Start(TestLibrary.NewFolder());
            var cache = KernelSessionManager.SessionInstance.KernelUiEntity.Cache;

            // An empty cache makes the detected version differ from the supported one.
            Assert.NotEqual(cache.SupportedVersion, cache.DetectedVersion);
            Kernel.SetSupportedVersionInCache();
            Assert.Equal(cache.SupportedVersion, cache.DetectedVersion);
        }
    }
}
