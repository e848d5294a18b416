/*
 * Sets up the stateless sequence generator, a single transformation with one editor page that also
 * adds a mark-detached command to its context commands.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSequenceGenerator : DataflowTemplateSingleTransformation
	{
        public DataflowTemplateSequenceGenerator()
		{
			Name = "SeqGenerator";
            Descriptor = Localizable.FlowTemplates.SeqGenerator;
            // Restates the transformations category the single-transformation base already set.
            Category = Localizable.TemplateCategories.Transformations;
            Image = IconManager.GetImage("SequenceGenerator");
            IsStateless = true;
            ContextCommandTypes.Add(new TransferControls.FlowCommandMarkDetached());
		}

        public override System.Type[] GetEditorPages()
        {
            // Overrides the base version, which returns null, so this template always yields a
            // one-page array.
            return new [] {typeof(WizardPageSequenceGeneratorWPF)};
		}
	}
}
