/*
 * Holds the program's settings as one lazily loaded shared object backed by an XML file in the
 * application data folder. Every property setter calls Set, which stores the value and, only on
 * the shared instance, rewrites the whole file. So one assignment means one save. Objects returned
 * by Load are separate copies and never write.
 */
using System.Collections.Generic;
using System.IO;

namespace mveEngine
{
    /// <summary>
    /// The user's settings, kept in Config.xml in the data folder: each assignment to the shared
    /// instance writes the file.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Assigned only through the Instance getter. A Config made any other way never equals it,
        /// so it never saves.
        /// </summary>
        static Config instance;

        public static Config Instance
        {
            // The first read loads the file; later reads return the same object.
            get { return instance ?? (instance = Load()); }
        }

        static string FilePath
        {
            // Recomputed on every access from ApplicationPaths.AppDataPath.
            get { return Path.Combine(ApplicationPaths.AppDataPath, "Config.xml"); }
        }

        /// <summary>
        /// The settings as the file holds them, the defaults when there is no file.
        /// </summary>
        public static Config Load()
        {
            // Returns a new object on every call, not the shared one, so it shows what the file
            // currently holds.
            return File.Exists(FilePath) ? FileUtil.LoadXml<Config>(FilePath) : new Config();
        }

        void Set<T>(ref T field, T value)
        {
            field = value;
            // This is a reference comparison. While the first Load runs, instance is still null,
            // so properties set during reading do not write the file back.
            if (this == instance)
                FileUtil.SaveXml(FilePath, this);
        }

        bool isFirstRunValue = true;
        public bool IsFirstRun { get { return isFirstRunValue; } set { Set(ref isFirstRunValue, value); } }

        List<string> rootFoldersValue = new List<string>();
        /// <summary>
        /// Adding to or removing from this list in place bypasses Set and saves nothing. Only
        /// assigning a new list writes the file.
        /// </summary>
        public List<string> RootFolders { get { return rootFoldersValue; } set { Set(ref rootFoldersValue, value); } }

        string traceLevelValue = "Error";
        public string TraceLevel { get { return traceLevelValue; } set { Set(ref traceLevelValue, value); } }

        bool enableTraceLoggingValue;
        public bool EnableTraceLogging { get { return enableTraceLoggingValue; } set { Set(ref enableTraceLoggingValue, value); } }

        bool addMissingDataValue;
        public bool AddMissingData { get { return addMissingDataValue; } set { Set(ref addMissingDataValue, value); } }

        /// <summary>
        /// Semicolon-separated extensions, each with its leading dot.
        /// </summary>
        string filmExtensionValue = ".avi;.mkv;.mp4;.m4v;.mov;.wmv;.mpg;.mpeg;.ts;.iso";
        public string FilmExtension { get { return filmExtensionValue; } set { Set(ref filmExtensionValue, value); } }

        int minBackdropWidthValue;
        /// <summary>
        /// Number settings without an initializer start at zero, and strings without one at null.
        /// </summary>
        public int MinBackdropWidth { get { return minBackdropWidthValue; } set { Set(ref minBackdropWidthValue, value); } }

        int maxBdSavedValue;
        public int MaxBdSaved { get { return maxBdSavedValue; } set { Set(ref maxBdSavedValue, value); } }

        string backgroundValue = "wmc";
        public string Background { get { return backgroundValue; } set { Set(ref backgroundValue, value); } }

        bool fullscreenModeValue;
        public bool FullscreenMode { get { return fullscreenModeValue; } set { Set(ref fullscreenModeValue, value); } }

        bool useTreeColorValue;
        public bool UseTreeColor { get { return useTreeColorValue; } set { Set(ref useTreeColorValue, value); } }

        bool renameMoviesValue;
        public bool RenameMovies { get { return renameMoviesValue; } set { Set(ref renameMoviesValue, value); } }

        bool renameSeriesValue;
        public bool RenameSeries { get { return renameSeriesValue; } set { Set(ref renameSeriesValue, value); } }

        bool renameSeasonsValue;
        public bool RenameSeasons { get { return renameSeasonsValue; } set { Set(ref renameSeasonsValue, value); } }

        bool renameEpisodesValue;
        public bool RenameEpisodes { get { return renameEpisodesValue; } set { Set(ref renameEpisodesValue, value); } }

        bool removeAccentsValue;
        public bool RemoveAccents { get { return removeAccentsValue; } set { Set(ref removeAccentsValue, value); } }

        string moviePatternValue;
        public string MoviePattern { get { return moviePatternValue; } set { Set(ref moviePatternValue, value); } }

        string seriesPatternValue;
        public string SeriesPattern { get { return seriesPatternValue; } set { Set(ref seriesPatternValue, value); } }

        string seasonPatternValue;
        public string SeasonPattern { get { return seasonPatternValue; } set { Set(ref seasonPatternValue, value); } }

        string episodePatternValue;
        public string EpisodePattern { get { return episodePatternValue; } set { Set(ref episodePatternValue, value); } }

        string vlcPathValue;
        public string VlcPath { get { return vlcPathValue; } set { Set(ref vlcPathValue, value); } }

        bool useProxyValue;
        public bool useProxy { get { return useProxyValue; } set { Set(ref useProxyValue, value); } }

        bool useGenreMappingValue;
        public bool UseGenreMapping { get { return useGenreMappingValue; } set { Set(ref useGenreMappingValue, value); } }
    }
}
