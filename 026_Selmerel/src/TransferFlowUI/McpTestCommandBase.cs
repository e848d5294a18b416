/*
 * Base for MCP test commands. It sets their name and category, and exposes the selected document
 * as a DocumentWindowMcpTest with a null-check helper.
 */
using Selmerel.DataTransfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI.AI;
using System;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI;

public class McpTestCommandBase : DocumentSpecificCommandBase
{
    protected override Type FlowDocumentType => typeof(DocumentWindowMcpTest);

    public McpTestCommandBase()
    {
        // Derived commands assign their own Name after this runs, so only Category keeps this
        // value.
        Name = Category = "McpTest";
    }

    public DocumentWindowMcpTest CurrentWindow => IdeManager.Instance.SelectedDocument as DocumentWindowMcpTest;

    public bool HasCurrentWindow => CurrentWindow != null;
}
