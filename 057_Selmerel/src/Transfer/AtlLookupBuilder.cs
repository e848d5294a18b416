/*
 * Turns an ATL lookup command into dataflow actions that add lookup columns to the current rows.
 * CreateLookupAction builds the lookup from a file, a table or a shared library item. If the
 * lookup reports IsSingleProcessor, the rows only pass through a Passthru2 action. Otherwise a
 * left outer Join action combines the source with the lookup on temporary key copies, and those
 * temporary fields and their maps are removed again at the final passthru. In both paths, source
 * key columns are mapped into the lookup, and the requested lookup columns are added as fields on
 * the action that is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds a lookup flow from ATL script.
    /// </summary>
    /// <seealso cref="AtlCommandFlowBuilder"/>
    internal class AtlLookupBuilder : AtlCommandFlowBuilder
    {
        /// <summary>
        /// Represents a new instance of a lookup flow operation builder.
        /// </summary>
        /// <param name="command">The <see cref="AtlCommand"/> being built to its corresponding <see cref="FlowDocumentItemAction"/>.</param>
        public AtlLookupBuilder(AtlCommand command)
            : base(command)
        {
        }

        /// <summary>
        /// Builds a <see cref="FlowDocumentItemAction"/> from a parse tree.
        /// </summary>
        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlLookup)Command;
            // The action the rows come from; it is the left side of every map built below.
            var source = context.CurrentAction;
            var lookup = CreateLookupAction(context);

            return lookup.IsSingleProcessor
                ? BuildForSingleProcessor()
                : BuildForMultipleProcessors();

            #region local functions

            // For a single processor we only build a passthru action (i.e. no join is required)
            FlowDocumentItemAction BuildForSingleProcessor()
            {
                // The passthru starts with the source's layout; AddLookupColumnMaps then appends
                // the lookup columns to it.
                var passthru = context.CreateActionWithSameLayout(source, "Passthru2", context.GetUniqueActionNameFromActionNameProvider(command));
                context.MapBuilder.AddMaps(source, passthru);
                JoinOnKeys();
                AddLookupColumnMaps(lookup, passthru);

                // Only the lookup and the passthru are added here.
                context.Dataflow.Actions.Add(lookup);
                context.Dataflow.Actions.Add(passthru);

                return passthru;
            }

            FlowDocumentItemAction BuildForMultipleProcessors()
            {
                // Starts with the source layout, so the source columns are the left side of the
                // join.
                var join = context.CreateActionWithSameLayout(source, "Join", Strings.Join);
                context.MapBuilder.AddMaps(source, join);

                JoinOnKeys();
                AddLookupColumnMaps(lookup, join);
                // Must run before the passthru is created, so the temporary fields are in the join
                // layout that the passthru copies and RemoveTemporaryFields can find them.
                AddTemporaryKeyFields();
                SetJoinKeys();


                // Inherits the join layout, including the temporary key fields, which are stripped
                // right after the maps are added.
                var passthru = context.CreateActionWithSameLayout(join, "Passthru2", context.GetUniqueActionNameFromActionNameProvider(command));
                context.MapBuilder.AddMaps(join, passthru);
                RemoveTemporaryFields();

                context.Dataflow.Actions.Add(lookup);
                context.Dataflow.Actions.Add(join);
                context.Dataflow.Actions.Add(passthru);

                return passthru;

                // For each right-hand key column, a copy of the lookup column is added to the join
                // under the marker name, e.g. key column Id becomes TemporaryJoinKey + "_Id". A
                // map from the lookup column feeds it. The source field with the same name is left
                // untouched.
                void AddTemporaryKeyFields()
                {
                    var leftKeys = command.LookupKeys.Nodes.Select(item => item.RightSelectedKey.Column.Name.Token).ToArray();

                    leftKeys.ForEach(columnName =>
                    {
                        var column = lookup.OutboundMeta.Elements[columnName];
                        var newField = context.AddField(column, join);
                        newField.Name = Strings.TemporaryJoinKey + "_" + columnName;

                        context.MapBuilder.AddMap(lookup, join, columnName, newField.Name);
                    });
                }

                void SetJoinKeys()
                {
                    // Pairs each source key column (the left selected key) with the temporary copy
                    // of the matching lookup key, using the same naming as AddTemporaryKeyFields.
                    var joinKeys = command.LookupKeys.Nodes.Select(item => new JoinMergeKey
                    {
                        LeftKey = item.LeftSelectedKey.Column.Name.Token,
                        RightKey = Strings.TemporaryJoinKey + "_" + item.RightSelectedKey.Column.Name.Token
                    }).ToArray();

                    var joinItemData = (DataflowItemDataRelationalJoin)join.ItemData;
                    joinItemData.SortLeftInput = joinItemData.SortRightInput = true;
                    joinItemData.JoinKeys.AddRange(joinKeys);
                    // Left outer join keeps every source row, including rows with no matching
                    // lookup row.
                    joinItemData.JoinType = RelationalJoinType.LeftOuter;
                }

                // Removes, by substring match on the marker, the temporary fields from the
                // passthru layout. It also removes every dataflow map whose Start contains the
                // marker, which covers the join-to-passthru maps of those fields.
                void RemoveTemporaryFields()
                {
                    var itemData = (DataflowItemDataPassthrough2)passthru.ItemData;

                    var fieldNamesToBeRemoved = itemData.Layout.Fields
                        .Cast<RecordField>()
                        .Where(item => item.Name.Contains(Strings.TemporaryJoinKey))
                        .Select(item => item.Name)
                        .ToList();

                    fieldNamesToBeRemoved.ForEach(name => itemData.Layout.Fields.Remove(name));

                    var mapsToBeRemoved = context.Dataflow.Maps
                        .Where(item => item.Start.Contains(Strings.TemporaryJoinKey))
                        .ToList();

                    mapsToBeRemoved.ForEach(item => context.Dataflow.Maps.Remove(item));
                }
            }

            void JoinOnKeys()
            {
                // Despite the names, leftKeys holds the lookup-side (right selected) column names
                // and rightKeys holds the source-side (left selected) names; both arrays follow
                // node order, so index i pairs them.
                var leftKeys = command.LookupKeys.Nodes.Select(item => item.RightSelectedKey.Column.Name.Token).ToArray();
                var rightKeys = command.LookupKeys.Nodes.Select(item => item.LeftSelectedKey.Column.Name.Token).ToArray();

                var atlKeyCount = command.LookupKeys.Nodes;
                for (var i = 0; i < atlKeyCount.Count; i++)
                {
                    // Maps source column rightKeys[i] into lookup column leftKeys[i], feeding each
                    // key value into the lookup.
                    context.MapBuilder.AddMap(source, lookup, rightKeys[i], leftKeys[i]);
                }
            }

            // For each requested column name, a field copied from the source action's element is
            // added to the target, and a map from the column to the new field's name is added.
            void AddLookupColumnMaps(FlowDocumentItemAction sourceAction, FlowDocumentItemAction targetAction)
            {
                command.Columns.Nodes.ForEach(columnName =>
                {
                    var columnAlias = columnName.Name.Token;

                    var column = sourceAction.OutboundMeta.Elements[columnAlias];
                    var columnField = context.AddField(column, targetAction);

                    context.MapBuilder.AddMap(sourceAction, targetAction, columnAlias, columnField.Name);
                });
            }
            #endregion
        }
        /// <summary>
        /// Chooses how the lookup action is built from the type of the command's source; an
        /// unsupported source throws a localized TransferException.
        /// </summary>
        private FlowDocumentItemAction CreateLookupAction(AtlFlowBuilderContext context)
        {
            var command = (AtlLookup)Command;
            FlowDocumentItemAction lookup;

            switch (command.Source)
            {
                case AtlReadFromFile file:
                    lookup = BuildFileLookupAction(context, file);
                    break;
                case AtlReadFromTable table:
                    lookup = BuildTableLookupAction(context, table);
                    break;
                case AtlReadFromSource source:
                    // for old library items
                    lookup = context.SharedItemsManager
                        .GetSharedLookupActionByRelativePath(
                            source.SharedAction.Token,
                            source.SharedAction.TextRange)
                        .CloneWithXmlSerialization();

                    // The name is made unique among the dataflow's actions so the shared item can
                    // be used more than once.
                    lookup.Name = context.Dataflow.Actions.GetUniqueName(lookup.Name);
                    lookup.Name = lookup.Name;
                    break;
                default:
                    throw new TransferException(Messages.SourceIsNotSupportedForLookup.Text);
            }

            return lookup;
        }

        #region Build Table Lookup

        private static FlowDocumentItemAction BuildTableLookupAction(AtlFlowBuilderContext context,
            AtlReadFromTable table)
        {
            // The action name is DBLookup_ plus the table name, made unique among existing
            // actions.
            var currentAction = new FlowDocumentItemAction(
                "DBLookup", context.Dataflow.Actions.GetUniqueName($"DBLookup_{table.Table.Name}"));

            var itemData = (DataflowItemDataDbLookupMap)currentAction.ItemData;
            // Static cache that is filled when the lookup starts.
            itemData.CacheType = LookupCacheType.Static;
            itemData.LoadType = LookupCacheLoadType.LoadAtStart;

            context.SetSharedConnection(itemData, table.Connection);

            // Schema is null when the script names no schema.
            var tableInfo = new TableInfo(table.Table.Name.Token, table.Table.Schema?.Token);
            itemData.TableInfo = tableInfo;

            return currentAction;
        }

        #endregion

        #region Build File Lookup

        private static FlowDocumentItemAction BuildFileLookupAction(AtlFlowBuilderContext context,
            AtlReadFromFile file)
        {
            // Null when the path has no computed value.
            var valuePath = (file.FileInfo.FilePath.ComputedValue)?.ToString();
            var filename = FilePath.GetFileNameWithoutExtension(valuePath);
            var currentAction = new FlowDocumentItemAction(
                "FileLookup", context.Dataflow.Actions.GetUniqueName($"FileLookup_{filename}"));

            var itemData = (DataflowItemDataFileLookupMap)currentAction.ItemData;

            // Must run after LookupFileType is set, because each branch checks it. The sheet is
            // set only for Excel with a computed worksheet value. Each delimiter is set only for
            // delimited files and only when the script supplies it; otherwise the item data keeps
            // its existing value.
            void SetReaderOptions()
            {
                if (itemData.LookupFileType == LookupFileType.Excel
                    && file.FileInfo is AtlExcelFileInfo excelFileInfo
                    && excelFileInfo.Worksheet?.ComputedValue is { } worksheet)
                {
                    itemData.Sheet = worksheet.ToString();
                }

                if (itemData.LookupFileType == LookupFileType.Delimited
                    && file.FileInfo is AtlDelimitedFileInfo delimitedFileInfo
                    && delimitedFileInfo.FileDelimiters is not null)
                {
                    var rowDelimiter = delimitedFileInfo.FileDelimiters.GetRowDelimiterValue();
                    var delimiter = delimitedFileInfo.FileDelimiters.GetColumnDelimiterValue();

                    if (rowDelimiter is not null)
                        itemData.RecordDelimiter = rowDelimiter;

                    if (delimiter is not null)
                        itemData.FieldDelimiter = delimiter;
                }
            }

            var fileType = valuePath.GetFileType();
            itemData.FilePath.SetPath(valuePath, true);

            // The layout comes from the source layout provider for this file's read info, passes
            // through CloneWithXmlSerialization, and is renamed to the action name.
            var layout = context.SharedItemsManager
                .SourceLayoutProvider.GetFileLayout(file.FileInfo.GetFileReadInfo()).CloneWithXmlSerialization();
            layout.Name = currentAction.Name;
            // Any file type that is not Excel is treated as delimited.
            itemData.LookupFileType = fileType.IsExcelFile() ? LookupFileType.Excel : LookupFileType.Delimited;
            SetReaderOptions();

            itemData.Layout = (BaseLayout)layout;
            context.SetParameterValues(itemData, file);

            return currentAction;
        }

        #endregion
    }
}
