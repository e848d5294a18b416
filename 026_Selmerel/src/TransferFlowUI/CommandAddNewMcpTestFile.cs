/*
 * Always-enabled command that opens a new, empty MCP test sequence document in a
 * DocumentWindowMcpTest window.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.TransferFlowUI.AI;
using Selmerel.Localization;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI;

public class CommandAddNewMcpTestFile : McpTestCommandBase
{
    public CommandAddNewMcpTestFile()
    {
        Name = "NewMcpTestFile";
        Descriptor = Selmerel.Localization.Localizable.Commands.McpTestCommandNew;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        // Each run creates its own McpTestSequenceDocument, so no two windows share a sequence.
        var document = new McpTestSequenceDocument();
        var view = IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowMcpTest), document) as DocumentWindowMcpTest;
    }
}
