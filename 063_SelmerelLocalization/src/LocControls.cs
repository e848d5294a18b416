using System.Xml.Serialization;

namespace Selmerel.Localization
{
    public partial class LocControls : LocNamedObjectList<NamedLocalizableObject>
    {
    }
}
