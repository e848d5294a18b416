/*
 * A named metatype with an optional base type and a list of members, each exposed both strongly
 * typed and through IMetaType.
 */
namespace Selmerel.Core
{
    /// <summary>
    /// A meta type collection.
    /// </summary>
    /// <typeparam name="TElement">The member type.</typeparam>
    public class MetaTypeBase<TElement> : IMetaType
        where TElement : IMetaElementMember
    {
        #region Implementation of INamed

        /// <value>
        /// Name
        /// </value>
        public string Name { get; set; }

        #endregion

        public MetaTypeBase<TElement> BaseType { get; set; }

        IMetaType IMetaType.BaseType => BaseType;

        /// <summary>
        /// The list is created once and has no setter, so members are added to it in place.
        /// </summary>
        public MetaMemberList<MetaTypeBase<TElement>, TElement> Members { get; } = new MetaMemberList<MetaTypeBase<TElement>, TElement>();

        IMetaMemberList IMetaType.Members => Members;
    }
}
