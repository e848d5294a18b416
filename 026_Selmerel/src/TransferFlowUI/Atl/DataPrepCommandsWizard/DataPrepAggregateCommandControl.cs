/*
 * Edits an aggregate command by turning each aggregate function of an AtlAggregate into an
 * AggregateMapperField held in an AggregateMapperLayout, which becomes the ItemData shown by
 * AggregateSettingsControlWPF. Reading CurrentCommandInstance goes the other way: layout fields
 * with a non-empty expression are converted back into aggregate functions and wrapped in a new
 * AtlAggregate, and unnamed fields get generated names. Expression text is converted between the
 * command's form and the editor's form with DataPrepExpressionBoxWPF in each direction.
 * isPanelValid applies pending edits in the settings control before validating, so it changes
 * state as well as checking it.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;
using Selmerel.UserInterface;
using Selmerel.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Transformation_Editors;
using System.Windows.Controls;
using System;
using System.Windows;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepAggregateCommandControl : DataPrepBaseControlWPF
{
    protected override Type EditorControlType
    {
        get { return typeof(AggregateSettingsControlWPF); }
    }

    private AggregateSettingsControlWPF AggregateSettingsControl
    {
        get { return (AggregateSettingsControlWPF)editorControl; }
    }

    public override AtlCommand CurrentCommandInstance
    {
        get { return BuildCurrentCommandInstance(); }
    }
    /// <summary>
    /// Casts the editor control, so this is usable only once the editor exists as an
    /// AggregateSettingsControlWPF.
    /// </summary>
    public DataGrid AggregateDataGrid => AggregateSettingsControl.GetAggregateGrid();

    /// <summary>
    /// Non-aggregate commands leave the control untouched. The metadata reaches the settings
    /// control before ItemData is set.
    /// </summary>
    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlAggregate aggregateCommand)
            return;

        var aggregateMapperLayout = BuildAggregateMapperFromLayout(AddToLayoutAggregateMappers(aggregateCommand));

        var itemData = BuildAggregateItemDataFromMapper(aggregateCommand, aggregateMapperLayout);

        UpdateSettingsControl(commandInfo.Meta);

        ItemData = itemData;


    }

    /// <summary>
    /// Returns AtlNullCommand until BuildControl has set ItemData to an aggregate item.
    /// </summary>
    private AtlCommand BuildCurrentCommandInstance()
    {
        if (this.ItemData is not DataflowItemDataAggregate currentAggregateItem)
        {
            return new AtlNullCommand();
        }

        var atlAggregateCommand = BuildAtlAggregateCommand(ExtractAtlAggregateExpressionsFromLayout(currentAggregateItem));

        return atlAggregateCommand;
    }

    public override bool isPanelValid()
    {
        // Pending edits are applied first, so the validation and any later read of
        // CurrentCommandInstance see them.
        AggregateSettingsControl.OnApplyChanges();
        return AggregateSettingsControl.ValidateAggregatePanel();
    }

    public override void OnCancelChanges()
    {
        AggregateSettingsControl.OnCancelChanges();
    }

    private static DataflowItemDataAggregate BuildAggregateItemDataFromMapper(AtlAggregate atlAggregateCommand, AggregateMapperLayout aggregateMapperLayout)
    {
        var itemData = new DataflowItemDataAggregate()
        {
            Name = atlAggregateCommand.CommandName,
            Layout = aggregateMapperLayout
        };

        return itemData;
    }

    private static AggregateMapperLayout BuildAggregateMapperFromLayout(LayoutFieldList layoutFieldList)
    {
        var mapperLayout = new AggregateMapperLayout
        {
            Fields = layoutFieldList
        };

        return mapperLayout;
    }

    /// <summary>
    /// Select produces the fields lazily, and they are added one at a time. A field the list
    /// rejects with an exception is skipped, and the remaining fields are still added.
    /// </summary>
    private static LayoutFieldList AddToLayoutAggregateMappers(AtlAggregate atlAggregateCommand)
    {
        var layoutFieldList = new LayoutFieldList();

        var aggregateMapperFields = atlAggregateCommand.AggregateFunctions.Nodes.Select(BuildAggregateMapperField);

        foreach (var aggregateMapperField in aggregateMapperFields)
        {
            try
            {
                layoutFieldList.Add(aggregateMapperField);
            }
            catch (Exception)
            {
            }
        }

        return layoutFieldList;
    }

    /// <summary>
    /// Copies the function, the data type and the destination column name. The argument expression
    /// is converted to editor text, and a missing expression becomes an empty string.
    /// </summary>
    private static AggregateMapperField BuildAggregateMapperField(AtlAggregateFunctionOnExpression atlAggregateFunction)
    {
        var functionType = atlAggregateFunction.Function;

        var expressionNoBrackets =(DataPrepExpressionBoxWPF.AtlTextToExpressionText(atlAggregateFunction.ArgumentExpression.Expression?.Expression ?? string.Empty));
                                  
        var fieldDataType = CoalesceDataType(atlAggregateFunction);

        var fieldName = atlAggregateFunction.DestinationColumn.Name.Token;

        return new AggregateMapperField
        {
            AggregateFunction = functionType,
            Expression = DataPrepExpressionBoxWPF.AtlTextToExpressionText(expressionNoBrackets),
            DataType = fieldDataType,
            Name = fieldName,
        };
    }

    /// <summary>
    /// A missing argument expression and an Unknown type both become Integer.
    /// </summary>
    private static DataType CoalesceDataType(AtlAggregateFunctionOnExpression atlAggregateFunction)
    {
        var dataType = atlAggregateFunction.ArgumentExpression.Expression?.DataType ?? DataType.Integer;

        if (dataType == DataType.Unknown)
        {
            dataType = DataType.Integer;
        }

        return dataType;
    }

    private static AtlAggregate BuildAtlAggregateCommand(IEnumerable<AtlAggregateFunctionOnExpression> atlAggregateFunctions)
    {
        var atlSelecteAggregateFunctionsOnColumns =
            new AtlSelectedAggregateFunctionsOnColumns(atlAggregateFunctions);
        var atlAggregateCommand = new AtlAggregate(atlSelecteAggregateFunctionsOnColumns, null);

        return atlAggregateCommand;
    }

    private IEnumerable<AtlAggregateFunctionOnExpression> ExtractAtlAggregateExpressionsFromLayout(DataflowItemDataAggregate dataflowItemDataAggregate)
    {
        // The cast expects the layout built by BuildAggregateMapperFromLayout.
        var fields = ((AggregateMapperLayout)dataflowItemDataAggregate.Layout).Fields;
        // The counter is reset so generated names restart at FIELD1 on each build. ToList runs the
        // whole conversion before returning, so the numbering happens within this call. Fields
        // with an empty expression are dropped, and they do not consume a number.
        FieldCounter = 1;
        return fields
               .Cast<AggregateMapperField>()
               .Where(aggregateMapperField => !string.IsNullOrEmpty(aggregateMapperField.Expression))
               .Select(BuildAtlAggregateFunction)
               .ToList();
    }


    private AtlAggregateFunctionOnExpression BuildAtlAggregateFunction(AggregateMapperField aggregateMapperField)
    {
        var atlExpression = new AtlExpression(new AeIdentifier(DataPrepExpressionBoxWPF.ExpressionTextToAtlText(aggregateMapperField.Expression)));

        var function = aggregateMapperField.AggregateFunction;

        var atlColumn = new AtlColumn(CoalesceNameForAtlColumn(aggregateMapperField));

        return new AtlAggregateFunctionOnExpression(function, atlExpression, atlColumn);
    }

    /// <summary>
    /// Unnamed fields take FIELD plus the counter, which advances only when a name is generated.
    /// For example, fields named Total, empty and empty become Total, FIELD1 and FIELD2.
    /// </summary>
    private string CoalesceNameForAtlColumn(AggregateMapperField aggregateMapperField)
    {
        return string.IsNullOrEmpty(aggregateMapperField.Name)
            ? $"FIELD{FieldCounter++}"
            : aggregateMapperField.Name;
    }

    /// <summary>
    /// Shared state between ExtractAtlAggregateExpressionsFromLayout and CoalesceNameForAtlColumn,
    /// meaningful only during one extraction.
    /// </summary>
    private int FieldCounter = 1;

    private void UpdateSettingsControl(IMetaObject metaObject)
    {
        UpdateAggregateControlExpressionMeta(metaObject);

   }

    private void UpdateAggregateControlExpressionMeta(IMetaObject metaObject)
    {
        AggregateSettingsControl.SetExpressionMeta(metaObject);
    }
}
