using System;
using System.IO;

namespace mveEngine
{
    /// <summary>
    /// Folders of the program's data: config, genre mapping, add-in settings and logs live in the
    /// data folder, the cached items in its Cache folder.
    /// </summary>
    public static class ApplicationPaths
    {
        public static string AppDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MetaVideoEditorEvolved")).FullName; }
        }

        public static string AppCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(AppDataPath, "Cache")).FullName; }
        }
    }
}
