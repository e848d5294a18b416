/*
 * Specializes the unstack base for sequence grouping. The input is sorted and split into a fixed
 * number of groups, taken from the command and converted to an integer. Each source column is
 * mapped once per group, and the action is added to the dataflow.
 */
using System;
using System.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class AtlUnstackSequenceBuilder : AtlUnstackBuilder
    {
        public AtlUnstackSequenceBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var commandUnstackSequence = (AtlUnstackSequence)Command;
            var source = context.CurrentAction;
            var denormalize = base.OnBuild(context);
            var denormalizeDetails = (DataflowItemDataDenormalize)denormalize.ItemData;
            var groupCount = Convert.ToInt32(commandUnstackSequence.GroupCount.Value);

            denormalizeDetails.NumberOfGroups = groupCount;
            denormalizeDetails.SortInput = true;

            var columnIndex = commandUnstackSequence.Keys.Nodes.Count;

            // With no declared outputs, each group adds its own copies of the columns with its
            // 1-based number as a suffix, e.g. 2 groups of Amt give Amt_1 and Amt_2.
            for (int i = 0; i < groupCount; i++)
            {
                if (commandUnstackSequence.Output == null)
                {
                    // Copied into a local so the lambda captures this iteration's value rather
                    // than the shared loop variable.
                    var outputColumnIndex = i;
                    denormalizeDetails.Layout.Fields.AddRange(commandUnstackSequence.Columns.Nodes
                        .Select(output => GetNewField(new(new AeIdentifier($"{output.Name.Token}_{outputColumnIndex + 1}")))));
                }

                var outputColumnList = denormalizeDetails.Layout.Fields.GetNames();
                // Inbound group metadata is named Input_Group1, Input_Group2 and so on.
                var meta = denormalizeDetails.InboundMeta.Referenced[$"{"Input"}_{"Group"}{i + 1}"].Name;

                // columnIndex starts past the keys and keeps rising across groups, so group n maps
                // to the nth block of output names.
                commandUnstackSequence.Columns.Nodes.ForEach(column =>
                    context.MapBuilder.AddMap(source, denormalize, column.Name.Token ?? "",
                        $"{meta}.{outputColumnList.ElementAt(columnIndex++)}"));
            }

            context.Dataflow.Actions.Add(denormalize);

            return denormalize;
        }
    }
}
