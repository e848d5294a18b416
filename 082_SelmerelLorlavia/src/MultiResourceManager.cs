using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Selmerel.Resources
{
    /// <summary>
    /// Looks a resource up in several resource sets in turn; the first set that has it wins. A set
    /// that is missing from the assembly is skipped.
    /// </summary>
    public class MultiResourceManager : ResourceManager
    {
        private readonly List<ResourceManager> _Managers = new List<ResourceManager>();

        public MultiResourceManager()
        {
        }

        public MultiResourceManager(string baseName, string secondBaseName, Assembly assembly)
        {
            _Managers.Add(new ResourceManager(baseName, assembly));
            _Managers.Add(new ResourceManager(secondBaseName, assembly));
        }

        public override object GetObject(string name)
        {
            return GetObject(name, null);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            foreach (var manager in _Managers)
            {
                try
                {
                    var value = manager.GetObject(name, culture);
                    if (value != null)
                        return value;
                }
                catch (MissingManifestResourceException)
                {
                }
            }

            return null;
        }
    }
}
