/*
 * Wizard page hosting the test cases editor control, with advancing left to the flow base page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Test Case", Tooltip = "Test Case")]
public class WizardPageTestCases : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlTestCasesWPF);
}
