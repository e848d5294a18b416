/*
 * Declares a destination template for Power BI output with its name, localized descriptor and
 * icon. Its editor has two pages: the Power BI destination settings, followed by the layout
 * editor.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateDestinationPowerBi : DataflowTemplateDestination
	{
		public DataflowTemplateDestinationPowerBi()
		{
			Name = "PowerBIDest";
			Descriptor = Localizable.FlowTemplates.PowerBIDest;
			Image = IconManager.GetImage("PowerBI");
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPagePowerBIDestination),
				typeof(WizardPageLayoutEditorWPF),
			};
		}
	}
}
