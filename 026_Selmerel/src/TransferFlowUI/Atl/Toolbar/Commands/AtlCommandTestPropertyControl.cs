/*
 * Test command that, when performed, parses the current document's script through the base
 * ShowCommandPanel. Its name doubles as menu text and tooltip.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

public class AtlCommandTestPropertyControl : AtlPropertiesPanelTestCommandBase
{
    public AtlCommandTestPropertyControl()
    {
        Name = "Test Commnad Property Panel ";
        // Built after Name is assigned, because it copies Name into both texts.
        Descriptor = new LocalizableCommand
        {
            MenuItemText = Name ?? "",
            TooltipText = Name ?? ""
        };
        var testCommand = GetImage(Localizable.Images.GenerateTestFlow);
        ToolbarImage = testCommand;
        MenuImage = testCommand;
    }

    protected override void Perform()
    {
        ShowCommandPanel();
    }
}
