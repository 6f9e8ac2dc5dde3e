using System.IO;
using System.Resources;

namespace mveEngine
{
    /// <summary>
    /// The library found in the configured root folders, and the program's strings.
    /// </summary>
    public class Kernel
    {
        /// <summary>
        /// Version of the cache format this program reads; a cache of another version is cleared.
        /// </summary>
        public const string SupportedCacheVersion = "1";

        static readonly ResourceManager strings = new ResourceManager("mveEngine.Strings", typeof(Kernel).Assembly);

        public static Kernel Instance { get; private set; }

        public ItemCollection ItemCollection { get; private set; }

        /// <summary>
        /// The file of the cache folder that holds the cache's version.
        /// </summary>
        public static string CacheVersionPath
        {
            get { return Path.Combine(ApplicationPaths.AppCachePath, "version"); }
        }

        /// <summary>
        /// Makes a new kernel from a new scan of Config's root folders.
        /// </summary>
        public static void Init()
        {
            Instance = new Kernel { ItemCollection = new ItemCollection(Config.Instance.RootFolders) };
        }

        public string GetString(string key)
        {
            return strings.GetString(key);
        }

        public static void SetSupportedVersionInCache()
        {
            File.WriteAllText(CacheVersionPath, SupportedCacheVersion);
        }
    }
}
