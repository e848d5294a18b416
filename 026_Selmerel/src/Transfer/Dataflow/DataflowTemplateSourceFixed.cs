/*
 * Sets up the fixed-length file source with three pages: the file page, the field markers page,
 * and then the general layout editor.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceFixed : DataflowTemplateSource
    {
        public DataflowTemplateSourceFixed()
        {
            Name = "FixedLengthSource";
            Descriptor = Localizable.FlowTemplates.FixedLengthSource;
            Image = IconManager.GetImage("FixedLengthFileSource");
        }

		public override System.Type[] GetEditorPages()
		{
            return new[]
            {
                typeof (WizardPageFileFixedLengthSourceWPF),
                typeof (WizardPageFixedLengthMarkersWPF),               
                typeof (WizardPageLayoutEditorWPF)
            };
		}
	}
}
