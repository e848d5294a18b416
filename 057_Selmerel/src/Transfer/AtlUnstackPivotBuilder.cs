/*
 * Specializes the unstack base for pivoting on values. Each listed driver value forms one group of
 * output columns, and every source column is mapped once per driver value into that group. The
 * pivot column is mapped to PivotAndKeys.PivotValue, and the action is added to the dataflow.
 */
using System.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class AtlUnstackPivotBuilder : AtlUnstackBuilder
    {
        public AtlUnstackPivotBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var commandUnstackPivot = (AtlUnstackPivot)Command;
            var source = context.CurrentAction;
            var denormalize = base.OnBuild(context);
            var denormalizeDetails = (DataflowItemDataDenormalize)denormalize.ItemData;

            denormalizeDetails.DenormalizeType = DenormalizeType.PivotValueBased;

            // Output names after the keys are used in order. The counter starts past the key
            // fields and rises by one for each mapped column across all driver values. E.g. 2
            // keys, columns Qty and Price, and drivers East and West map to layout positions 2,3
            // and then 4,5.
            var columnIndex = commandUnstackPivot.Keys.Nodes.Count;
            var driverValues = commandUnstackPivot.DriverValues.Nodes.ToList();

            denormalizeDetails.PivotFieldValues.AddRange(driverValues.Select(pivot => pivot.Constant.Value.ToString()));

            foreach (var constant in driverValues)
            {
                var driverValueString = constant.Constant.Value.ToString();
                var meta = string.Empty;

                try
                {
                    // Looks up the inbound group named after the driver value, with spaces turned
                    // into underscores. It tries a double-underscore prefix first. If that lookup
                    // throws, it tries the single-underscore name, and a failure there propagates.
                    meta = denormalizeDetails.InboundMeta.Referenced[$"Input__{driverValueString.Replace(' ', '_')}"].Name;
                }
                catch
                {
                    meta = denormalizeDetails.InboundMeta.Referenced[$"Input_{driverValueString.Replace(' ', '_')}"].Name;
                }

                // Column names are generated only when no output list was declared, as driver
                // value plus column name, e.g. East and Qty give EastQty.
                if (commandUnstackPivot.Output == null)
                {
                    denormalizeDetails.Layout.Fields.AddRange(commandUnstackPivot.Columns.Nodes?
                        .Select(output => GetNewField(new(new AeIdentifier(driverValueString + output.Name.Token)))));
                }

                // Names are reread after each driver's fields are added, so ElementAt sees them.
                var outputColumnList = denormalizeDetails.Layout.Fields.GetNames();

                commandUnstackPivot.Columns.Nodes?.ForEach(column =>
                    context.MapBuilder.AddMap(source, denormalize, column.Name.Token ?? "",
                        $"{meta}.{outputColumnList.ElementAt(columnIndex++)}"));
            }

            context.MapBuilder.AddMap(source, denormalize, commandUnstackPivot.Pivot.Name.Token ?? "", "PivotAndKeys.PivotValue");
            context.Dataflow.Actions.Add(denormalize);

            return denormalize;
        }
    }
}
