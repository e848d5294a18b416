/*
 * Wizard page for an MCP node whose advance check is skipped entirely in safe mode and otherwise
 * left to the flow base page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "MCP", Tooltip = "MCP")]
public class WizardPageMcp : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlMcpWPF);

    public override bool CanMoveNext
    {
        get
        {
            if (DesignerContext is { IsSafeMode: true })
                return true;
            return base.CanMoveNext;
        }
    }
}
