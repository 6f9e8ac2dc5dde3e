using System.IO;
using System.Linq;
using System.Net;
using mveEngine;

namespace MetaVideoEditorEvolved.Engine
{
    /// <summary>
    /// The built-in local reader and saver: the metadata.xml file of the video's folder, and its
    /// folder.jpg poster.
    /// </summary>
    public class LocalXmlAddIn : IMetadataReader, IMetadataSaver
    {
        public string Name
        {
            get { return "Local XML metadata"; }
        }

        public object Options { get; set; }

        public Item Read(Item item)
        {
            var file = Path.Combine(item.Path, "metadata.xml");
            var read = File.Exists(file) ? FileUtil.LoadXml<Item>(file) : new Item();
            var poster = Path.Combine(item.Path, "folder.jpg");
            if (File.Exists(poster))
                read.ImagesPaths.Add(new Poster { Image = poster, Checked = true });
            return read;
        }

        /// <summary>
        /// Copies the checked poster, a file or an address, to folder.jpg, and writes the other
        /// data to metadata.xml.
        /// </summary>
        public void Save(Item item)
        {
            var poster = Path.Combine(item.Path, "folder.jpg");
            var image = item.ImagesPaths.Where(p => p.Checked).Select(p => p.Image).FirstOrDefault();
            if (image != null && image != poster)
            {
                using (var client = new WebClient())
                    client.DownloadFile(image, poster);
            }
            item.ImagesPaths.Clear();
            FileUtil.SaveXml(Path.Combine(item.Path, "metadata.xml"), item);
        }
    }
}
