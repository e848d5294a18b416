/*
 * Turns the stack editor's grid into an AtlStack command and turns a saved AtlStack back into grid
 * rows. BuildControl takes the command's meta and value groups, fills the editor and keeps the
 * command info. CurrentCommandInstance later asks the editor for value groups and works out output
 * columns. Their types come from the dataset meta's elements: typed repeat columns, then a
 * Category column, then one or more value columns. ConvertGridToPreviouslySelectedColumns goes the
 * other way. It reads leading unquoted nodes as Repeat fields, quoted nodes as category literals
 * and the nodes after them as Stack fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using SharpCifs.Util.Sharpen;

namespace Selmerel.TransferFlowUI
{
    public class DataPrepStackCommandControl : DataPrepBaseControlWPF
    {
        /// <summary>
        /// Tells the base control which editor type to create. StackEditorControl relies on the
        /// created editor being this type.
        /// </summary>
        protected override Type EditorControlType =>
            typeof(StackPropertiesControlWPF);

        /// <summary>
        /// A direct cast, so it throws InvalidCastException if the base holds an editor of another
        /// type.
        /// </summary>
        StackPropertiesControlWPF StackEditorControl => (StackPropertiesControlWPF)editorControl;

        /// <summary>
        /// Rebuilt from the grid on every read, so two reads give separate command objects.
        /// </summary>
        public override AtlCommand CurrentCommandInstance =>
            BuildCurrentCommandInstance();

        /// <summary>
        /// Set at the end of BuildControl. Column typing reads Dataset.Meta from here, and each
        /// type falls back to Any while it is null.
        /// </summary>
        AtlCommandInfo DataPrepCommandInfo { get; set; }

        private DataflowItemDataNormalize PrivateItemData { get; set; } = new DataflowItemDataNormalize();

        /// <summary>
        /// Leaves the editor untouched when the command is not an AtlStack. The meta is given to
        /// the editor before the saved rows are converted and set.
        /// </summary>
        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            var command = commandInfo.Command as AtlStack;

            void SetItemData()
            {
                // Only called after the null check below, which is what makes the null-forgiving
                // access on command hold.
                PrivateItemData = new DataflowItemDataNormalize
                {
                    Layout = new RecordLayout(commandInfo.Meta),
                    Name = command!.CommandName
                };
            }

            if (command == null) return;

            UpdateAddPropertiesControlColumnMeta(commandInfo.Meta);

            SetItemData();

            StackEditorControl.PreviouslySelectedColumns = ConvertGridToPreviouslySelectedColumns(command.ValueGroups);
            DataPrepCommandInfo = commandInfo;
        }

        private void UpdateAddPropertiesControlColumnMeta(IMetaObject metaObject)
        {
            StackEditorControl.SetExpressionMeta(metaObject);
        }

        private List<AtlValueGroup> CommandValueGroupsToList()
        {
            List<AtlValueGroup> atlValueGroupRows = new List<AtlValueGroup>();

            // If the editor, grid or Items is null, the lifted comparison is false and control
            // falls through instead of returning here.
            if (StackEditorControl?.LayoutGrid?.Items?.Count <= 0)
                return atlValueGroupRows;

            int countOfDistinctCategories = 1;

            List<string> distinctValues = new List<string>();

            // When CheckDistinctCategories reports true, groups are built for all distinct
            // categories. Otherwise the distinct values it returned are passed on to build the
            // groups.
            if (
                StackEditorControl?.CheckDistinctCategories(out countOfDistinctCategories, out distinctValues) == true
            )
                atlValueGroupRows = StackEditorControl?.GenerateValueGroupsForAllDistinctCategories();
            else
                atlValueGroupRows =
                    StackEditorControl?.GenerateValueGroupsForDistinctCategories(distinctValues);

            return atlValueGroupRows;
        }

        private AtlCommand BuildCurrentCommandInstance()
        {
            // An empty grid yields AtlNullCommand instead of a stack with no columns.
            if (StackEditorControl?.LayoutGrid?.Items?.Count <= 0)
                return new AtlNullCommand();

            // The value groups are built first because the per-category column typing in
            // BuildAtlStack reads them.
            var atlValueGroupRows = CommandValueGroupsToList();

            AtlStack BuildAtlStack(List<AtlValueGroup> valueGroups)
            {
                int countOfDistinctCategories = 1;

                List<string> distinctValues = new List<string>();

                var repeatColumns = new List<AtlExpression>();

                if (StackEditorControl?.LayoutGrid?.Items?.Count >= 0)
                    repeatColumns = StackEditorControl.AddDefaultRepeatColumns();

                var columns = new List<AtlColumn>();

                // This repeats the same distinct-category check as CommandValueGroupsToList, so
                // the column layout follows the same branch as the value groups.
                if (
                    StackEditorControl?.CheckDistinctCategories(
                        out countOfDistinctCategories, out distinctValues
                    ) == true
                )
                    columns = GenerateColumnsForAllDistinctCategories(repeatColumns);
                else
                    columns = GenerateColumnsForDistinctCategories(repeatColumns,
                        countOfDistinctCategories,
                        valueGroups, distinctValues);

                return new AtlStack(columns, atlValueGroupRows);
            }

            return BuildAtlStack(atlValueGroupRows);
        }

        /// <summary>
        /// Strips every double quote, so a saved category node "Q1" with its quotes becomes Q1 for
        /// display.
        /// </summary>
        private string RemoveAdditonalCharacterFromCategory(string text)
        {
            if (text.Contains('"'))
            {
                return text.Replace("\"", "");
            }

            return text;
        }

        public override bool isPanelValid()
        {
            return StackEditorControl.IsStackGridValid();
        }

        /// <summary>
        /// Returns the type of the first element whose name matches exactly (case-sensitive). An
        /// unknown name gives Any.
        /// </summary>
        private DataType GetColumnDataType(IMetaElement[] elements, string columnName)
        {
            foreach (var element in elements)
            {
                if (element.Name == columnName)
                {
                    return element.DataType;
                }
            }

            return DataType.Any;
        }

        /// <summary>
        /// Collects the types of the elements that no repeat column names, matched exactly on raw
        /// expression text. These are the columns being stacked.
        /// </summary>
        private List<DataType> FillDataTypeListWithElements(IMetaElement[] elements,
            List<AtlExpression> repeatColumns)
        {
            List<DataType> temp = new List<DataType>();

            foreach (var element in elements)
            {
                if (repeatColumns.FirstOrDefault(x => x.RawExpressionText == element.Name) == null)
                {
                    temp.Add(element.DataType);
                }
            }

            return temp;
        }

        /// <summary>
        /// Works out the type of the single stacked value column. Example: elements Id:Integer,
        /// A:Real, B:Integer with repeat column Id leave [Real, Integer]. The types differ but are
        /// all numeric, so the result is Real. A single kept type, or all kept types the same, is
        /// returned as is.
        /// </summary>
        private DataType ColumnDataTypeChecking(IMetaElement[] elements, List<AtlExpression> repeatColumns)
        {
            var temp = FillDataTypeListWithElements(elements, repeatColumns);

            if (temp.Count == 1 || AreAllElementsSame(temp))
            {
                return temp.FirstOrDefault();
            }

            if (temp.All(s => s == DataType.Real || s == DataType.Integer))
            {
                return DataType.Real;
            }
            
            if (temp.All(s => s == DataType.Real || s == DataType.Integer))
            {
                return DataType.Real;
            }
            
            if (temp.All(s => s == DataType.Integer))
            {
                return DataType.Integer;
            }
            
            // The count here includes the repeat columns, not just the kept types. Lists that
            // reach NonCompatibleDataTypes are not all numeric, so they come out as String.
            if (temp.Distinct().Count() == elements.Count())
            {
                return DataType.Any;
            }

            return NonCompatibleDataTypes(temp);
        }

        /// <summary>
        /// Type of a value column whose sources differ: numbers widen to Double, any other mix is
        /// held as String, and no source at all gives Object.
        /// </summary>
        private DataType NonCompatibleDataTypes(List<DataType> list)
        {
            // Also reached from GetColumnDataTypeForCategories when no node types were gathered.
            if (list.Count == 0)
                return DataType.Any;

            return list.All(s => s == DataType.Real || s == DataType.Integer)
                ? DataType.Real
                : DataType.String;
        }

        /// <summary>
        /// An empty list counts as not all the same, so callers fall to their fallback branch. A
        /// single item counts as all the same.
        /// </summary>
        private bool AreAllElementsSame(List<DataType> list)
        {
            if (list.Count == 0)
                return false;

            var firstElement = list[0];

            for (int i = 1; i < list.Count; i++)
            {
                if (list[i] != firstElement)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Types a category's value column from the first expression of the value group only. Any
        /// if there is no group or no meta.
        /// </summary>
        private DataType GetColumnDataTypeForCategories(IMetaElement[] elements
            , AtlValueGroup valueGroup, int numberOfRepeatColumns)
        {
            if (valueGroup != null && elements.Count() > 0)
            {
                List<DataType> temp = new List<DataType>();

                // Starting at -1 skips numberOfRepeatColumns + 1 nodes: the repeat nodes plus the
                // category node after them. With 2 repeat columns, nodes 0–2 are skipped and
                // typing starts at node 3.
                int i = -1;

                var rawExpressions = valueGroup?.Nodes?.FirstOrDefault()?.Nodes;

                for (int j = 0; j < rawExpressions?.Count; j++)
                {
                    var node = rawExpressions[j];
                    if (i < numberOfRepeatColumns)
                    {
                        i++;
                        continue;
                    }

                    temp.Add(GetDataTypeFromColumn(node.RawExpressionText, elements));
                }

                // All-equal types give that type. A mix goes through NonCompatibleDataTypes, so no
                // types at all give Any.
                if (AreAllElementsSame(temp))
                    return temp.Last();
                else
                    return NonCompatibleDataTypes(temp);
            }
            else
            {
                return DataType.Any;
            }
        }

        /// <summary>
        /// Same exact-name lookup as GetColumnDataType, with the arguments in the other order.
        /// </summary>
        private DataType GetDataTypeFromColumn(String column, IMetaElement[] elements)
        {
            foreach (var element in elements)
            {
                if (element.Name == column)
                {
                    return element.DataType;
                }
            }

            return DataType.Any;
        }

        /// <summary>
        /// Layout for the all-categories case: each repeat column, then Category (Any), then one
        /// Column typed by ColumnDataTypeChecking. Column is added only when the dataset meta has
        /// elements. Example: repeat Id over elements Id, A, B gives Id, Category, Column.
        /// </summary>
        private List<AtlColumn> GenerateColumnsForAllDistinctCategories(List<AtlExpression> repeatColumns)
        {
            List<AtlColumn> columns = new List<AtlColumn>();

            foreach (AtlExpression node in repeatColumns)
            {
                DataType dataType = DataType.Any;

                if (DataPrepCommandInfo != null)
                {
                    if (DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray()?.Length > 0)
                        dataType = GetColumnDataType(DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray(),
                        node.RawExpressionText);
                }

                columns.Add(new AtlColumn(new AeIdentifier(node.RawExpressionText))
                    { DataType = new AtlDataType(dataType) });
            }

            // Category is always typed Any because its values are the category literals, not
            // source data.
            columns.Add(new AtlColumn(new AeIdentifier("Category"))
                { DataType = new AtlDataType(DataType.Any) });

            if (DataPrepCommandInfo != null)
            {
                if (DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray()?.Length > 0)
                {
                    IMetaElement[] elements = DataPrepCommandInfo?.Dataset?.Meta?.Elements
              ?.Cast<IMetaElement>()
              ?.ToArray();

                    columns.Add(new AtlColumn(new AeIdentifier("Column"))
                    {
                        DataType = new AtlDataType(ColumnDataTypeChecking(elements, repeatColumns))
                    });
                }

            }
            return columns;
        }

        /// <summary>
        /// Layout with one value column per category: repeat columns, Category, then
        /// Column1..ColumnN where N is distinctCategoryCount. Example: two categories give Id,
        /// Category, Column1, Column2.
        /// </summary>
        private List<AtlColumn> GenerateColumnsForDistinctCategories(List<AtlExpression> repeatedColumns,
            int distinctCategoryCount, List<AtlValueGroup> valueGroups, List<string> distinctValues)
        {
            List<AtlColumn> columns = new List<AtlColumn>();

            var dataType = DataType.Any;

            foreach (AtlExpression node in repeatedColumns)
            {
                if (DataPrepCommandInfo != null)
                {
                    if (DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray()?.Length > 0)
                        dataType = GetColumnDataType(DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray(),
                            node.RawExpressionText);
                }
                columns.Add(new AtlColumn(new AeIdentifier(node.RawExpressionText))
                    { DataType = new AtlDataType(dataType) });
            }

            columns.Add(new AtlColumn(new AeIdentifier("Category"))
                { DataType = new AtlDataType(DataType.Any) });

            // Reset so the value-column typing does not inherit the type of the last repeat
            // column.
            dataType = DataType.Any;

            for (int i = 0; i < distinctCategoryCount; i++)
            {
                if (DataPrepCommandInfo != null)
                {
                    if (DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray()?.Length > 0)
                    {
                        // Categories without a matching value group keep the type worked out for
                        // the previous one.
                        if (i < valueGroups.Count)
                            dataType = GetColumnDataTypeForCategories(DataPrepCommandInfo?.Dataset?.Meta?.Elements
                                ?.Cast<IMetaElement>()?.ToArray(), valueGroups[i],
                                repeatedColumns.Count);
                    }
                }

                // Each value column gets its own category's type only when every category agrees.
                // Otherwise all value columns fall back to Any. The check gives the same answer on
                // every pass.
                if (CheckIfAllDataTypesOfGridAreSame(valueGroups, distinctValues, repeatedColumns.Count) == false)
                    columns.Add(new AtlColumn(new AeIdentifier("Column" + (i + 1)))
                        { DataType = new AtlDataType(DataType.Any) });
                else
                    columns.Add(new AtlColumn(new AeIdentifier("Column" + (i + 1)))
                        { DataType = new AtlDataType(dataType) });
            }

            return columns;
        }

        /// <summary>
        /// Expects at least as many value groups as distinct values, since valueGroups is indexed
        /// by the distinct-value position. With no dataset meta the list stays empty and the result
        /// is false.
        /// </summary>
        private bool CheckIfAllDataTypesOfGridAreSame(List<AtlValueGroup> valueGroups, List<string> distinctValues,
            int repeatedColumnsCount)
        {
            List<DataType> temp = new List<DataType>();

            for (int i = 0; i < distinctValues.Count; i++)
            {
                if (DataPrepCommandInfo != null)
                {
                    if (DataPrepCommandInfo?.Dataset?.Meta?.Elements?.Cast<IMetaElement>()?.ToArray()?.Length > 0)
                    {
                        temp.Add(GetColumnDataTypeForCategories(DataPrepCommandInfo?.Dataset?.Meta?.Elements
                            ?.Cast<IMetaElement>()?.ToArray(),
                            valueGroups[i], repeatedColumnsCount));
                    }
                }
            }

            return AreAllElementsSame(temp);
        }

        /// <summary>
        /// Exact, case-sensitive name match against rows already collected.
        /// </summary>
        private bool IsAlreadyMapperFieldPresentInList(List<StackMapperField> fieldsList
            , string newField)
        {
            foreach (var field in fieldsList)
            {
                if (field.Name == newField)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the editor's Repeat/Stack rows from a saved stack. The local functions share
        /// previouslySelectedRows, countOfRepeatColumns and addRepeatColumn, so their call order
        /// matters.
        /// </summary>
        private List<StackMapperField> ConvertGridToPreviouslySelectedColumns(AtlSelectedValueGroups ValueGroups)
        {
            List<StackMapperField> previouslySelectedRows = new List<StackMapperField>();
            int countOfRepeatColumns = 0;
            bool addRepeatColumn = false;

            // A first expression with one node or fewer gives no rows.
            if (ValueGroups?.Nodes[0]?.Nodes[0].Nodes?.Count <= 1)
                return previouslySelectedRows;

            // Counts the leading unquoted nodes, stopping at the first quoted category literal. It
            // adds each as a Repeat row unless a row of that name exists. The count is reset per
            // group and must be set before ConvertRawExpressionTextIntoRow runs.
            void GetCountOfRepeatColumns(AtlSelectedExpressions valueGroup)
            {
                countOfRepeatColumns = 0;

                for (int j = 0; j < valueGroup.Nodes.Count; j++)
                {
                    if (valueGroup.Nodes[j].RawExpressionText.ToString().Contains("\""))
                        break;

                    countOfRepeatColumns++;
                    if (IsAlreadyMapperFieldPresentInList(previouslySelectedRows, valueGroup.Nodes[j].RawExpressionText.ToString()) == false)
                        previouslySelectedRows.Add(new StackMapperField()
                        {
                            Name = valueGroup.Nodes[j].RawExpressionText.ToString(),
                            StackingOption = "Repeat",
                            Category = ""
                        });
                }
            }

            // From the first category literal on, skips quoted nodes and adds each remaining node
            // as a Stack row under that literal's category. Example: [Id, Region, "Q1", Sales,
            // Units] gives Stack rows Sales and Units in category Q1. Only Repeat rows are checked
            // against names already present.
            void ConvertRawExpressionTextIntoRow(AtlSelectedExpressions valueGroup)
            {
                for (int j = countOfRepeatColumns; j < valueGroup.Nodes.Count; j++) //exclusive
                {

                    if (valueGroup != null && valueGroup.Nodes?.Count > 2 && valueGroup != null)
                    {
                        if (valueGroup.Nodes[1]?.RawExpressionText?.ToString() != null
                        && !(valueGroup.Nodes[j].RawExpressionText.ToString().Contains("\"")))
                            previouslySelectedRows.Add(new StackMapperField()
                            {
                                Name = valueGroup.Nodes[j].RawExpressionText.ToString(),
                                StackingOption = "Stack",
                                Category = RemoveAdditonalCharacterFromCategory(
                                valueGroup.Nodes[countOfRepeatColumns].RawExpressionText.ToString())
                            });
                    }
                }
            }

            // Handles [repeat, "category", value]: the repeat row is added for the first such
            // group only, guarded by addRepeatColumn. Example: [Id, "Q1", Sales] then [Id, "Q2",
            // Sales] gives Repeat Id, Stack Sales/Q1, Stack Sales/Q2.
            void ConvertValueGroupIntoRows(AtlSelectedExpressions valueGroup)
            {
                if (!addRepeatColumn && valueGroup.Nodes.Count > 1)
                {
                    previouslySelectedRows.Add(new StackMapperField()
                    {
                        Name = valueGroup.Nodes[0].RawExpressionText.ToString(),
                        StackingOption = "Repeat",
                        Category = ""
                    });
                }

                addRepeatColumn = true;

                previouslySelectedRows.Add(new StackMapperField()
                {
                    Name = valueGroup.Nodes[2].RawExpressionText.ToString(),
                    StackingOption = "Stack",
                    Category = RemoveAdditonalCharacterFromCategory(valueGroup.Nodes[1].RawExpressionText.ToString())
                });
            }

            // Walks every selected value group and each expression list inside it, in saved order,
            // so rows come out in that order.
            for (int i = 0; i < ValueGroups?.Nodes?.Count; i++)
            {
                if (ValueGroups.Nodes[i] != null)
                {
                    foreach (var expressions in ValueGroups.Nodes[i].Nodes)
                    {
                        // A three-node group led by an unquoted node is read as repeat column,
                        // category, value. Any other shape goes through the repeat count and then
                        // the remaining nodes.
                        if (expressions.Nodes.Count == 3
                            && !expressions.Nodes[0].RawExpressionText.ToString().Contains("\""))
                        {
                            ConvertValueGroupIntoRows(expressions);
                        }
                        else
                        {
                            GetCountOfRepeatColumns(expressions);
                            ConvertRawExpressionTextIntoRow(expressions);
                        }
                    }
                }
            }
            return previouslySelectedRows;
        }

        /// <summary>
        /// Discarding edits is left entirely to the editor control.
        /// </summary>
        public override void OnCancelChanges()
        {
            StackEditorControl.OnCancelChanges();
        }
    }
}
