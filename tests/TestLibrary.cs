using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetaVideoEditorEvolved.Engine;
using MetaVideoEditorEvolved.UI;
using MetaVideoEditorEvolved.UI.Entity;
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

        /// <summary>
        /// Scans root and hands the kernel to the session, as the splash screen does; returns the
        /// videos of the session's library.
        /// </summary>
        public static List<VideoMediaElement> Start(string root)
        {
            Scan(root);
            KernelSessionManager.SessionInstance.RealKernel = Kernel.Instance;
            return KernelSessionManager.SessionInstance.KernelUiEntity.FlatListOfMediaItems.Cast<VideoMediaElement>().ToList();
        }

        /// <summary>
        /// Points the stand-in provider at a new catalogue of these entries, every property ticked.
        /// </summary>
        public static void UseCatalogue(params Item[] entries)
        {
            var path = Path.Combine(NewFolder(), "catalogue.xml");
            FileUtil.SaveXml(path, entries.ToList());
            var provider = AddInProviderManager.Current.AddIns.Single(a => a.Name == "Catalogue (stand-in)");
            provider.RetrieveProperty = mveEngine.Helper.AllProperties.ToList();
            provider.AddIn.Options.GetType().GetProperty("CataloguePath").SetValue(provider.AddIn.Options, path);
        }
    }
}
