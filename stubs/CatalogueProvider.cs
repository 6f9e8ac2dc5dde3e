// Stand-in for the online metadata service, which can't be reached here: a provider add-in that
// searches a local catalogue file of items (an XML list of Item) instead of the web service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetaVideoEditorEvolved.Engine;
using mveEngine;

namespace MetaVideoEditorEvolved.Stubs
{
    public class CatalogueOptions
    {
        public string CataloguePath { get; set; }
    }

    public class CatalogueProvider : IMetadataProvider
    {
        public string Name
        {
            get { return "Catalogue (stand-in)"; }
        }

        /// <summary>
        /// By default the sample catalogue beside the add-in
        /// </summary>
        public object Options { get; set; } = new CatalogueOptions { CataloguePath = Path.Combine(Path.GetDirectoryName(typeof(CatalogueProvider).Assembly.Location), "catalogue.xml") };

        List<Item> Catalogue
        {
            get { return FileUtil.LoadXml<List<Item>>(((CatalogueOptions)Options).CataloguePath); }
        }

        /// <summary>
        /// The entries whose title contains the criteria's title, whatever the case.
        /// </summary>
        public List<Item> FindPossible(Item criteria)
        {
            return Catalogue.Where(entry => entry.Title.IndexOf(criteria.Title, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        public Item Fetch(Item result)
        {
            return Catalogue.FirstOrDefault(entry => entry.Id == result.Id);
        }
    }
}
