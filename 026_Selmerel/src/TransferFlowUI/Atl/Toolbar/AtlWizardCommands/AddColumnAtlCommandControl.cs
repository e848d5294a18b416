/*
 * Toolbar command that produces an add-column ATL command with placeholder values. The Command
 * getter asks a fresh AtlAddFieldSnippet for its command and falls back to
 * DefaultAtlAddColumnCommand when the result is not an AtlAddColumn. Either way, it then
 * overwrites the column with an empty-string constant expression, the header identifier
 * [ColumnName], a String data type and index 0.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AddColumnAtlCommandControl : AtlCommandControlBase
{
    public AddColumnAtlCommandControl()
    {
        Descriptor = Localizable.Commands.AtlAddField;
        var addColumnImage = IconManager.GetImage(Localizable.Images.AddColumn36x36);
        ToolbarImage = addColumnImage;
        MenuImage = addColumnImage;
    }

    protected override AtlCommand Command
    {
        get
        {
            var atlAddColumnSnippet = new AtlAddFieldSnippet();
            atlAddColumnSnippet.UpdateSnippetCommand(null);
            var command = atlAddColumnSnippet.SnippetCommand as AtlAddColumn ?? DefaultAtlAddColumnCommand;

            command.Column.Expression = new AtlExpression(new AeConstant("''", Core.DataType.String));
            command.Column.Header = new AeIdentifier("[ColumnName]");
            command.Column.DataType = new AtlDataType(Core.DataType.String);
            command.Column.Index = new AeConstant(0, Core.DataType.Integer);

            return command;
        }
    }

    /// <summary>
    /// Builds a new instance on each read, so the getter's edits never touch a shared object. Its
    /// Index starts as null, but the getter sets it to 0.
    /// </summary>
    private static AtlAddColumn DefaultAtlAddColumnCommand =>
        new(new AtlColumn
        {
            Index = null,
            Header = new AeIdentifier("[ColumnName]"),
            Expression = new AtlExpression(new AeConstant(string.Empty, Core.DataType.String)),
            DataType = new AtlDataType(Core.DataType.String)
        });
}
