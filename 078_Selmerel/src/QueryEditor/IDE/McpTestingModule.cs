/*
 * Registers the MCP test sequence feature with the IDE: a document window type, a new-document
 * template and an MRU tag. Each is added only when the current license package reports
 * IsQaOrExperimental. The constructor runs the three registrations in turn. The overridden
 * properties give the base class the command type, new-file command name and MRU info.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.DataTransfer;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.AI;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor.IDE;

public class McpTestingModule : DiagramModuleBase
{
    public McpTestingModule()
    {
        AddDocumentWindowTypes();
        AddDocumentTemplates();
        AddMruTags();
    }

    protected override Type CommandType => typeof(McpTestCommandBase);
    
    protected override string NewCommandName => "McpTest.NewMcpTestFile";
    
    protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Mru.McpTest, Images.AiFlowIconSmall, "&McpTest");

    #region Document Window Types

    protected override void AddDocumentWindowTypes()
    {
        // Only add document windows if user has access to MCP Testing features
        if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
        {
            // The properties also list McpTest as an associated file type, linking McpTest files
            // to DocumentWindowMcpTest.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowMcpTest),
                    FileType.McpTest, "MCP Test Sequence", "McpTestSequenceDocument")
                { AssociatedFileTypes = new[] { FileType.McpTest } });
        }
    }

    #endregion

    #region New Document Commands

    private void AddDocumentTemplates()
    {
        // Only add document templates if user has access to MCP Testing features
        if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
        {
            // A fresh template instance is built for each module, so each module that passes the
            // check gets one entry.
            var mcpTestTemplate = new DocumentTemplateMcpTest();
            DocumentTemplates.Add(mcpTestTemplate);
        }
    }

    #endregion

    #region MRU

    private void AddMruTags()
    {
        // Only add MRU tags if user has access to MCP Testing features
        if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
        {
            AddMruTag(new FileMruInfo("McpTestSequence", "mcptest", "MCP Test Sequences"));
        }
    }

    #endregion
}
