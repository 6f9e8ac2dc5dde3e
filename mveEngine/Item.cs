using System.Collections.Generic;
using System.Linq;

namespace mveEngine
{
    public enum MediaType
    {
        Movie,
        Series
    }

    /// <summary>
    /// One image of an item: its path or address, and whether it is the chosen one.
    /// </summary>
    public class Poster
    {
        public string Image { get; set; }
        public bool Checked { get; set; }
    }

    /// <summary>
    /// A movie or series of the library, or a provider's search result (then Id is the provider's
    /// own). Stored as XML in the cache and in the local metadata file.
    /// </summary>
    public class Item
    {
        public string Id { get; set; }
        public string Path { get; set; }
        public MediaType Type { get; set; }
        public string DataState { get; set; }
        public string Title { get; set; }
        public string OriginalTitle { get; set; }
        public string SortTitle { get; set; }
        public string Year { get; set; }
        public string Overview { get; set; }
        public List<string> Genres { get; set; } = new List<string>();
        /// <summary>
        /// Page of the item on the provider's site
        /// </summary>
        public string Url { get; set; }
        public List<Poster> ImagesPaths { get; set; } = new List<Poster>();

        /// <summary>
        /// The checked image, else the first one, else an empty one.
        /// </summary>
        public Poster PrimaryImage
        {
            get { return ImagesPaths.FirstOrDefault(p => p.Checked) ?? ImagesPaths.FirstOrDefault() ?? new Poster(); }
        }

        /// <summary>
        /// Same identity, no data: the start of a copy that takes only some properties.
        /// </summary>
        public Item CopyIdentity()
        {
            return new Item { Id = Id, Path = Path, Type = Type, DataState = DataState };
        }
    }
}
