using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Base class for REST layout builders implementing shared layout building logic
    /// </summary>
    public class RestLayoutBuilderBase
    {
        protected readonly IRestProperties _itemData;

        /// <summary>
        /// Only derived builders can be constructed; the properties are kept for their use.
        /// </summary>
        protected RestLayoutBuilderBase(IRestProperties itemData)
        {
            _itemData = itemData;
        }

        /// <summary>
        /// Builds input layout - requires specific implementation in derived classes
        /// </summary>
        /// <param name="topMetaName">The top-level meta object name</param>
        public virtual RecordLayout BuildInputLayout(string topMetaName)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Common layout building logic for IMetaObject
        /// </summary>
        /// <param name="meta">The IMetaObject to convert to layout</param>
        protected RecordLayout BuildLayout(IMetaObject meta)
        {
            // Converts the meta tree without a parent argument, so the result is built from the
            // meta alone.
            var converter = new LayoutConverter();
            return converter.CreateRestLayout(meta, null);
        }

        /// <summary>
        /// Builds output layout - requires specific implementation in derived classes
        /// </summary>
        /// <param name="topMetaName">The top-level meta object name</param>
        public virtual RecordLayout BuildOutputLayout(string topMetaName)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Checks if a BaseLayout has child or referenced elements
        /// </summary>
        protected bool HasRefOrChild(BaseLayout baseLayout)
        {
            // True when the layout has at least one child or referenced entry.
            return baseLayout.Children.Count > 0 || baseLayout.Referenced.Count > 0;
        }
    }
}
