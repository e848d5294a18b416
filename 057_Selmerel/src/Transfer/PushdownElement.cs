/*
 * Carries one column or expression taking part in a pushdown, with its path, key, SQL expression
 * and metadata element; the copy constructor duplicates its references.
 */
using System.Diagnostics;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[DebuggerDisplay("{Key} {ColumnName}")]
    internal class PushdownElement
    {
        public string ColumnName { get; set; }
        public string Path { get; set; }
        public SqlExpression Expression;
        public bool IsExpression;
        public bool IsJoinRhs;
        public IMetaElement MetaElement;
        public string Key;
        public bool IsCopntextOrSingleton;

        public PushdownElement() { }

        /// <summary>
        /// IsExpression and IsJoinRhs are not copied and stay false in the new instance.
        /// </summary>
        public PushdownElement(PushdownElement element)
        {
            ColumnName = element.ColumnName;
            Path = element.Path;
            Expression = element.Expression;
            MetaElement = element.MetaElement;
            Key = element.Key;
            IsCopntextOrSingleton = element.IsCopntextOrSingleton;
        }
    }
}
