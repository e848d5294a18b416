/*
 * Keeps columns and groups of expressions in step: each group holds one expression per column, and
 * the expression at position i belongs to Columns[i]. Adding or removing a column changes every
 * group at that same position. New groups are filled with empty-identifier expressions, one per
 * current column. UpdateGroupExpression replaces a single cell, addressed by a 1-based group
 * number and a row index.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using SharpCifs.Util.Sharpen;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepStackUnstack
{
    public class InputOutputProperties
    {
        public readonly List<List<AtlExpression>> GroupsOfExpressions;
        public readonly List<AtlColumn> Columns;
        public readonly IFlowItemData Action;

        public InputOutputProperties()
        {
            GroupsOfExpressions = new List<List<AtlExpression>>();
            Columns = new List<AtlColumn>();
            Action = new DataflowItemDataNormalize();
        }

        public InputOutputProperties(List<List<AtlExpression>> groupsOfExpressions, List<AtlColumn> columns, IFlowItemData action)
        {
            GroupsOfExpressions = groupsOfExpressions;
            Columns = columns;
            Action = action;
        }

        public void RemoveColumnAtIndex(int index)
        {
            // An index outside Columns throws before any group is touched.
            Columns.RemoveAt(index);

            foreach (var expression in GroupsOfExpressions)
                expression.RemoveAt(index);
        }

        public void AddNewColumnWithNewName(string columnName)
        {
            AtlColumn BuildAtlColumn()
            {
                return new AtlColumn(columnName)
                {
                    DataType = new AtlDataType(DataType.String)
                };
            }

            AtlExpression BuildAtlExpression()
            {
                return new AtlExpression(new AeIdentifier(string.Empty));
            }

            void AddEmptyExpressionsToValueGroups()
            {
                // One expression instance is built and added to every group, so all groups share
                // that object for the new column.
                var expression = BuildAtlExpression();
                foreach (var expressions in GroupsOfExpressions) 
                    expressions.Add(expression);
            }
            
            Columns.Add(BuildAtlColumn());
            AddEmptyExpressionsToValueGroups();
        }
        
        public void AddEmptyExpressionListToGroups()
        {
            var expressions = new List<AtlExpression>();

            // With no columns, the new group is an empty list.
            for (int i = 0, count = Columns.Count; i < count; i++)
            {
                var expression = new AtlExpression(new AeIdentifier(string.Empty));
                expressions.Add(expression);
            }

            GroupsOfExpressions.Add(expressions);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when there are no groups.
        /// </summary>
        public void RemoveLastExpressionGroup() => GroupsOfExpressions.RemoveAt(GroupsOfExpressions.Count - 1);

        public void UpdateGroupExpression(int controlIndex, int rowIndex, string cellValue)
        {
            // controlIndex is 1-based, so 0 and negative values are ignored. For example,
            // controlIndex 2 with rowIndex 3 replaces GroupsOfExpressions[1][3].
            if (controlIndex < 1)
                return;

            var expressions = GroupsOfExpressions[controlIndex - 1];

            var identifier = new AeIdentifier(cellValue);
            var expression = new AeFunction(identifier, new AeExpression[0]);

            expressions[rowIndex] = new AtlExpression(expression.Left);
        }
    }
}
