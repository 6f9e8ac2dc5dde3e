using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using mveEngine;

namespace MetaVideoEditorEvolved.Engine
{
    /// <summary>
    /// The add-ins of one kind, found in the engine and in the DLLs of the program's AddIns folder,
    /// with their settings kept in a file of the data folder.
    /// </summary>
    public abstract class AddInManager<T> where T : class, IAddIn
    {
        readonly string filePath;

        public List<AddInInformation> AddIns { get; private set; }

        protected AddInManager(string fileName)
        {
            filePath = Path.Combine(ApplicationPaths.AppDataPath, fileName);
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns");
            var assemblies = new[] { typeof(T).Assembly }.Concat(Directory.Exists(folder) ? Directory.GetFiles(folder, "*.dll").Select(Assembly.LoadFrom) : new Assembly[0]);
            AddIns = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .Select(t => (T)Activator.CreateInstance(t))
                .Select(addIn => new AddInInformation { Name = addIn.Name, AddIn = addIn }).ToList();
            LoadAllConfigurationFileAddIn();
            SaveAllConfiguration();
        }

        /// <summary>
        /// The add-ins, each with the add-in typed, in Index order.
        /// </summary>
        public IEnumerable<KeyValuePair<T, AddInInformation>> Ordered
        {
            get { return AddIns.OrderBy(a => a.Index).Select(a => new KeyValuePair<T, AddInInformation>((T)a.AddIn, a)); }
        }

        /// <summary>
        /// Puts the add-ins back to their saved settings; one never saved comes last with every
        /// property. Index values are then 0..n-1 in order.
        /// </summary>
        public void LoadAllConfigurationFileAddIn()
        {
            var saved = File.Exists(filePath) ? FileUtil.LoadXml<List<AddInInformation>>(filePath) : new List<AddInInformation>();
            foreach (var info in AddIns)
            {
                var setting = saved.FirstOrDefault(s => s.Name == info.Name);
                info.Index = setting == null ? int.MaxValue : setting.Index;
                info.RetrieveProperty = setting == null ? Helper.AllProperties.ToList() : setting.RetrieveProperty;
                if (setting != null && setting.Options != null)
                    info.AddIn.Options = new XmlSerializer(info.AddIn.Options.GetType()).Deserialize(new StringReader(setting.Options));
            }
            var index = 0;
            foreach (var info in AddIns.OrderBy(a => a.Index).ToList())
                info.Index = index++;
        }

        public void SaveAllConfiguration()
        {
            foreach (var info in AddIns.Where(a => a.AddIn.Options != null))
            {
                var writer = new StringWriter();
                new XmlSerializer(info.AddIn.Options.GetType()).Serialize(writer, info.AddIn.Options);
                info.Options = writer.ToString();
            }
            FileUtil.SaveXml(filePath, AddIns);
        }

        /// <summary>
        /// Lets the user edit the add-in's options; they are kept by SaveAllConfiguration.
        /// </summary>
        public void ShowOption(AddInInformation info)
        {
            using (var form = new Form { Text = info.Name, Width = 450, Height = 350, StartPosition = FormStartPosition.CenterParent })
            {
                form.Controls.Add(new PropertyGrid { SelectedObject = info.AddIn.Options, Dock = DockStyle.Fill });
                form.ShowDialog();
            }
        }
    }

    public class AddInReaderManager : AddInManager<IMetadataReader>
    {
        public static AddInReaderManager Current { get; } = new AddInReaderManager();

        AddInReaderManager() : base("Readers.xml") { }

        /// <summary>
        /// Fills the item with its local metadata, each reader giving the properties it handles;
        /// where two give the same property, the first in Index order wins.
        /// </summary>
        public void Read(Item item)
        {
            foreach (var reader in Ordered.Reverse())
                Helper.Merge(item, reader.Key.Read(item), reader.Value.RetrieveProperty, true);
        }
    }

    public class AddInProviderManager : AddInManager<IMetadataProvider>
    {
        public static AddInProviderManager Current { get; } = new AddInProviderManager();

        AddInProviderManager() : base("Providers.xml") { }
    }

    public class AddInSaverManager : AddInManager<IMetadataSaver>
    {
        public static AddInSaverManager Current { get; } = new AddInSaverManager();

        AddInSaverManager() : base("Savers.xml") { }

        /// <summary>
        /// Each saver writes only the properties it handles.
        /// </summary>
        public void Save(Item item)
        {
            foreach (var saver in Ordered)
            {
                var part = item.CopyIdentity();
                Helper.Merge(part, item, saver.Value.RetrieveProperty, true);
                saver.Key.Save(part);
            }
        }
    }
}
