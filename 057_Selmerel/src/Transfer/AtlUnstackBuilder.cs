/*
 * Shared base for unstack commands. It creates a Denormalize action and adds each key column to
 * the action's layout and key list. Each key is also mapped from the current action to
 * PivotAndKeys.<key>. Declared output columns follow the keys in the layout. The pivot and
 * sequence subclasses call this first, add their own details, and then add the action to the
 * dataflow; this base does not add it.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer
{
    internal abstract class AtlUnstackBuilder : AtlCommandFlowBuilder
    {
        protected AtlUnstackBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var commandUnstack = (AtlUnstackBase)Command;
            var denormalize = context.CreateAction("Denormalize", context.GetUniqueActionNameFromActionNameProvider(typeof(AtlUnstackBase)));
            var source = context.CurrentAction;
            var denormalizeDetails = (DataflowItemDataDenormalize)denormalize.ItemData;

            foreach (var key in commandUnstack.Keys.Nodes)
            {
                denormalizeDetails.Layout.Fields.Add(GetNewField(key));
                denormalizeDetails.KeyFieldNames.Add(key.Name.Token);
                context.MapBuilder.AddMap(source, denormalize, key.Name.Token, $"PivotAndKeys.{key.Name.Token}");
            }

            // With no declared outputs the layout holds only the keys.
            if (commandUnstack.Output.Nodes.Count == 0)
            {
                return denormalize;
            }

            var outputColumns = commandUnstack.Output.Nodes;
            denormalizeDetails.Layout.Fields.AddRange(outputColumns.Select(output => GetNewField(output)));

            return denormalize;
        }

        /// <summary>
        /// Columns without a declared type default to String.
        /// </summary>
        protected static RecordField GetNewField(AtlColumn column)
        {
            return new RecordField
            {
                Name = column.Name.Token,
                DataType = column.DataType?.Type ?? DataType.String
            };
        }
    }
}
