/*
 * Declares the RDataflowInput template on the set-transformation base. It places the template in
 * the Dataflow category and sets its own template type, replacing whatever type the base assigned,
 * and its editor is only the layout editor page.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateRDataflowInput : DataflowTemplateSetTransformation
	{
		public DataflowTemplateRDataflowInput()
		{
			Name = "RDataflowInput";
			Descriptor = Localizable.FlowTemplates.RDataflowInput;
			Category = Localizable.TemplateCategories.Dataflow;
			Image = IconManager.GetImage("SubflowInput1");
			TemplateType = FlowActionTemplateType.RDataflowInput;
		}

		public override Type[] GetEditorPages()
		{
			return new Type[]
			{
				typeof(WizardPageLayoutEditorWPF),
			};
		}
	}
}
