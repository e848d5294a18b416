/*
 * Toolbar button command whose only setup is its write descriptor; it adds no Command override.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlCommandWriteAtlCommandControl : AtlToolbarButtonCommandControlBase
{
    public AtlCommandWriteAtlCommandControl()
    {
        ToolbarButtonDescriptor = Localizable.Commands.AtlWrite;
    }
}
