using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetaVideoEditorEvolved.Entity;
using mveEngine;

namespace MetaVideoEditorEvolved.Helper
{
    /// <summary>
    /// Gives each video lying loose in a folder a folder of its own.
    /// </summary>
    public class CreateMediaFolderHelper
    {
        readonly string path;

        public CreateMediaFolderHelper(string path)
        {
            this.path = path;
        }

        public List<CreateMediaFolderItem> GetMediaFolder()
        {
            return Directory.GetFiles(path).Where(FileUtil.IsVideo).Select(file => new CreateMediaFolderItem { FilePath = file }).ToList();
        }

        /// <summary>
        /// Makes a folder named after the video and moves in the video and its companions, the
        /// files of the same name with other extensions (movie.srt, movie.en.srt). A file that
        /// starts with the name of a longer-named video (movie.2.mkv, movie.2.srt) is that one's.
        /// </summary>
        public void CreateMediaFolder(CreateMediaFolderItem item)
        {
            var name = Path.GetFileNameWithoutExtension(item.FilePath);
            var files = Directory.GetFiles(path, name + ".*");
            var longerNames = files.Where(FileUtil.IsVideo).Select(Path.GetFileNameWithoutExtension).Where(other => other.Length > name.Length).ToList();
            var folder = Directory.CreateDirectory(Path.Combine(path, name)).FullName;
            foreach (var file in files.Where(file => !longerNames.Any(other => Path.GetFileName(file).StartsWith(other + "."))))
                File.Move(file, Path.Combine(folder, Path.GetFileName(file)));
        }
    }
}
