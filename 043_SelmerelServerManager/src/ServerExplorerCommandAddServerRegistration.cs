/*
 * Command that opens a new server-connection document holding a fresh connection. Its popup entry
 * is hidden when the product type is Studio.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
	public class ServerExplorerCommandAddServerRegistration : ServerExplorerCommandBase
	{
		public ServerExplorerCommandAddServerRegistration()
		{
			Descriptor = Localizable.Commands.ServerExplorerCommandAddServerRegistration;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Server16, ImageMode.Colored);
		}


		public override bool PopupEnabled
		{
			get
			{
				bool enabled = JaldaLinContext.ProductType != ProductType.Studio;
				return enabled;
			}
		}

		protected override void Perform()
		{
			// The document is created by type name and cast, so a different document type throws
			// InvalidCastException.
			var documentWindowServerConnection = (DocumentWindowServerConnection)IdeManager.Instance.CreateDocument(nameof(DocumentWindowServerConnection), true);
			// The empty connection is assigned after the window exists.
			documentWindowServerConnection.ServerConnection = new Transfer.ServerConnection();
		}
	}
}
