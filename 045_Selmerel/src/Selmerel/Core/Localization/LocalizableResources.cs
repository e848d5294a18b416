/*
 * Keeps one shared entry per distinct source text.
 */
using System.Xml.Serialization;

namespace Selmerel.Core.Localization;

/// <summary>
/// Represents a bunch of LocalizableStrings.
/// </summary>
public class LocalizableResources
{
    private readonly object _Locker = new object();
    public List<ResourceString> ResourceList = new List<ResourceString>();
    [XmlIgnore] public SortedDictionary<string, ResourceString> ResourceStrings = new SortedDictionary<string, ResourceString>();

    public ResourceString Get(string str)
    {
        lock (_Locker)
        {
            ResourceString resourceString;
            // Lookup and insert happen under one lock, so two callers asking for a new text get
            // the same entry; new entries go only into ResourceStrings, not ResourceList.
            if (!ResourceStrings.TryGetValue(str, out resourceString))
            {
                resourceString = new ResourceString { Text = str };
                ResourceStrings.Add(str, resourceString);
            }

            return resourceString;
        }
    }
}
