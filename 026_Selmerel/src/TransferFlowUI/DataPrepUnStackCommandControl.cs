/*
 * Edits a data-prep unstack command in a WPF editor and rebuilds the command from what the user
 * picked. BuildControl runs first: it gives the editor the column meta, turns an existing pivot or
 * sequence command back into grid rows, and keeps the command info for later type lookups. Each
 * read of CurrentCommandInstance rebuilds a command from the grid. Group-count mode yields an
 * AtlUnstackSequence and any other mode an AtlUnstackPivot. An incomplete selection yields
 * AtlNullCommand instead. Output column types are looked up by name in the dataset meta kept by
 * BuildControl.
 */
#region

using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace Selmerel.TransferFlowUI;

public class DataPrepUnStackCommandControl : DataPrepBaseControlWPF
{
    /// <summary>
    /// Replaced with a fresh instance built from the command's meta and name on each successful
    /// BuildControl.
    /// </summary>
    private DataflowItemDataDenormalize PrivateItemData { get; set; } = new DataflowItemDataDenormalize();
    /// <summary>
    /// When the incoming command's first input column has exactly this name, the grid is not
    /// pre-filled (see ConvertGridToPreviouslySelectedColumns).
    /// </summary>
    private string DefaultValueOfCommand = "ColumnName";
    public DataPrepUnStackCommandControl()
    {
    }

    protected override Type EditorControlType => typeof(UnStackPropertiesControlWPF);

    private UnStackPropertiesControlWPF UnStackPropertiesControl => (UnStackPropertiesControlWPF)editorControl;


    /// <summary>
    /// Nothing is cached: every read queries the grid again and returns a new command object.
    /// </summary>
    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    private AtlCommandInfo DataPrepCommandInfo { get; set; }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        var command = commandInfo.Command;
        // The "as" cast yields null both for a missing command and for any command that is not an
        // unstack type, so both leave the control unchanged.
        var internalCommand = command as AtlUnstackBase;

        void SetItemData()
        {
            var itemData = new DataflowItemDataDenormalize
            {
                Layout = new RecordLayout(commandInfo.Meta),
                Name = command.CommandName
            };
            PrivateItemData = itemData;
        }
        // If command is null => simply return
        if (internalCommand == null)
        {
            return;
        }

