/*
 * Gives a member a settable, strongly typed MetaType and exposes it through IMetaCollectionMember
 * as the plain IMetaType.
 */
namespace Selmerel.Core
{
    public class MetaCollectionMember<TMetaType, TElement> : MetaMember<TMetaType, TElement>, IMetaCollectionMember
        where TMetaType : MetaTypeBase<TElement> 
        where TElement : IMetaElementMember
    {
        #region Implementation of IMetaCollectionMember

        public TMetaType MetaType { get; set; }

        IMetaType IMetaCollectionMember.MetaType => MetaType;

        #endregion
    }
}
