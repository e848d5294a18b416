/*
 * Client layout builder wizard page that hosts a RestLayoutBaseEditorWPF and otherwise inherits
 * all behavior from the flow page base.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "TreeLayoutPage",
    Title = "Client Layout Builder",
    Tooltip = "Client Layout Builder Properties")]
public class WizardPageRestLayoutBaseWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(RestLayoutBaseEditorWPF);
}
