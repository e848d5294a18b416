/*
 * A named meta member that carries an IMetaType, with the same shape as IMetaObjectMember.
 */
namespace Selmerel.Core;

public interface IMetaCollectionMember : IMetaMember, INamed
{
    IMetaType MetaType
    {
        get;
    }
}
