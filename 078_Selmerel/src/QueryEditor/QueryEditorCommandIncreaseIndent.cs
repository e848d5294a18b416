/*
 * Indents the text in the active query editor. The command is enabled only while the selected
 * document has an editor.
 */
using Selmerel.Localization;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandIncreaseIndent : QueryEditorCommandBase
	{
		public QueryEditorCommandIncreaseIndent()
		{
			this.Name = "IncreaseIndent";
			this.Descriptor = Localizable.Commands.QueryEditorCommandIncreaseIndent;
			ImageSource image = GetImage(Localizable.Images.Indent16_Image);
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
			Editor.Indent();
		}
	}
}
