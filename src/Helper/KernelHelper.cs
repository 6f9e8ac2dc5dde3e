using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using MetaVideoEditorEvolved.Engine;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.UI.Entity;
using mveEngine;

namespace MetaVideoEditorEvolved.Helper
{
    public interface IKernelHelper
    {
        void InitKernel();
        string GetString(string key);
        void ReloadItemCollection();
        void ClearCheckedItems();
        void ClearCache();
        Item LoadItemFromCache(string id);
        void CopyDataFromCache(Item item, Item cache);
        void LoadLocalDataAndSaveToCache(Item item);
        void UpdateLocalItemWithOptionsFromPlugin(Item local, Item cache);
        Item AutoSearchMediaItem(VideoMediaElement video);
        void SyncItemToEngine(Item item);
        void SaveItem(VideoMediaElement video);
        void RefreshData();
    }

    /// <summary>
    /// The program's calls into the engine, its cache and its add-ins. The cache holds one XML
    /// file per item, named by its id.
    /// </summary>
    public class KernelHelper : IKernelHelper
    {
        /// <summary>
        /// The notification sent when the library was rebuilt
        /// </summary>
        public const string RefreshDataNotification = "RefreshData";

        static string CachePath(string id)
        {
            return Path.Combine(ApplicationPaths.AppCachePath, id);
        }

        static void SaveToCache(Item item)
        {
            FileUtil.SaveXml(CachePath(item.Id), item);
        }

        public void InitKernel()
        {
            Kernel.Init();
        }

        public string GetString(string key)
        {
            return Kernel.Instance.GetString(key);
        }

        /// <summary>
        /// Scans the root folders again, into a new kernel.
        /// </summary>
        public void ReloadItemCollection()
        {
            Kernel.Init();
        }

        public void ClearCheckedItems()
        {
            foreach (var video in KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems.OfType<VideoMediaElement>())
                video.IsCheckedForUpdate = false;
        }

        /// <summary>
        /// Deletes every cached item; the cache's version stays.
        /// </summary>
        public void ClearCache()
        {
            var versionFile = Kernel.CacheVersionPath;
            foreach (var file in Directory.GetFiles(ApplicationPaths.AppCachePath).Where(f => f != versionFile))
                File.Delete(file);
        }

        public Item LoadItemFromCache(string id)
        {
            return FileUtil.LoadXml<Item>(CachePath(id));
        }

        public void CopyDataFromCache(Item item, Item cache)
        {
            mveEngine.Helper.Merge(item, cache, mveEngine.Helper.AllProperties, true);
            item.DataState = cache.DataState;
        }

        public void LoadLocalDataAndSaveToCache(Item item)
        {
            AddInReaderManager.Current.Read(item);
            SaveToCache(item);
        }

        /// <summary>
        /// The local item is read again by the readers; the properties that no reader retrieves
        /// are taken from the cache, then the cache is rewritten.
        /// </summary>
        public void UpdateLocalItemWithOptionsFromPlugin(Item local, Item cache)
        {
            AddInReaderManager.Current.Read(local);
            mveEngine.Helper.Merge(local, cache, mveEngine.Helper.AllProperties.Except(AddInReaderManager.Current.AddIns.SelectMany(a => a.RetrieveProperty)), true);
            SaveToCache(local);
        }

        /// <summary>
        /// Looks the video's title up with the providers and merges the first result's data into
        /// a new item, marking the video changed; with no result the engine's item is returned
        /// and the video is left as it is.
        /// </summary>
        public Item AutoSearchMediaItem(VideoMediaElement video)
        {
            var item = Kernel.Instance.ItemCollection.FindById(video.Id.ToString());
            var results = ProvidersUtil.FindPossible(new Item { Title = video.Title, Type = item.Type });
            if (!results.Any())
                return item;
            var newItem = mveEngine.Helper.UpdateItem(item, ProvidersUtil.Fetch(results.First()));
            video.HasChanged = true;
            return newItem;
        }

        /// <summary>
        /// The item takes the place of the engine's item of the same id, and is cached.
        /// </summary>
        public void SyncItemToEngine(Item item)
        {
            var items = Kernel.Instance.ItemCollection.ItemsList;
            items[items.FindIndex(i => i.Id == item.Id)] = item;
            SaveToCache(item);
        }

        /// <summary>
        /// The saver add-ins write the video's item, its genres mapped first when genre mapping is
        /// on; the item is cached and the video is no longer changed.
        /// </summary>
        public void SaveItem(VideoMediaElement video)
        {
            var item = Kernel.Instance.ItemCollection.FindById(video.Id.ToString());
            if (Config.Instance.UseGenreMapping)
                GenresMappingManager.ApplyMapping(item);
            AddInSaverManager.Current.Save(item);
            SaveToCache(item);
            video.HasChanged = false;
        }

        /// <summary>
        /// Tells the main window to show the rebuilt library.
        /// </summary>
        public void RefreshData()
        {
            Messenger.Default.Send(new NotificationMessage(RefreshDataNotification));
        }
    }
}
