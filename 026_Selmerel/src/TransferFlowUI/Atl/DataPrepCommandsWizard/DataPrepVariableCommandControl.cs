/*
 * Maps an ATL variable declaration to VariableProperties in the variable editor and back.
 * BuildControl takes the name, data type and value expression from the command, using Integer and
 * an empty string when parts are missing. It also passes along the known variables from the
 * command info. It then stores a DataflowItemDataExpressionMap named after the variable as
 * ItemData. CurrentCommandInstance builds an AtlVariable from the editor's properties, with the
 * same defaults.
 */
using Selmerel.RulesEngine;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using AtlVariable = Selmerel.RulesEngine.Atl.AtlVariable;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepVariableCommandControl : DataPrepBaseControlWPF
{
    protected override System.Type EditorControlType => typeof(DataPrepVariableControlWPF);

    private DataPrepVariableControlWPF VariableEditorControl => (DataPrepVariableControlWPF)editorControl;

    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    private AtlCommand BuildCurrentCommandInstance()
    {
        // Expects VariableProperties to have been set, as BuildControl does, because it is
        // dereferenced without a null check.
        var variableProperties = VariableEditorControl.VariableProperties;

        var aeIdentifier = new AeIdentifier(variableProperties.Name ?? string.Empty);
        // A missing data type defaults to Integer, matching BuildControl.
        var atlDataType = new AtlDataType(variableProperties.DataType ?? DataType.Integer);
        var atlExpression = new AtlExpression(new AeIdentifier(variableProperties.ValueExpression ?? string.Empty));

        return new AtlVariable(aeIdentifier) {DataType = atlDataType, ValueExpression = atlExpression};
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlVariable variableCommand)
        {
            return;
        }

        // ItemData keeps the raw name token, even when the editor shows an empty name.
        var variableItemData = new DataflowItemDataExpressionMap
        {
            DisplayName = variableCommand.Name.Token,
            Name = variableCommand.Name.Token,
            Layout = new RecordLayout(commandInfo.Meta)
        };
        var variableName = ExtractVariableName(variableCommand);
        var dataType = variableCommand.DataType?.Type ?? DataType.Integer;
        // Takes the text of the inner expression, or an empty string if any level is missing.
        var valueExpression = variableCommand.ValueExpression?.Expression?.Expression ?? string.Empty;
        var variableProperties = new VariableProperties
        {
            Name = variableName,
            DataType = dataType,
            ValueExpression = valueExpression,
            Variables = commandInfo.Variables
        };
        VariableEditorControl.VariableProperties = variableProperties;
        ItemData = variableItemData;
    }

    private static string ExtractVariableName(AtlVariable variableCommand)
    {
        // The comparison ignores case: a name equal to the localized "Null" string in any casing
        // is shown as empty.
        return variableCommand.Name.Token.ToLower().Equals(Localization.Localizable.Strings.Null.ToLower())
            ? string.Empty
            : variableCommand.Name.Token;
    }

    public override bool isPanelValid()
    {
        // Validity depends only on the editor's required-field check.
        return VariableEditorControl.ValidateAllRequiredFields();
    }
}
