/*
 * Opens a new query window with no connection, then asks for connection details and connects the
 * selected query editor.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandNewQuery : QueryEditorCommandBase
	{
		public QueryEditorCommandNewQuery()
		{
			this.Name = "NewQuery";
			this.Descriptor = Localizable.Commands.QueryEditorCommandNewQuery;

			ImageSource smallImage = IconManager.GetImage(Localizable.Images.NewQuery16, ImageMode.Grayscale);
			object largeImage = smallImage;

			ToolbarImage =  smallImage;
			MenuImage = largeImage;
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		protected override void Perform()
		{
			CreateNewWindow(null);

			// ExecutionControl is read from the selected document, not taken from the window just
			// created.
			if (ExecutionControl == null) return;

			var dbInfo = GetDbInfo(_DefaultDbInfoTag);
			if (dbInfo == null) return;

			ExecutionControl.Connection = OpenConnection(dbInfo);
			// DbInfo is stored only after a successful connection. A cancelled prompt or a failed
			// connection leaves the window without a connection.
			if (ExecutionControl.Connection != null)
				ExecutionControl.DbInfo = dbInfo;
		}
	}
}
