using System.Collections.Generic;
using System.IO;
using mveEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MetaVideoEditorEvolved.Tests
{
    /// <summary>
    /// Temporary video libraries for the tests, scanned as the program scans its root folders.
    /// </summary>
    static class TestLibrary
    {
        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mvee-" + Path.GetRandomFileName())).FullName;
        }

        /// <summary>
        /// Creates the files (paths relative to root, folders made as needed) and returns their
        /// full paths.
        /// </summary>
        public static string AddFile(string root, string relativePath)
        {
            var path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, relativePath);
            return path;
        }

        /// <summary>
        /// Makes root the only root folder and scans it into a new kernel.
        /// </summary>
        public static void Scan(string root)
        {
            Config.Instance.RootFolders = new List<string> { root };
            Kernel.Init();
        }
    }
}
