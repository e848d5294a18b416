/*
 * Bundles a list of expressions and a list of columns under an integer index.
 */
using System.Collections.Generic;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepStackUnstack
{
    public struct ExpressionGroupContainer 
    {
        public List<AtlExpression> Expressions { get; } = new List<AtlExpression>();

        public List<AtlColumn> Columns { get; } = new List<AtlColumn>();

        public int Index { get; } = 0;

        public ExpressionGroupContainer(List<AtlExpression> expressions, List<AtlColumn> columns, int index)
        {
            // The given list references are stored as they are, not copied.
            Expressions = expressions;
            Columns = columns;
            Index = index;
        }

        public ExpressionGroupContainer(int index)
        {
            // The property initializers run with this constructor, so both lists start empty
            // rather than null.
            Index = index;
        }
    }
}
