using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using mveEngine;

namespace MetaVideoEditorEvolved.Engine
{
    /// <summary>
    /// The genre mapping table: a genre named Original becomes Mapped on the videos of VideoType
    /// (All, Movie or Series).
    /// </summary>
    public class GenresMapping
    {
        [XmlElement("GenreMapping")]
        public GenresMappingGenreMapping[] GenreMapping { get; set; } = new GenresMappingGenreMapping[0];
    }

    public class GenresMappingGenreMapping
    {
        public string Original { get; set; }
        public string Mapped { get; set; }
        public string VideoType { get; set; }
    }

    public static class GenresMappingManager
    {
        static readonly string filePath = Path.Combine(ApplicationPaths.AppDataPath, "GenresMapping.xml");

        public static GenresMapping mappingTable = File.Exists(filePath) ? FileUtil.LoadXml<GenresMapping>(filePath) : new GenresMapping();

        public static void SaveMappingTable()
        {
            FileUtil.SaveXml(filePath, mappingTable);
        }

        /// <summary>
        /// Replaces each of the item's genres that the table maps for its type.
        /// </summary>
        public static void ApplyMapping(Item item)
        {
            item.Genres = item.Genres.Select(genre => mappingTable.GenreMapping
                .Where(m => string.Equals(m.Original, genre, StringComparison.OrdinalIgnoreCase) && (m.VideoType == "All" || m.VideoType == item.Type.ToString()))
                .Select(m => m.Mapped).FirstOrDefault() ?? genre).Distinct().ToList();
        }
    }
}
