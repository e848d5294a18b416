/*
 * Declares a Pick Table page that uses DataflowPickTableFactWPF as its editor control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "PickTablePage", Title = "Pick Table", Tooltip = "Pick table.")]
    public class WizardpageDataflowPickTableFactWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataflowPickTableFactWPF);
	}
}
