/*
 * Command that clears the log of the McpTestingControl in the selected MCP test window.
 */
using Selmerel.QueryEditor.IDE;
using Selmerel.TransferControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class McpTestCommandClearLog : McpTestCommandBase
{
    public McpTestCommandClearLog() 
    {
        Name = "ClearLog";
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Clear Log",
            TooltipText = "Clear Log"
        };

        var commandImage =
            IconManager.GetImage(Localizable.Images.Clear16);

        MenuImage = commandImage;
        ToolbarImage = commandImage;
    }

    /// <summary>
    /// Unlike the add and run commands, this needs only a selected MCP test window, not a loaded
    /// sequence.
    /// </summary>
    public override bool Enabled => HasCurrentWindow;

    protected override void Perform()
    {
        // Content that is not a McpTestingControl leaves the command a no-op.
        if (CurrentWindow?.Content is McpTestingControl testCaseEditor)
        {
            testCaseEditor.ClearLog();
        }
    }
}
