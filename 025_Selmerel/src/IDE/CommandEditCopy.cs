/*
 * Copy command in the Edit category. It is enabled only when the selected document supports
 * copying and reports CanCopy, and then calls its Copy method.
 */
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public class CommandEditCopy : CommandEditCutPasteBase
	{
		public CommandEditCopy()
		{
			Name = "Copy";
			Descriptor = Localizable.Commands.CommandEditCopy;
			MenuImage = ToolbarImage = GetImage(Localizable.Images.Copy16);
		}

		public override bool Enabled
		{
			get
			{
				var document = CopyDocument;
				return document != null
				    && document.CanCopy;
			}
		}

		protected override void Perform()
		{
			CopyDocument.Copy();
		}
	}
}