        UpdateAddPropertiesControlColumnMeta(commandInfo.Meta);
        UnStackPropertiesControl.PreviouslySelectedColumns = ConvertGridToPreviouslySelectedColumns(internalCommand);
        SetItemData();
        // Stored for ProcessGroupCount and ProcessPivot, which read its dataset meta to type the
        // output columns; until set, those columns stay Unspecified.
        DataPrepCommandInfo = commandInfo;
        UnStackPropertiesControl.CommandList = CommandList;
        UnStackPropertiesControl.CommandIndex = CommandIndex;
    }


    private void UpdateAddPropertiesControlColumnMeta(IMetaObject metaObject)
    {
        UnStackPropertiesControl.SetExpressionMeta(metaObject);
    }

    /// <summary>
    /// Needs at least one key and one input column; otherwise the built sequence is discarded and
    /// AtlNullCommand is returned. Outputs repeat every input column once per group, suffixed with
    /// the 1-based group number. For example, inputs Amount and Date with a group count of 2 give
    /// Amount1, Date1, Amount2, Date2.
    /// </summary>
    private AtlCommand ProcessGroupCount()
    {
        var pattern = UnStackPropertiesControl.GetGroupCount();

        var internalKeyColumns = UnStackPropertiesControl.GetGridColumns("Key");
        var internalInputColumns = UnStackPropertiesControl.GetGridColumns("Input");
        var internalGroupCount = new AtlUnstackSequence(new AeConstant(pattern, DataType.Unspecified, false));
        internalGroupCount.Keys.Nodes.AddRange(internalKeyColumns);
        internalGroupCount.Columns.Nodes.AddRange(internalInputColumns);

        // Process output
        if (internalInputColumns.Count > 0 && internalKeyColumns.Count > 0)
        {
            var internalOutputColumns = new List<AtlColumn>();
            // Advances with i, so the suffix is always i + 1.
            var index = 1;

            // To get output columns, we need to fork to input columns the times of pattern value
            for (var i = 0L; i < pattern; i++, index++)
            {
                // Now for each input column, we need to create an equal output column
                foreach (var inputColumn in internalInputColumns)
                {
                    var columnDataType = DataType.Unspecified;

                    if (DataPrepCommandInfo is not null)
                    {
                        // If the command info has no dataset, this is null and the column keeps
                        // the Unspecified type.
                        var metaElements = DataPrepCommandInfo?.Dataset?.Meta.Elements.Cast<IMetaElement>()
                            .ToArray();

                        if (metaElements is { Length: > 0 })
                        {
                            columnDataType = GetColumnDataType(metaElements, inputColumn.Name.Token);
                        }
                    }

                    internalOutputColumns.Add(
                        new AtlColumn(
                            new AeIdentifier(string.Format("{0}{1}", inputColumn.Name.Token, index)))
                        {
                            DataType = new AtlDataType(columnDataType)
                        });

                }

            }

            internalGroupCount.Output.Nodes.AddRange(internalOutputColumns);


            return internalGroupCount;
        }


        return new AtlNullCommand();
    }

    /// <summary>
    /// Needs a pivot column, at least one driver value, and at least one input and one key column;
    /// otherwise it returns AtlNullCommand. Only the first pivot column is used. Each driver value
    /// is crossed with each input to form "input_driver" with spaces removed. For example, input
    /// Sales with drivers "North East" and West gives Sales_NorthEast and Sales_West.
    /// </summary>
    private AtlCommand ProcessPivot()
    {
        var internalKeyColumns = UnStackPropertiesControl.GetGridColumns("Key");
        var internalInputColumns = UnStackPropertiesControl.GetGridColumns("Input");
        var internalPivotColumns = UnStackPropertiesControl.GetGridColumns("Pivot");
        var internalDriverValuesModified = UnStackPropertiesControl.GetDriverValuesFromGrid();

        if (internalPivotColumns.Count > 0 && internalDriverValuesModified.Count() > 0 && internalInputColumns.Count > 0 && internalKeyColumns.Count > 0)
        {
            // Construct command
            var internalPivot = new AtlUnstackPivot(internalPivotColumns[0], internalDriverValuesModified);
            internalPivot.Keys.Nodes.AddRange(internalKeyColumns);
            internalPivot.Columns.Nodes.AddRange(internalInputColumns);

            // Process output

            // For each unique driver value, there should be a unique input column
            // Name those unique output columns by driver value and input columns names

            var columnDataType = DataType.Unspecified;
            foreach (var driverValue in internalDriverValuesModified)
            {
                foreach (var inputColumn in internalInputColumns)
                {
                    if (DataPrepCommandInfo is not null)
                    {
                        var metaElements = DataPrepCommandInfo?.Dataset?.Meta.Elements.Cast<IMetaElement>()
                            .ToArray();

                        if (metaElements is { Length: > 0 })
                        {
                            columnDataType = GetColumnDataType(metaElements, inputColumn.Name.Token);
                        }
                    }

                    internalPivot.Output.Nodes.Add(
                        new AtlColumn(
                            new AeIdentifier((string.Format("{0}_{1}", inputColumn.Name.Token, driverValue.Constant.Value)).Replace(" ", "")))
                        {
                            DataType = new AtlDataType(columnDataType)
                        });
                }
            }

            return internalPivot;
        }

        return new AtlNullCommand();
    }

    private AtlCommand BuildCurrentCommandInstance()
    {
        // The lifted comparison is false when the control, grid or items are null, so only a grid
        // holding zero items stops here.
        if (UnStackPropertiesControl?.LayoutGrid?.Items?.Count <= 0)
        {
            return new AtlNullCommand();
        }

        // Group-count mode takes precedence; every other state is built as a pivot.
        if (UnStackPropertiesControl != null && UnStackPropertiesControl?.IsGroupCountChecked() == true)
        {

            return ProcessGroupCount();
        }


        return ProcessPivot();
    }

    public override bool isPanelValid()
    {

        return UnStackPropertiesControl.IsUnStackGridValid();
    }

    public override void OnCancelChanges()
    {
        UnStackPropertiesControl.OnCancelChanges();
    }

    /// <summary>
    /// Returns the type of the first element whose name matches exactly (case-sensitive), or
    /// Unspecified when none does.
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

        return DataType.Unspecified;
    }

    /// <summary>
    /// Names columns columnName1 to columnNameN, and all of them share the same AtlDataType
    /// instance. A fractional count rounds up, since the loop runs while i &lt; count: 2.5 with
    /// "Qty" gives Qty1, Qty2, Qty3.
    /// </summary>
    private List<AtlColumn> GenerateOutputColumns(decimal count, string columnName, AtlDataType columnDataType)
    {
        var columns = new List<AtlColumn>();
        for (var i = 0; i < count; i++)
        {
            columns.Add(new AtlColumn(new AeIdentifier(columnName + (i + 1))) { DataType = columnDataType });
        }
        return columns;
    }

    /// <summary>
    /// Reverses ProcessPivot for pre-filling the grid. Key rows are added before input rows, and
    /// driver values are stored as their constant values' text. Output columns are not carried
    /// over, because the next rebuild regenerates them.
    /// </summary>
    private UnStackMapperField PopulatePivotGrid(AtlUnstackPivot internalPivotCommand)
    {
        var unStackMapperField = new UnStackMapperField();

        unStackMapperField.IsPivotChecked = true;
        unStackMapperField.PivotColumn = internalPivotCommand.Pivot;

        for (var i = 0; i < internalPivotCommand?.Keys?.Nodes?.Count; i++)
        {
            unStackMapperField.Rows.Add(new UnStackMapperRow()
            {
                ColumnName = internalPivotCommand?.Keys?.Nodes[i]?.Name?.Token?.ToString(),
                UnStackingOption = "Key"
            });
        }

        for (var i = 0; i < internalPivotCommand?.DriverValues?.Nodes?.Count; i++)
        {
            unStackMapperField.DriverValues.Add(
                    internalPivotCommand?.DriverValues.Nodes[i]?.Constant.Value.ToString());
        }

        for (var i = 0; i < internalPivotCommand?.Columns?.Nodes?.Count; i++)
        {
            unStackMapperField.Rows.Add(new UnStackMapperRow()
            {
                ColumnName = internalPivotCommand?.Columns?.Nodes[i]?.Name?.Token?.ToString(),
                UnStackingOption = "Input",
            });
        }

        return unStackMapperField;
    }

    private UnStackMapperField PopulateGroupCountGrid(AtlUnstackSequence internalGroupCountCommand)
    {
        var unStackMapperField = new UnStackMapperField();

        unStackMapperField.IsGroupCountChecked = true;
        // The stored group count value is converted to long, the type the grid field holds.
        unStackMapperField.GroupCount = (long)internalGroupCountCommand.GroupCount.Value;

        for (var i = 0; i < internalGroupCountCommand?.Keys?.Nodes?.Count; i++)
        {
            unStackMapperField.Rows.Add(new UnStackMapperRow()
            {
                ColumnName = internalGroupCountCommand?.Keys?.Nodes[i]?.Name?.Token?.ToString(),
                UnStackingOption = "Key"
            });
        }

        for (var i = 0; i < internalGroupCountCommand?.Columns?.Nodes?.Count; i++)
        {
            unStackMapperField.Rows.Add(new UnStackMapperRow()
            {
                ColumnName = internalGroupCountCommand?.Columns?.Nodes[i]?.Name?.Token?.ToString(),
                UnStackingOption = "Input",
            });
        }

        return unStackMapperField;
    }

    /// <summary>
    /// Returns an empty field when the placeholder column name is found or when the command is
    /// neither a pivot nor a sequence.
    /// </summary>
    private UnStackMapperField ConvertGridToPreviouslySelectedColumns(AtlUnstackBase command)
    {
        var grid = new UnStackMapperField();

        if (command != null && command?.Columns?.Nodes?.FirstOrDefault()?.Name.Token == DefaultValueOfCommand)
        {
            return grid;
        }

        if (command is AtlUnstackPivot internalPivotCommand)
        {
            grid = PopulatePivotGrid(internalPivotCommand);

        }

        else if (command is AtlUnstackSequence internalGroupCountCommand)
        {

            grid = PopulateGroupCountGrid(internalGroupCountCommand);
        }

        return grid;
    }
}
