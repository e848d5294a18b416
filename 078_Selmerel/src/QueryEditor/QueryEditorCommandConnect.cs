/*
 * Connect command that reuses the prompt and switch of the change connection command. It is
 * enabled only when the selected query editor has an execution control but no connection.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandConnect : QueryEditorCommandChangeConnection
	{
		
		public QueryEditorCommandConnect()
		{
			this.Name = "Connect";
			this.Descriptor = Localizable.Commands.QueryEditorCommandConnect;
			
			ImageSource smallImage = IconManager.GetImage(Localizable.Images.Connect16);
			object largeImage = smallImage;
			MenuImage = smallImage;
			ToolbarImage = largeImage;
		}

		public override bool Enabled
		{
			get
			{
				return base.Enabled & ExecutionControl != null && ExecutionControl.Connection == null;
			}
		}
	}
}
