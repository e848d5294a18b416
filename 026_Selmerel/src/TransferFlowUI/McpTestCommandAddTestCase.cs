/*
 * Command that adds a test case through the McpTestingControl of the selected MCP test window.
 */
using Selmerel.QueryEditor.IDE;
using Selmerel.TransferControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class McpTestCommandAddTestCase : McpTestCommandBase
{
    public McpTestCommandAddTestCase() 
    {
        Name = "AddTestCase";
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Add Test Case",
            TooltipText = "Add Test Case"
        };

        var commandImage =
            IconManager.GetImage(Localizable.Images.AddItem);

        MenuImage = commandImage;
        ToolbarImage = commandImage;
    }

    /// <summary>
    /// Enabled only when an MCP test window is selected and it holds a test sequence document.
    /// </summary>
    public override bool Enabled => HasCurrentWindow && CurrentWindow.McpTestSequenceDocument != null;

    protected override void Perform()
    {
        // If the window's content is not a McpTestingControl, the command does nothing.
        if (CurrentWindow?.Content is McpTestingControl testCaseEditor)
        {
            testCaseEditor.AddTestCase();
        }
    }
}
