/*
 * Toolbar button for reading that does not override Command. It is enabled only when a document
 * window is open and its document is part of a project.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class ReadAtlControlCommand : AtlToolbarButtonCommandControlBase
{
    public ReadAtlControlCommand() => ToolbarButtonDescriptor = Localizable.Commands.AtlRead;

    public override bool Enabled
    {
        get
        {
            var currentDoc = CurrentDocumentWindow;
            return currentDoc != null && currentDoc.IsDocumentPartOfProject;
        }
    }
}
