/*
 * Lets the user replace the connection of the selected query editor. It asks for details,
 * prefilled with the current or previous connection, then closes the old connection, stores the
 * new details, opens a connection and subscribes the monitor again.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandChangeConnection : QueryEditorCommandBase
	{
			public QueryEditorCommandChangeConnection()
			{
				this.Name = "ChangeConnection";
				this.Descriptor = Localizable.Commands.QueryEditorCommandChangeConnection;
				
				
				
				ImageSource smallImage = IconManager.GetImage(Localizable.Images.ChangeConnection16);
			object largeImage = smallImage;
			MenuImage = smallImage;
			ToolbarImage = largeImage;
		}

		
		public override bool Enabled
		{
			get
			{
				return base.Enabled && ExecutionControl != null;
			}
		}

		protected override void Perform()
		{
            // Falls back to PriorDbInfo when no details are set, so the dialog can still be
            // prefilled.
            var priorDbInfo = ExecutionControl.DbInfo;
			if (priorDbInfo == null)
				priorDbInfo =ExecutionControl.PriorDbInfo;
            DatabaseInfo dbInfo;
			if (priorDbInfo != null)
				dbInfo = GetDbInfo(priorDbInfo, true, true);
			else
				dbInfo = GetDbInfo(_DefaultDbInfoTag);

			// A cancelled dialog leaves the current connection and details untouched.
			if (dbInfo == null)
				return;

			ExecutionControl.CloseConnection();
			ExecutionControl.DbInfo = dbInfo;
			// If opening fails, Connection is null while DbInfo already holds the new details.
			ExecutionControl.Connection = OpenConnection(dbInfo);
			ExecutionControl.SubscribeMonitor();
		}
	}
}
