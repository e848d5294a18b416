/*
 * Describes the TextConverter template as a source whose only editor page is the generic property
 * grid. It uses the AI lookup icon rather than an icon of its own.
 */
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow
{
	public class DataflowTemplateTextConverter: DataflowTemplateSource
	{
        public DataflowTemplateTextConverter()
		{
			Descriptor = Localizable.FlowTemplates.TextConverter;
			Name = "TextConverter";
			Image = IconManager.GetImage(Localizable.Images.AILookupIcon);
		}

		public override Type[] GetEditorPages()
		{
			return
				[typeof(WizardPagePropertyGrid2)];
		}
	}
}
