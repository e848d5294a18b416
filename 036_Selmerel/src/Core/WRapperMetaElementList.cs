/*
 * Named list of IMetaElement items that also implements IMetaElementList, adding no members.
 */
namespace Selmerel.Core
{
    public class WRapperMetaElementList : NamedObjectList<IMetaElement>, IMetaElementList
    {
    }
}
