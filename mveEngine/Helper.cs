using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MetaVideoEditorEvolved.Engine.Entity;

namespace mveEngine
{
    public static class Helper
    {
        public static AddInProperty[] AllProperties
        {
            get { return (AddInProperty[])Enum.GetValues(typeof(AddInProperty)); }
        }

        /// <summary>
        /// A new Item with old's identity and data, updated with fetched's data: every field
        /// fetched has overwrites, or with AddMissingData only the empty ones are filled; fetched
        /// images are added.
        /// </summary>
        public static Item UpdateItem(Item old, Item fetched)
        {
            var item = old.CopyIdentity();
            Merge(item, old, AllProperties, true);
            Merge(item, fetched, AllProperties, !Config.Instance.AddMissingData);
            item.DataState = "Fetched";
            return item;
        }

        /// <summary>
        /// Copies the listed properties that from has into into, over into's values only when
        /// overwrite is set. Images into lacks are added, checked only while into has no checked
        /// one.
        /// </summary>
        public static void Merge(Item into, Item from, IEnumerable<AddInProperty> properties, bool overwrite)
        {
            foreach (var property in properties)
            {
                if (property == AddInProperty.Posters)
                {
                    foreach (var poster in from.ImagesPaths.Where(p => !into.ImagesPaths.Any(i => i.Image == p.Image)).ToList())
                        into.ImagesPaths.Add(new Poster { Image = poster.Image, Checked = poster.Checked && !into.ImagesPaths.Any(i => i.Checked) });
                    continue;
                }
                PropertyInfo info = typeof(Item).GetProperty(property.ToString());
                object value = info.GetValue(from);
                if (!IsEmpty(value) && (overwrite || IsEmpty(info.GetValue(into))))
                    info.SetValue(into, value is List<string> ? new List<string>((List<string>)value) : value);
            }
        }

        static bool IsEmpty(object value)
        {
            return value == null || "".Equals(value) || (value is ICollection && ((ICollection)value).Count == 0);
        }
    }
}
