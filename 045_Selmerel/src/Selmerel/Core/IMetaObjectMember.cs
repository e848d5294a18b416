/*
 * A named meta member carrying an IMetaType, with the same shape as IMetaCollectionMember.
 */
namespace Selmerel.Core;

public interface IMetaObjectMember : IMetaMember, INamed
{
    IMetaType MetaType
    {
        get;
    }
}
