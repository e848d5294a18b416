
namespace Selmerel.Core
{
    /// <summary>
    /// A list of <see cref="TMetaType"/> named objects.
    /// </summary>
    public class MetaMemberList<TMetaType, TElement> : NamedObjectList<MetaMember<TMetaType, TElement>>, IMetaMemberList
        where TMetaType : MetaTypeBase<TElement> 
        where TElement : IMetaElementMember
    {
        #region Implementation of IMetaMemberList

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The meta member at the specified index.</returns>
        public IMetaMember this[int index] => base[index];

        /// <summary>
        /// Gets or sets the meta member at the given name.  
        /// </summary>
        /// <param name="name">Object name.</param>
        /// <returns>Meta member.</returns>
        IMetaMember IMetaMemberList.this[string name] => base[name];

        #endregion
    }
}
