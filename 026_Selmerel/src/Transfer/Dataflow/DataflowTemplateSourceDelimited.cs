/*
 * Sets up the delimited file source, edited through the delimited file page and then the general
 * layout editor, the same two-step pattern as the Excel source.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceDelimited : DataflowTemplateSource
    {
        public DataflowTemplateSourceDelimited()
        {
            Name = "DelimitedSource";
            Descriptor = Localizable.FlowTemplates.DelimitedSource;
            Image = IconManager.GetImage("DelimitedFileSource");
        }

		public override System.Type[] GetEditorPages()
		{
            return new [] 
            { 
				typeof(WizardPageFileDelimitedSourceWPF),
				typeof(WizardPageLayoutEditorWPF)
            };
		}
	}
}
