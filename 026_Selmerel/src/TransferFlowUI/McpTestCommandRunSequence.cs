/*
 * Asynchronous command that runs the test sequence of the selected MCP test window through its
 * McpTestingControl.
 */
using Selmerel.QueryEditor.IDE;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.AI;
using System;
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class McpTestCommandRunSequence : McpTestCommandBase
{
    public McpTestCommandRunSequence() 
    {
        Name = "RunTestSequence";
        Descriptor = new LocalizableCommand
        {
            MenuItemText = "Run MCP Test Sequence",
            TooltipText = "Run MCP Test Sequence",
        };

        var commandImage =
            IconManager.GetImage(Localizable.Images.Run16);

        MenuImage = commandImage;
        ToolbarImage = commandImage;

        IsAsync = true;
    }

    /// <summary>
    /// Requires a selected window, a loaded sequence document and at least one test case. The
    /// &amp;&amp; chain stops at the first false part, so later parts are read only when earlier
    /// ones hold.
    /// </summary>
    public override bool Enabled => HasCurrentWindow && CurrentWindow.McpTestSequenceDocument != null && CurrentWindow.McpTestSequenceDocument.TestSequence.TestCases.Count > 0;

    protected override async Task PerformAsync()
    {
        if (CurrentWindow?.Content is McpTestingControl testCaseEditor)
        {
            // ExecuteSequence is awaited, so the command stays in progress until the returned task
            // completes.
            await testCaseEditor.ExecuteSequence();
        }
    }
}
