/*
 * Represents a STACK command that maps several value groups onto a fixed list of output columns.
 * Columns and value groups are visited before the command itself. BuildInfo replaces the metadata
 * with only the output columns. OnVerify runs each check in turn, and none of them returns early,
 * so one command can collect several errors. OnGenerateCode writes the command back as text, with
 * one VALUES clause per group, and ToString builds a short description from the expressions inside
 * the groups.
 */
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Parsers.Atl
{
    public class AtlStack : AtlCommand, ISupportsDestinationDataset
    {
        public AtlSelectedColumns Columns { get; } = new AtlSelectedColumns();
        public AtlSelectedValueGroups ValueGroups { get; } = new AtlSelectedValueGroups();
        /// <summary>
        /// Set from outside the constructors; VerifyGroupMappings reports an error when this is
        /// below 2.
        /// </summary>
        public int GroupMappings { get; set; }

        public AeIdentifier DestinationDataset { get; set; }

        public AtlStack(IEnumerable<AtlColumn> columns, IEnumerable<AtlValueGroup> valueGroups)
        {
            Columns.Nodes.AddRange(columns);
            ValueGroups.Nodes.AddRange(valueGroups);
        }

        public AtlStack(IEnumerable<AtlColumn> columns)
        {
            Columns.Nodes.AddRange(columns);
        }

        /// <summary>
        /// Children are visited first and visitor.Stack last, so the visitor has seen every column
        /// and expression before it handles the command.
        /// </summary>
        public override void Accept(AtlVisitor visitor)
        {
            Columns.Accept(visitor);
            ValueGroups.Accept(visitor);

            visitor.Stack(this);
        }

        public override bool ChangesMeta => true;

        public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
        {
            // Each output column becomes one meta element with its declared type, or String when
            // none is given. For example, an untyped column Amount becomes (Amount, String).
            var elements = Columns.Nodes
                .Select(outputColumn => new AtlMetaElement(outputColumn.Name.Token, (outputColumn.DataType?.Type) ?? DataType.String));

            return base.BuildInfo(previousCommand,
                () => new AtlMetaObject(elements),
                null);
        }

        /// <summary>
        /// Example: with columns A and B and two groups holding x, y and p, q, the text is STACK,
        /// then ON COLUMNS with the two column entries in parentheses, then VALUES (x, y), VALUES
        /// (p, q) after the separator, then the optional destination and a closing semicolon.
        /// </summary>
        protected override void OnGenerateCode(StringBuilder builder)
        {
            builder.Append("STACK");
            builder.Append("\n\tON COLUMNS (");
            var columns = AppendColumnsWithOptionalDatatype(Columns);
            builder.Append($"{string.Join(", ", columns)})");

            builder.Append($"{NewLineSeperator}{string.Join(", ", ValueGroups.Nodes.Select(ValuesFunctionString))}");
            AppendOptionalDestinationDataset(builder, DestinationDataset);
            builder.Append(";\n");


            // Flattens every expression list in the group into one comma-separated list. A group
            // made of the lists [x] and [y, z] gives VALUES (x, y, z).
            string ValuesFunctionString(AtlValueGroup value)
            {
                var valueFunctionString = new List<string>();
                foreach (var item in value.Nodes.Select(expr => expr.Nodes.Select(node => node.RawExpressionText)))
                {
                    valueFunctionString.AddRange(item);
                }
                var combinedString = string.Join(", ", valueFunctionString);
                return $"VALUES ({combinedString})";
            }
        }

        protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
        {
            VerifyColumnsAndGroups(script);
            VerifyGroupMappings(script);
            script.CheckForDuplicates(Columns.Nodes);
            VerifyColumnNames(script);
            VerifyValueCounts(script);
            VerifyExpressions(script, previousCommand);
        }

        private void VerifyColumnsAndGroups(AtlScript script)
        {
            // Reports an error when there are fewer than two output columns, or when the first
            // expression list of the first group holds two or fewer expressions. With no groups
            // the count is 0, so this error is also raised.
            if (Columns.Nodes.Count < 2 || GetFirstGroupNodeCount() <= 2)
            {
                script.AddError(Columns.TextRange, Localizable.Messages.CantAllowInvalidStackColumnsCount.Text);
            }
        }

        private int GetFirstGroupNodeCount()
        {
            // The null-conditional chain yields 0 when there is no group, or when the first group
            // has no expression list.
            return ValueGroups.Nodes.FirstOrDefault()?.Nodes.FirstOrDefault()?.Nodes.Count ?? 0;
        }

        private void VerifyGroupMappings(AtlScript script)
        {
            // The check reads only GroupMappings and never counts the groups themselves.
            if (GroupMappings < 2)
            {
                // With no value groups the error is reported on the columns instead.
                var firstGroup = ValueGroups.Nodes.FirstOrDefault();
                if (firstGroup == null)
                {
                    script.AddError(Columns.TextRange, Localizable.Messages.InputCountEqualsToOutputStack.Text);
                    return;
                }
                var range = firstGroup.ValueRange;
                script.AddError(range, Localizable.Messages.InputCountEqualsToOutputStack.Text);
            }
        }

        private void VerifyColumnNames(AtlScript script)
        {
            Columns.Nodes.ForEach(column => script.VerifyIfValidElementName(column.Name));
        }

        private void VerifyValueCounts(AtlScript script)
        {
            // Each group must hold in total as many expressions as there are output columns,
            // summed across all its lists by GetValueCount. With 2 columns, a group of [x] and [y]
            // passes (1 + 1 = 2), while [x, y, z] reports an error on that group's ValueRange.
            var columnsCount = Columns.Nodes.Count;
            ValueGroups
                .Nodes.Where(value => GetValueCount(value) != columnsCount)
                .ForEach(value => { script.AddError(value.ValueRange, Localizable.Messages.InputCountEqualsToOutputStack.Text); });
        }

        /// <summary>
        /// Every expression in every list of every group is checked against the previous command's
        /// info.
        /// </summary>
        private void VerifyExpressions(AtlScript script, AtlCommandInfo previousCommand)
        {
            ValueGroups.Nodes
                .SelectMany(item => item.Nodes)
                .SelectMany(item => item.Nodes)
                .ForEach(expression => script.VerifyExpression(this, expression, previousCommand));
        }

        private static int GetValueCount(AtlValueGroup value)
        {
            return value.Nodes.Sum(node => node.Nodes.Count);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append($"Stack on columns");
            var convertedGrid = ConvertGridToPreviouslySelectedColumns();
            builder.Append($" {string.Join(", ", convertedGrid)}");
            return builder.ToString();
        }

        /// <summary>
        /// Walks the expression lists of all groups in order. The first list with more than one
        /// expression adds its index-0 expression once, then every list adds its expressions from
        /// index 2 on. For example, the lists [a, b, c] and [d, e, f, g] give a, c, f, g.
        /// </summary>
        private List<string> ConvertGridToPreviouslySelectedColumns()
        {
            List<string> previouslySelectedRows = new List<string>();
            var rows = ValueGroups.Nodes.SelectMany(row => row.Nodes);

            // Becomes true once an index-0 expression has been taken, so only one list contributes
            // its first expression.
            var isFirstIteration = false;
            foreach (AtlSelectedExpressions node in rows)
            {
                if (!isFirstIteration && node.Nodes.Count > 1)
                {
                    previouslySelectedRows.Add(node.Nodes[0].RawExpressionText);
                    isFirstIteration = true;
                }

                AddNodeExpressions(previouslySelectedRows, node);
            }

            return previouslySelectedRows;
        }

        /// <summary>
        /// Index 0 and index 1 are never added here, so a list of two or fewer expressions adds
        /// nothing.
        /// </summary>
        private void AddNodeExpressions(List<string> previouslySelectedRows, AtlSelectedExpressions node)
        {
            if (node.Nodes.Count == 3)
            {
                previouslySelectedRows.Add(node.Nodes[2].RawExpressionText);
                return;
            }
            for (var i = 2; i < node.Nodes.Count; i++)
            {
                previouslySelectedRows.Add(node.Nodes[i].RawExpressionText);
            }
        }
    }
}
