using System.Collections.Generic;
using System.Linq;
using MetaVideoEditorEvolved.Engine;

namespace mveEngine
{
    /// <summary>
    /// Searches and fetches through the provider add-ins, in Index order.
    /// </summary>
    public static class ProvidersUtil
    {
        public static List<Item> FindPossible(Item criteria)
        {
            return AddInProviderManager.Current.Ordered.SelectMany(p => p.Key.FindPossible(criteria)).ToList();
        }

        /// <summary>
        /// The result's data from every provider that knows it, each giving only the properties it
        /// handles; where two give the same property, the first in Index order wins.
        /// </summary>
        public static Item Fetch(Item result)
        {
            var item = new Item();
            foreach (var provider in AddInProviderManager.Current.Ordered)
            {
                var fetched = provider.Key.Fetch(result);
                if (fetched != null)
                    Helper.Merge(item, fetched, provider.Value.RetrieveProperty, false);
            }
            return item;
        }

        /// <summary>
        /// The data of several results merged: the first result's values, completed by the next.
        /// </summary>
        public static Item MultiFetch(IEnumerable<Item> results)
        {
            var item = new Item();
            foreach (var result in results)
                Helper.Merge(item, Fetch(result), Helper.AllProperties, false);
            return item;
        }
    }
}
