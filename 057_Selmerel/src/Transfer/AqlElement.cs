/*
 * Describes one query element: its path and optional alias, the meta element it resolves to, its
 * sort order and select position, and either a constant or an expression with the object paths it
 * reads.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {Path}")]
    public class AqlElement
    {
        public string Alias;
        public string Path { get; set; }

        public IMetaElement MetaElement { get; set; }

        public SortOrder SortOrder { get; set; }
        public int IndexInSelect { get; set; } = -1;

        public string ConstantValue { get; set; }
        public AeExpression Expresion { get; set; }
        /// <summary>
        /// Starts empty rather than null, so the output builder can loop over it without a check.
        /// </summary>
        public ObjectPath[] ExpressionPaths { get; set; } = ObjectPath.EmptyArray;
    }
}
