/*
 * New-document template for MCP test sequences, which ties the McpTest file type to
 * DocumentWindowMcpTest and creates an empty file on disk through
 * McpTestSequenceDocumentPersister.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferFlowUI.AI;

namespace Selmerel.QueryEditor.IDE;

internal class DocumentTemplateMcpTest : DocumentTemplateBase
{
    public DocumentTemplateMcpTest()
    {
        Name = "MCP Test Sequence";
        Description = "MCP Test Sequence for testing AI tools and functions";
        ImageName = Images.AiFlowIconSmall;
        FileType = FileType.McpTest;
        DocumentWindowClass = typeof(DocumentWindowMcpTest);
        NewFileNamePrefix = "MCP Test Sequence";
        TemplateFlags = DocumentTemplateFlags.OpenDocumentWindow | DocumentTemplateFlags.NewDocument;
    }

    public override void CreateAndSaveEmptyDocument(string filePath)
    {
        // Writes the empty document straight to filePath instead of returning it to the caller.
        new McpTestSequenceDocumentPersister(null, false).CreateAndSaveInstance(filePath);
    }
}
