/*
 * Compares the actions of a Source and a Target data model and records table differences in the
 * inherited Diff. Actions found only in Target become deleted tables, and actions found only in
 * Source become added tables through Source.ActionToTable. Actions present in both are compared by
 * fields, indexes and foreign keys into a Modified TableDiff, which is kept only when IsModified
 * is true. Actions are matched by name, and fields by name plus UniqueId. When columns change,
 * field pairs from GetPairsForDataCopy are attached for copying data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer.DataModel.Schema;

public class SchemaModelToModelDiffBuilder : SchemaDiffBuilder
{
    public SchemaModelToModelDiffBuilder(ForwardEngineerContext options, IDataModelOperation operation)
        : base(options, operation)
    {
    }

    protected override void ItemsDeleted()
    {
        // A deleted table has no Source table to look up, so its TableInfo is rebuilt from the
        // target action's full name.
        Target.Model
            .Actions
            .Where(item => !Source.Model.Actions.ContainsEntity(item.Name))
            .Select(item => TableInfo.CreateFromFullName(item.Name))
            .ForEach(TableDeleted);
    }

    protected override void ItemsAdded()
    {
        Source.Model
            .Actions
            .Where(item => !Target.Model.Actions.ContainsEntity(item.Name))
            .Select(item => Source.ActionToTable[item.Name])
            .ForEach(TableAdded);
    }

    protected override void ItemsModified()
    {
        Source.Model
            .Actions
            .Where(item => Target.Model.Actions.ContainsEntity(item.Name))
            .ForEach(sourceAction =>
            {
                // Fetches the target counterpart using the source action's name and UniqueId, so
                // the two sides are read from the same logical action.
                Target.Model.Actions.TryGetEntity(sourceAction.Name, sourceAction.UniqueId, out FlowDocumentItemAction targetAction);

                var sourceLayout = Source.GetLayout(sourceAction.Name);
                var targetLayout = Target.GetLayout(targetAction.Name);
                var sourceTable = Source.ActionToTable[sourceAction.Name];
                var targetTable = Target.ActionToTable[targetAction.Name];

                var tableDiff = new TableDiff
                {
                    Name = sourceTable.SchemaTableName,
                    Source = sourceTable,
                    Target = targetTable,
                    DiffType = CompareDiffType.Modified
                };

                // Case-insensitive comparison in the current culture, so "Orders" against "orders"
                // is not a rename, but "Orders" against "Order" is.
                if (StringComparer.CurrentCultureIgnoreCase.Compare(sourceTable.SchemaTableName, targetTable.SchemaTableName) != 0)
                {
                    tableDiff.Renamed = true;
                }

                // The three comparisons all write into the same tableDiff, which is why IsModified
                // is checked only after all of them have run.
                ComputeFieldsDiff(sourceLayout, targetLayout, tableDiff);
                ComputeIndexesDiff(sourceAction, targetAction, tableDiff);
                ComputeForeignKeysDiff(sourceAction.Name, targetAction.Name, tableDiff);

                // Copy pairs are attached only when the column set changed, so a diff with only
                // index or foreign key changes carries none.
                if (tableDiff.Columns.Count > 0)
                {
                    tableDiff.InsertToTempPairs.AddRange(GetPairsForDataCopy(sourceAction.Name));
                }

                if (tableDiff.IsModified)
                {
                    Diff.Tables.Add(tableDiff);
                }
            });
    }

    private void ComputeIndexesDiff(FlowDocumentItemAction sourceAction, FlowDocumentItemAction targetAction, TableDiff tableDiff)
    {
        // Turns action names into their mapped tables so the base comparison can work on tables.
        var sourceTable = Source.ActionToTable[sourceAction.Name];
        var targetTable = Target.ActionToTable[targetAction.Name];
        base.ComputeIndexesDiff(sourceTable, targetTable, tableDiff);
    }
    
    private void ComputeForeignKeysDiff(string sourceActionName, string targetActionName, TableDiff tableDiff)
    {
        var sourceTable = Source.ActionToTable[sourceActionName];
        var targetTable = Target.ActionToTable[targetActionName];
        base.ComputeForeignKeysDiff(sourceTable, targetTable, tableDiff);
    }

    private void ComputeFieldsDiff(DbLayout sourceLayout, DbLayout targetLayout, TableDiff tableDiff)
    {
        // Enumerates DbFields but matches against the other layout's Fields by name and UniqueId.
        // A source field with no match becomes an added column, and a target field with no match
        // becomes a deleted column.
        sourceLayout.DbFields.Where(item => !targetLayout.Fields.TryGet(item.Name, item.UniqueId, out BaseField _))
            .ForEach(item => ColumnAdded(item, tableDiff));
        targetLayout.DbFields.Where(item => !sourceLayout.Fields.TryGet(item.Name, item.UniqueId, out BaseField _))
            .ForEach(item => ColumnDeleted(item, tableDiff));

        // Fields matched on both sides are always passed to ColumnModified, which decides whether
        // anything actually differs.
        sourceLayout.DbFields.Where(item => targetLayout.Fields.TryGet(item.Name, item.UniqueId, out BaseField _))
            .ForEach(sourceField =>
            {
                targetLayout.Fields.TryGet(sourceField.Name, sourceField.UniqueId, out BaseField targetBaseField);
                var targetField = (DbLayoutField)targetBaseField;

                ColumnModified(sourceField, targetField, tableDiff);
            });
    }

    protected override IEnumerable<SourceTargetPair> GetPairsForDataCopy(string sourceName)
    {
        // Without both models there is nothing to pair, so an empty sequence is returned.
        if (Source.Model == null || Target.Model == null)
        {
            return Array.Empty<SourceTargetPair>();
        }

        var sourceAction = Source.Model.Actions[sourceName];
        // The target action is resolved with the source name and the source action's UniqueId, the
        // same way ItemsModified does it.
        Target.Model.Actions.TryGetEntity(sourceName, sourceAction.UniqueId, out FlowDocumentItemAction targetAction);

        var sourceLayout = Source.GetLayout(sourceAction.Name);
        var targetLayout = Target.GetLayout(targetAction.Name);

        // Pairs are produced for fields present in both layouts, and for unmatched source fields
        // that carry a default value.
        return sourceLayout.DbFields
            .Where(item => targetLayout.Fields.TryGet(item.Name, item.UniqueId, out BaseField _) || !string.IsNullOrWhiteSpace(item.DefaultValue))
            .Select(sourceField =>
            {
                if (targetLayout.Fields.TryGet(sourceField.Name, sourceField.UniqueId, out BaseField targetBaseField))
                {
                    return new SourceTargetPair(sourceField, (DbLayoutField)targetBaseField);
                }
                
                if (string.IsNullOrWhiteSpace(sourceField.DefaultValue))
                {
                    return null;
                }
                
                return new SourceTargetPair(sourceField, null);
            })
            .Where(item => item != null);
    }
}
