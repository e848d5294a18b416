/*
 * Describes the TextSplitter template, a set transformation tagged with the Source template type.
 * It is edited through a property grid first and the layout editor second.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowTemplateTextSplitter : DataflowTemplateSetTransformation
	{
        public DataflowTemplateTextSplitter()
        {
            Name = "TextSplitter";
            Descriptor = Localizable.FlowTemplates.TextSplitter;
            Image = IconManager.GetImage(Localizable.Images.TextSplitter);
            TemplateType = FlowActionTemplateType.Source;
        }

        /// <summary>
        /// The template is shown only if the base allows it and the current license package reports
        /// IsQaOrExperimental. Because of short-circuiting, the package is not checked when the
        /// base returns false.
        /// </summary>
        public override bool ShowInToolbox => base.ShowInToolbox && JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        public override Type[] GetEditorPages()
		{
			return
			[
				typeof(WizardPagePropertyGrid2),
				typeof(WizardPageLayoutEditorWPF),
			];
		}
	}
}
