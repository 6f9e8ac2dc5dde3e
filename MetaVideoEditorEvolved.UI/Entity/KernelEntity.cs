using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mveEngine;

namespace MetaVideoEditorEvolved.UI.Entity
{
    /// <summary>
    /// The library as the UI shows it: one video entity per item of the kernel.
    /// </summary>
    public class KernelEntity
    {
        public KernelEntity(Kernel kernel)
        {
            FlatListOfMediaItems = new List<MediaItemBaseEntity>();
            foreach (var item in kernel.ItemCollection.ItemsList)
            {
                var video = new VideoMediaElement { Id = new Guid(item.Id) };
                item.CopyToMediaUiEntity(video);
                FlatListOfMediaItems.Add(video);
            }
            Cache = new CacheEntity();
        }

        public List<MediaItemBaseEntity> FlatListOfMediaItems { get; private set; }

        public CacheEntity Cache { get; private set; }
    }

    public class CacheEntity
    {
        /// <summary>
        /// The version written in the cache folder, null when there is none.
        /// </summary>
        public string DetectedVersion
        {
            get { return File.Exists(Kernel.CacheVersionPath) ? File.ReadAllText(Kernel.CacheVersionPath) : null; }
        }

        public string SupportedVersion
        {
            get { return Kernel.SupportedCacheVersion; }
        }
    }
}
