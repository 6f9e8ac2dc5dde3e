using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace mveEngine
{
    public class ItemCollection
    {
        public List<Item> ItemsList { get; private set; }

        /// <summary>
        /// Each sub-folder of a root folder that holds a video is a Movie, one whose videos sit a
        /// level deeper (in season folders) a Series; the others are left out. The id is derived
        /// from the folder's path, so it stays the same from run to run.
        /// </summary>
        public ItemCollection(IEnumerable<string> rootFolders)
        {
            ItemsList = new List<Item>();
            foreach (var folder in rootFolders.Where(Directory.Exists).SelectMany(Directory.GetDirectories))
            {
                MediaType type;
                if (HasVideo(folder))
                    type = MediaType.Movie;
                else if (Directory.GetDirectories(folder).Any(HasVideo))
                    type = MediaType.Series;
                else
                    continue;
                var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(folder).ToLowerInvariant()));
                ItemsList.Add(new Item { Id = new Guid(hash).ToString(), Path = folder, Title = Path.GetFileName(folder), Type = type });
            }
        }

        static bool HasVideo(string folder)
        {
            return Directory.EnumerateFiles(folder).Any(FileUtil.IsVideo);
        }

        public Item FindById(string id)
        {
            return ItemsList.FirstOrDefault(item => item.Id == id);
        }
    }
}
