/*
 * A named metatype member; its type parameters only constrain it.
 */
namespace Selmerel.Core
{
    public class MetaMember<TMetaType, TElement> : NamedBase, IMetaMember
        where TMetaType : MetaTypeBase<TElement> 
        where TElement : IMetaElementMember
    {
    }
}
