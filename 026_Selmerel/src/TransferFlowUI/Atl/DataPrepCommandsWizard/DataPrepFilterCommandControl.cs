/*
 * Edits a filter command by keeping its condition as text in a DataflowItemDataFilter.
 * BuildControl renders the command's filter expression to text alongside a layout built from the
 * incoming metadata, and CurrentCommandInstance parses that text back into a new AtlFilter each
 * time it is read. Validation and cancelling are handed to FilterEditorControlWPF.
 */
using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepFilterCommandControl : DataPrepBaseControlWPF
{
    protected override Type EditorControlType
    {
        get { return typeof(FilterEditorControlWPF); }
    }

    private FilterEditorControlWPF FilterEditorControl
    {
        get { return (FilterEditorControlWPF)editorControl; }
    }

    public override AtlCommand CurrentCommandInstance
    {
        get { return BuildCurrentCommandInstance(); }
    }

    /// <summary>
    /// Other command types leave ItemData unchanged.
    /// </summary>
    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlFilter filterCommand)
            return;

        var itemData = BuildItemDataFilter(commandInfo, filterCommand);

        ItemData = itemData;
    }

    /// <summary>
    /// Returns AtlNullCommand until BuildControl has set ItemData to a filter item; null expression
    /// text is parsed as an empty string.
    /// </summary>
    private AtlCommand BuildCurrentCommandInstance()
    {
        if (this.ItemData is not DataflowItemDataFilter currentFilterItemData)
        {
            return new AtlNullCommand();
        }

        var atlFilterCommand = BuildAtlFilterCommand(currentFilterItemData.Expression ?? string.Empty);

        return atlFilterCommand;
    }

    private static AtlFilter BuildAtlFilterCommand(string filterExpressionText)
    {
        // If parsing fails, the helper returns null and the command has no filter expression.
        var filterExpression = DataPrepCommandControlHelper.ParseExpression(filterExpressionText);

        var atlFilterCommand = new AtlFilter
        {
            FilterExpression = filterExpression == null ? null : new AtlExpression(filterExpression)
        };

        return atlFilterCommand;
    }

    /// <summary>
    /// A command without a filter expression is shown with an empty condition.
    /// </summary>
    private static DataflowItemDataFilter BuildItemDataFilter(AtlCommandInfo commandInfo, AtlFilter atlFilterCommand)
    {
        var layout = new RecordLayout(commandInfo.Meta);

        var commandName = commandInfo.Command.CommandName;

        var filterCondition = atlFilterCommand.FilterExpression?.GetExpressionText() ?? string.Empty;

        var itemData = new DataflowItemDataFilter
        {
            Layout = layout,
            Name = commandName,
            Expression = filterCondition,
        };

        return itemData;
    }

    public override bool isPanelValid()
    {
        return FilterEditorControl.ValidateFilterExpression();
    }

    public override void OnCancelChanges()
    {
        FilterEditorControl.OnCancelChanges();
    }
    
}
