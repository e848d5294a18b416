/*
 * Wizard page for the AI end node; it only names the editor control that the flow base page shows.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "End", Tooltip = "End")]
public class WizardPageAiEnd : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlAiEndWPF);
}
