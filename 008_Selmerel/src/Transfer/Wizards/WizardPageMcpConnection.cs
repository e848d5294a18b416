/*
 * Wizard page that hosts the MCP connection editor at a width of 900. It adds no navigation logic
 * of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.Transfer;
using Selmerel.WindowsControls.Ai_Prompt;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MCPConnectionPage", Title = "MCP Connection Properties", Tooltip = "", Width = 900)]
    public class WizardPageMcpConnection : WizardPageFlowBaseWPF
    {

        protected override Type EditorControlType => typeof(McpConnectionEditorControl);
    }
}
