/*
 * Toolbar button that produces no ATL command. It is enabled only while a document window is open
 * and that document is part of a project.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class DefineAtlControlCommand : AtlToolbarButtonCommandControlBase
{
    public DefineAtlControlCommand() => ToolbarButtonDescriptor = Localizable.Commands.AtlDefine;

    protected override AtlCommand Command => null;

    public override bool Enabled
    {
        get
        {
            var currentDoc = CurrentDocumentWindow;
            return currentDoc != null && currentDoc.IsDocumentPartOfProject;
        }
    }
}
