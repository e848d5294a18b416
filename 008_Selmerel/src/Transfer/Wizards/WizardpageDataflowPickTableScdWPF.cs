/*
 * Declares a Pick Table page that uses DataflowPickTableScdWPF as its editor control.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "PickTablePage", Title = "Pick Table", Tooltip = "Pick table.")]
    public class WizardpageDataflowPickTableScdWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataflowPickTableScdWPF);
	}
}
