/*
 * Sets up the Dataprep source with a single Dataprep source page and an icon key taken from the
 * localizable image names.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateSourceDataprep : DataflowTemplateSource
    {
        public DataflowTemplateSourceDataprep()
        {
            Name = "Dataprep";
            Descriptor = Localizable.FlowTemplates.Dataprep;
            Image = IconManager.GetImage(Localizable.Images.Dataprep);
        }

        public override System.Type[] GetEditorPages()
        {
            return new[]
            {
                typeof(WizardPageDataprepSourceWPF)
            };
        }
    }
}
