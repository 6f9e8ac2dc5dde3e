using System.Collections.Generic;
using System.Xml.Serialization;
using MetaVideoEditorEvolved.Engine.Entity;

namespace MetaVideoEditorEvolved.Engine
{
    /// <summary>
    /// An add-in with its settings: its place among the add-ins of its kind and the properties it
    /// handles. The settings files store it.
    /// </summary>
    public class AddInInformation
    {
        public string Name { get; set; }
        public int Index { get; set; }
        public List<AddInProperty> RetrieveProperty { get; set; }

        /// <summary>
        /// The add-in's options as XML, as last saved
        /// </summary>
        public string Options { get; set; }

        [XmlIgnore]
        public IAddIn AddIn { get; set; }
    }
}
