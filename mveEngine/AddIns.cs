using System.Collections.Generic;
using mveEngine;

namespace MetaVideoEditorEvolved.Engine
{
    /// <summary>
    /// An add-in found in the engine or in a DLL of the program's AddIns folder. Options, when not
    /// null, is an XML-serialisable object that the user edits and that persists with the add-in's
    /// settings.
    /// </summary>
    public interface IAddIn
    {
        string Name { get; }
        object Options { get; set; }
    }

    public interface IMetadataReader : IAddIn
    {
        /// <summary>
        /// The local metadata of the item, read from its folder.
        /// </summary>
        Item Read(Item item);
    }

    public interface IMetadataProvider : IAddIn
    {
        /// <summary>
        /// The entries whose title matches the criteria's, with the provider's own ids.
        /// </summary>
        List<Item> FindPossible(Item criteria);

        /// <summary>
        /// The data of a result of FindPossible, or null when the result is not this provider's.
        /// </summary>
        Item Fetch(Item result);
    }

    public interface IMetadataSaver : IAddIn
    {
        /// <summary>
        /// Writes the item's data to its folder.
        /// </summary>
        void Save(Item item);
    }
}
