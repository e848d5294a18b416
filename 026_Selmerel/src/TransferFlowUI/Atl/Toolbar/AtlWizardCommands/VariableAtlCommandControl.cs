/*
 * Toolbar control that is enabled only for a document that is part of a project. It takes the
 * declare-variable snippet's command, or a default variable, and types it as String.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class VariableAtlCommandControl : AtlCommandControlBase
{
    public VariableAtlCommandControl()
    {
        Descriptor = Localizable.Commands.AtlVariable;
            var img = GetImage(Localizable.Images.DeclareVariable36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    public override bool Enabled
    {
        get
        {
            var currentDoc = CurrentDocumentWindow;
            return currentDoc != null && currentDoc.IsDocumentPartOfProject;
        }
    }

    protected override AtlCommand Command
    {
        get
        {
            // When the snippet's command is not an AtlVariable, Default supplies one with an empty
            // identifier. Either way, the next line sets its type to String.
            var cmd = (new AtlDeclareVariableSnippet().SnippetCommand as AtlVariable) ?? Default;

            cmd.DataType = new AtlDataType(DataType.String);

            return cmd;
        }
    }

    /// <summary>
    /// An expression-bodied property, so each fallback is a new instance.
    /// </summary>
    private static AtlVariable Default =>
        new AtlVariable(new AeIdentifier()) { DataType = new AtlDataType(DataType.String) };
}
