/*
 * Closes the connection of the selected query editor. The command is enabled only when that
 * connection exists and reports the Open state.
 */
using System.Data;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	
	public class QueryEditorCommandDisconnect : QueryEditorCommandBase
	{
		
		public QueryEditorCommandDisconnect()
		{
			this.Name = "Disconnect";
			this.Descriptor = Localizable.Commands.QueryEditorCommandDisconnect;


			ImageSource smallImage = IconManager.GetImage(Localizable.Images.Disconnect16);
			object largeImage = smallImage;
			MenuImage = smallImage;
			ToolbarImage = largeImage;
		}

		public override bool Enabled
		{
			get
			{
				// Only the Open state enables the command. A connection in any other state, such
				// as Closed or Connecting, leaves it disabled.
				if (base.Enabled)
				{
					if (ExecutionControl?.Connection != null)
                        return ExecutionControl.Connection.State == System.Data.ConnectionState.Open;
				}

				return false;
			}
		}

		protected override void Perform()
		{
			ExecutionControl.CloseConnection();
		}
	}
}
