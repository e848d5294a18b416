/*
 * Outdents the text in the active query editor. The command is enabled only while the selected
 * document has an editor.
 */
using Selmerel.Localization;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandDecreaseIndent : QueryEditorCommandBase
	{
		public QueryEditorCommandDecreaseIndent()
		{
			this.Name = "DecreaseIndent";
			this.Descriptor = Localizable.Commands.QueryEditorCommandDecreaseIndent;
			ImageSource image = GetImage(Localizable.Images.Outdent16_Image);
			object image32 = image;
			MenuImage = image;
			ToolbarImage = image32;
		}

		public override bool Enabled
		{
			get
			{
				return Editor != null;
			}
		}

		protected override void Perform()
		{
			Editor.Outdent();
		}
	}
}
