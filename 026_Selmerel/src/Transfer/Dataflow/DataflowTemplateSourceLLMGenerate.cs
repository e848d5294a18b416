/*
 * Describes the LLMGenerate template, which derives from the single transformation base rather
 * than the source base. The constructor places it in the AI category. Its editor shows a template
 * page followed by a generic property grid page.
 */
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceLLMGenerate : DataflowTemplateSingleTransformation
	{
		public DataflowTemplateSourceLLMGenerate()
		{
            Category = Localizable.TemplateCategories.AI;
            Name = "LLMGenerate";
            Descriptor = Localizable.FlowTemplates.LLMGenerate;
            Image = IconManager.GetImage(Localizable.Images.LLMGenerate);
        }

		public override Type[] GetEditorPages()
		{
            return
                [
                    typeof(WizardPageLLMTemplate), typeof(WizardPagePropertyGrid2)
                ];
        }
	}
}
