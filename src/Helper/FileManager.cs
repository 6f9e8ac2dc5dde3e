/*
 * Puts File.Exists behind IFileManager so file checks can go through an interface.
 */
using System.IO;

namespace MetaVideoEditorEvolved.Helper
{
    public interface IFileManager
    {
        bool Exists(string path);
    }

    public class FileManager : IFileManager
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }
    }
}
