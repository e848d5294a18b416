using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    /// <summary>
    /// A list of named localized entries. The entries sit in Items, so XmlSerializer writes them as
    /// an Items element and still writes the public fields of derived classes.
    /// </summary>
    public class LocList<T> where T : LocNamedBase
    {
        public List<T> Items = new List<T>();

        /// <summary>
        /// The entry with that name, or null when none has it.
        /// </summary>
        public T this[string name] => TryGet(name, out T item) ? item : null;

        public void Add(T item)
        {
            Items.Add(item);
        }

        public bool TryGet(string name, out T item)
        {
            item = Items.Find(i => string.Equals(i.Name, name, StringComparison.Ordinal));
            return item != null;
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        /// <summary>
        /// Deserializes the embedded XML resource resourceName of type's assembly into an instance
        /// of type; description names the list in the error when the resource is absent.
        /// </summary>
        protected static object LoadFromResource(string resourceName, string description, Type type)
        {
            using var stream = type.Assembly.GetManifestResourceStream(resourceName);

            if (stream == null)
            {
                throw new LocalizationException(string.Format("{0} XML resource {1} not found.", description, resourceName));
            }

            var serializer = new XmlSerializer(type);
            return serializer.Deserialize(stream);
        }
    }
}
