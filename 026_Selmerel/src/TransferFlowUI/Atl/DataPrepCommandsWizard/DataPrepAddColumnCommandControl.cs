/*
 * Edits an add-column command in the data-prep wizard by moving values between an AtlAddColumn and
 * an AddColumnProperties object shown in an AddPropertiesControlWPF editor. BuildControl unpacks
 * the command into properties, hands the editor the incoming field metadata, and only then sets
 * ItemData. Each read of CurrentCommandInstance builds a fresh AtlAddColumn from the editor's
 * current properties. Missing or unknown values are filled with defaults on both paths, so a round
 * trip can change them; for example, an Unknown data type comes back as Integer.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using System.Windows;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepAddColumnCommandControl : DataPrepBaseControlWPF
{
    protected override Type EditorControlType
    {
        get { return typeof(Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls.AddPropertiesControlWPF); }
    }

    private AddPropertiesControlWPF AddEditorControl
    {
        get
        {
            return (AddPropertiesControlWPF)editorControl;
        }
    }

    public override AtlCommand CurrentCommandInstance
    {
        get { return BuildCurrentCommandInstance(); }
    }


    /// <summary>
    /// Returns AtlNullCommand until BuildControl has set ItemData to an expression-map item, and
    /// also when the editor holds no properties. Otherwise the command reflects whatever the user
    /// has entered so far.
    /// </summary>
    private AtlCommand BuildCurrentCommandInstance()
    {
        if (this.ItemData is not DataflowItemDataExpressionMap currentItemDataflow)
        {
            return new AtlNullCommand();
        }

        var currentDataPrepData = AddEditorControl.AddProperties;

        if (currentDataPrepData == null)
        {
            return new AtlNullCommand();
        }

        return BuildAtlAddColumnCommand(currentDataPrepData);
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlAddColumn atlAddColumnCommand)
        {
            return;
        }

        var atlColumn = atlAddColumnCommand.Column;

        var itemData = BuildItemData(commandInfo, atlAddColumnCommand);

        AddEditorControl.AddProperties = BuildColumnProperties(commandInfo, atlColumn);

        UpdateAddPropertiesControlColumnMeta(commandInfo.Meta);

        // ItemData is assigned last, after the editor has its properties and metadata;
        // BuildCurrentCommandInstance treats its type as the sign that the control was built.
        this.ItemData = itemData;
    }

    private static AtlAddColumn BuildAtlAddColumnCommand(AddColumnProperties addColumnProperties)
    {
        return new AtlAddColumn(BuildAtlColumn(addColumnProperties));
    }

    private static AtlColumn BuildAtlColumn(AddColumnProperties addColumnProperties)
    {
        return CoalesceAtlColumn(addColumnProperties);
    }

    /// <summary>
    /// Each part is built separately from the same properties, and each builder tolerates null
    /// properties. Null properties give an empty name, an empty header, no expression, index 0 and
    /// the Integer type.
    /// </summary>
    private static AtlColumn CoalesceAtlColumn(AddColumnProperties addColumnProperties)
    {
        var header = BuildAeIdentifier(addColumnProperties);

        var expression = BuildAtlExpression(addColumnProperties);

        var index = BuildAeConstant(addColumnProperties);

        var dataType = BuildAtlDataType(addColumnProperties);

        var name = addColumnProperties?.ColumnName ?? string.Empty;

        return new AtlColumn(name)
        {
            Header = header,
            Expression = expression,
            Index = index,
            DataType = dataType
        };
    }

    /// <summary>
    /// The header falls back to the column name only when HeaderText is null. HeaderText starts as
    /// an empty string, so an empty header does not fall back.
    /// </summary>
    private static AeIdentifier BuildAeIdentifier(AddColumnProperties addColumnProperties)
    {
        return new AeIdentifier(addColumnProperties?.HeaderText
                                ?? addColumnProperties?.ColumnName
                                ?? string.Empty);
    }

    /// <summary>
    /// Empty or null expression text yields no expression rather than an empty identifier, so the
    /// command then carries no expression at all.
    /// </summary>
    private static AtlExpression? BuildAtlExpression(AddColumnProperties addColumnProperties)
    {
        return string.IsNullOrEmpty(addColumnProperties?.ExpressionText)
            ? null
            : new AtlExpression(new AeIdentifier(addColumnProperties.ExpressionText));
    }

    private static AeConstant BuildAeConstant(AddColumnProperties addColumnProperties)
    {
        // The index is stored as an integer constant, and null properties give 0.
        return new AeConstant(addColumnProperties?.Index ?? 0, DataType.Integer, false);
    }

    /// <summary>
    /// Null properties and an Unknown type both become Integer, so an Unknown type read by
    /// BuildColumnProperties is never written back.
    /// </summary>
    private static AtlDataType BuildAtlDataType(AddColumnProperties addColumnProperties)
    {
        return new AtlDataType(addColumnProperties == null
                            ? DataType.Integer
                            : addColumnProperties.ColumnDataType == DataType.Unknown
                                ? DataType.Integer
                                : addColumnProperties?.ColumnDataType ?? DataType.Integer
        );
    }

    private static string GetColumnName(AtlColumn column)
    {
        // A name whose token is the literal text null is shown as an empty string.
        return column.Name.Token != "null" ? column.Name.Token : string.Empty;
    }

    private static DataflowItemDataExpressionMap BuildItemData(AtlCommandInfo commandInfo, AtlAddColumn command)
    {
        var layout = new RecordLayout(commandInfo.Meta);

        var itemData = new DataflowItemDataExpressionMap
        {
            Name = command.CommandName,
            Layout = layout
        };

        return itemData;
    }

    /// <summary>
    /// When the command has no index, Index falls back to the number of fields in the incoming
    /// metadata; for example, metadata with five fields gives index 5. The header falls back to the
    /// cleaned column name.
    /// </summary>
    private static AddColumnProperties BuildColumnProperties(AtlCommandInfo commandInfo, AtlColumn column)
    {

        var addColumnProperties = new AddColumnProperties()
        {
            HeaderText = column.Header?.Token ?? GetColumnName(column),
            ColumnDataType = column.DataType?.Type ?? DataType.Unknown,
            ExpressionText = column.Expression?.GetExpressionText(),
            ColumnName = GetColumnName(column),
            Index = Convert.ToInt32((column.Index?.GetValue() ?? commandInfo.Meta.GetAllFields().Count))
        };

        return addColumnProperties;
    }

    private void UpdateAddPropertiesControlColumnMeta(IMetaObject metaObject)
    {
        AddEditorControl.SetExpressionMeta(metaObject);
    }

    /// <summary>
    /// The panel is valid exactly when the editor's required-field check passes.
    /// </summary>
    public override bool isPanelValid()
    {
        return AddEditorControl.ValidateAllRequiredFields();
    }

    /// <summary>
    /// Cancelling ends any expression editing still in progress in the editor's expression box.
    /// </summary>
    public override void OnCancelChanges()
    {
        AddEditorControl.EndEditExpressionBox();
    }
}

/// <summary>
/// Holder passed between the command and the editor; ExpressionText and HeaderText start empty and
/// ColumnDataType starts as Integer.
/// </summary>
public class AddColumnProperties
{
    public string? ExpressionText { get; set; } = string.Empty;
    public DataType ColumnDataType { get; set; } = DataType.Integer;
    public int Index;
    public string? HeaderText { get; set; } = string.Empty;
    public string? ColumnName;
}
