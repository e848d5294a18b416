using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Test Cases", Tooltip = "Test Cases")]
public class WizardPageAiTestCases : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlTestCasesWPF);
   
}
