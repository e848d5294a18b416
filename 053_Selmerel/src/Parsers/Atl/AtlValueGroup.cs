/*
 * Models value groups as used by AtlStack: a list of groups, each group a list of expression
 * lists. Visiting passes down to every list in order. Each group keeps an editor range that
 * AtlStack uses to place errors.
 */
using Selmerel.RulesEngine;
using System.Collections.Generic;

namespace Selmerel.Parsers.Atl
{
    public class AtlSelectedValueGroups : AtlBase
    {
        public List<AtlValueGroup> Nodes { get; } = new List<AtlValueGroup>();

        public AtlSelectedValueGroups()
        {
        }

        public AtlSelectedValueGroups(IEnumerable<AtlValueGroup> values)
        {
            Nodes.AddRange(values);
        }

        public override void Accept(AtlVisitor visitor)
        {
            Nodes.ForEach(item => item.Accept(visitor));
        }
    }

    public class AtlValueGroup : AtlBase
    {
        public List<AtlSelectedExpressions> Nodes { get; } = new List<AtlSelectedExpressions>();

        /// <summary>
        /// Without a range, ValueRange is EditorTextRange.Empty, so errors reported on this group
        /// carry an empty range.
        /// </summary>
        public AtlValueGroup(IEnumerable<AtlSelectedExpressions> expressions)
        {
            Nodes.AddRange(expressions);
            ValueRange = EditorTextRange.Empty;
        }

        public AtlValueGroup(EditorTextRange textRange, IEnumerable<AtlSelectedExpressions> expressions)
        {
            ValueRange = textRange;
            Nodes.AddRange(expressions);
        }

        /// <summary>
        /// Set only by the constructors and read by AtlStack when it reports count errors for this
        /// group.
        /// </summary>
        public EditorTextRange ValueRange { get; }

        public override void Accept(AtlVisitor visitor)
        {
            Nodes.ForEach(item => item.Accept(visitor));
        }
    }
}
