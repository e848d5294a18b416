/*
 * Turns an ATL join command into a relational Join action that combines the current dataset's last
 * action (the left input) with a second data source (the right input). Columns from both inputs
 * are copied into the join, and the right columns are placed after all left columns. The ATL key
 * pairs become join keys, and each right key is renamed to the field name at its shifted position
 * in the join layout. The join type is then set, and the action is added to the context, which
 * updates the current dataset.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds a join flow from ATL script.
    /// </summary>
    /// <seealso cref="AtlCommandFlowBuilder"/>
    internal class AtlJoinBuilder : AtlCommandFlowBuilder
    {
        /// <summary>
        /// Represents a new instance of an Join flow operation builder.
        /// </summary>
        /// <param name="command">The <see cref="AtlCommand"/> being built to its corresponding <see cref="FlowDocumentItemAction"/>.</param>
        public AtlJoinBuilder(AtlCommand command)
            : base(command)
        {

        }

        /// <summary>
        /// Builds a <see cref="FlowDocumentItemAction"/> from a parse tree.
        /// </summary>
        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlJoin)Command;

            var left = context.CurrentDataset.CurrentAction;
            var right = GetDatasource(context, command.DataSource);

            var join = context.CreateAction("Join", context.GetUniqueActionNameFromActionNameProvider(command));

            context.CopyElements(left, join, null);
            context.CopyElements(right, join, null);

            // Built before the mapping loops because UpdateJoinKeysInNewLayout rewrites the
            // RightKey of these objects in place while the right columns are mapped.
            var joinKeys = command.JoinKeys.Nodes.Select(item =>
                new JoinMergeKey { LeftKey = item.LeftSelectedKey.Column.Name.Token, RightKey = item.RightSelectedKey.Column.Name.Token }).ToArray();

            // Translates the four supported ATL join types one to one; any other value throws an
            // AtlException with a localized message naming the type.
            RelationalJoinType GetRelationalJoinType(AtlJoinType joinType)
            {
                return joinType switch
                {
                    AtlJoinType.FullOuter => RelationalJoinType.FullOuter,
                    AtlJoinType.Inner => RelationalJoinType.Inner,
                    AtlJoinType.LeftOuter => RelationalJoinType.LeftOuter,
                    AtlJoinType.RightOuter => RelationalJoinType.RightOuter,
                    _ => throw new AtlException(string.Format(Messages.InvalidJoinType.Text, joinType.GetDescription()))
                };
            }

            var joinItemData = (DataflowItemDataRelationalJoin)join.ItemData;
            // Both inputs are flagged for sorting.
            joinItemData.SortLeftInput = joinItemData.SortRightInput = true;

            // Left columns keep their positions: left element i maps to join field i.
            for (var i = 0; i < left.OutboundMeta.Elements.Count; i++)
            {
                var map = context.MapBuilder.BuildMapByIndex(left, join, i, i);
                context.Dataflow.Maps.Add(map);
            }

            // offset right mappings on the join
            for (var i = 0; i < right.OutboundMeta.Elements.Count; i++)
            {
                var element = right.OutboundMeta.Elements[i];
                UpdateJoinKeysInNewLayout(command, i, element);
                // Right element i lands at join field i plus the number of left columns, e.g. with
                // 3 left and 2 right columns, right 0 goes to join 3 and right 1 goes to join 4.
                var map = context.MapBuilder.BuildMapByIndex(
                    right,
                    join,
                    i,
                    i + left.OutboundMeta.Elements.Count);

                context.Dataflow.Maps.Add(map);
            }

            joinItemData.JoinType = GetRelationalJoinType(command.JoinType);
            // Added only after the loop so the keys carry the names rewritten by
            // UpdateJoinKeysInNewLayout.
            joinItemData.JoinKeys.AddRange(joinKeys);

            context.AddActionAndUpdateDataset(command, join);
            // The join is registered through AddActionAndUpdateDataset above; null is returned
            // instead of the action.
            return null;

            #region local methods

            // Matches join keys to ATL key pairs by index j. For every pair whose right column
            // name equals this right element's name, the RightKey is replaced with the name the
            // join layout holds at the shifted position. The rewrite happens only while RightKey
            // still equals the element name.
            void UpdateJoinKeysInNewLayout(AtlJoin atlJoin, int rightIndex, IMetaElement rightElement)
            {
                var joinKeysCount = atlJoin.JoinKeys.Nodes;

                for (int j = 0; j < joinKeysCount.Count; j++)
                {
                    var atlKey = joinKeysCount.GetAtOrDefault(j);
                    // Indexes with no key node are skipped.
                    if (atlKey == null) continue;
                    var destinationKeyCandidate = atlKey.RightSelectedKey.Column.Name.Token;

                    if (destinationKeyCandidate.Equals(rightElement.Name))
                    {
                        var key = joinKeys.GetAtOrDefault(j);
                        if (key != null)
                        {
                            if (key.RightKey.Equals(rightElement.Name))
                            {
                                key.RightKey = joinItemData.Layout.Fields[rightIndex + left.OutboundMeta.Elements.Count].Name;
                            }
                        }
                    }
                }
            } 
            #endregion
        }
    }
}
