/*
 * Holds localized descriptions for enum members as a list of enums, each found by the enum type's
 * full name, with items found by member name. A lookup goes from value to member name to
 * description, and the list is read from an embedded XML resource.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Localization
{
    public class LocEnum : LocNamedBase
    {
        public LocNamedObjectList<LocEnumItem> Items = new LocNamedObjectList<LocEnumItem>();
    }

    public class LocEnumList : LocNamedObjectList<LocEnum>
    {
        public bool TryGetDescForValue(Type enumType, object value, out string desc)
        {
            var name = Enum.GetName(enumType, value);
            return TryGetDescForName(enumType, name, out desc);
        }

        /// <summary>
        /// Returns true whenever the enum type has an entry, even if the member has none. A listed
        /// type with an unlisted member gives true and a null desc, while false means the type
        /// itself is absent.
        /// </summary>
        public bool TryGetDescForName(Type enumType, string name, out string desc)
        {
            desc = null;

            if(TryGet(enumType.FullName, out LocEnum en))
            {
                if (en.Items.TryGet(name, out LocEnumItem li))
                {
                    desc = li.Description;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The new modifier hides the inherited loader. The resource is looked up in the assembly
        /// of the calling method, and a missing resource throws LocalizationException.
        /// </summary>
        public static new LocEnumList LoadFromResource()
        {
            const string resourceName = "Selmerel.Localization.Enums.localizedenums.xml";
            using var stream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);

            if (stream == null)
            {
                throw new LocalizationException(string.Format("{0} XML resource {1} not found.", "Localizable Enums", resourceName));
            }

            var serializer = new XmlSerializer(typeof(LocEnumList));

            var list = (LocEnumList) serializer.Deserialize(stream);
            return list;
        }

    }

    public class LocEnumItem : LocNamedBase
    {
        public string Description { get; set; }
    }
}
