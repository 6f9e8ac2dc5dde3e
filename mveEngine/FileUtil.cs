using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace mveEngine
{
    public static class FileUtil
    {
        /// <summary>
        /// The media center's startup folder, whose *.vf files list its library folders.
        /// </summary>
        public static string MBStartupFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MediaBrowser", "StartupFolder");

        /// <summary>
        /// The folders named by the "folder: path" lines of the startup folder's *.vf files.
        /// </summary>
        public static List<string> GetMBfolders()
        {
            if (!Directory.Exists(MBStartupFolder))
                return new List<string>();
            return Directory.GetFiles(MBStartupFolder, "*.vf").SelectMany(File.ReadAllLines)
                .Where(line => line.StartsWith("folder:", StringComparison.OrdinalIgnoreCase))
                .Select(line => line.Substring("folder:".Length).Trim()).Distinct().ToList();
        }

        /// <summary>
        /// True when the file's extension is listed in Config's FilmExtension.
        /// </summary>
        public static bool IsVideo(string file)
        {
            return Config.Instance.FilmExtension.ToLowerInvariant().Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Contains(Path.GetExtension(file).ToLowerInvariant());
        }

        public static T LoadXml<T>(string path)
        {
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void SaveXml<T>(string path, T value)
        {
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }
}
