/*
 * Wizard page for the AI start node; it supplies only the editor control type for the flow base
 * page to host.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Start", Tooltip = "Start")]
public class WizardPageAiStart : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlAiStartWPF);
}
