/*
 * Wizard page for the AI user output node; it only names the editor control to host.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "User Output", Tooltip = "User Output")]
public class WizardPageUserOutput : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlAiUserOutputWPF);
}
