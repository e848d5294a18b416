/*
 * Disconnects the IDE from the version-control server, then closes the source-control explorer
 * document window if one is open. A version-controlled project needs the user's confirmation
 * first, because the disconnect closes it; declining leaves everything as it was. Version-control
 * errors are shown in an error box instead of propagating.
 */
using System.Linq;
using QuaneniaSoftware.UIStudio.Dock;
using Selmerel.Core.Versioning;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ProjectCommandDisconnectConnectFromVcServer  : ProjectCommandBase
	{
		public ProjectCommandDisconnectConnectFromVcServer()
		{
			Descriptor = Localizable.Commands.ProjectCommandDisconnectConnectFromVcServer;
			ToolbarImage = 
			MenuImage = IconManager.GetImage(Localizable.Images.ServerDisconnect16);
		}

		public override bool Enabled
		{
			get
			{
				// Enabled only while a provider exists, since otherwise there is nothing to
				// disconnect.
				return Controller.VcProvider != null;
			}
		}

		protected override void Perform()
		{
			try
			{
				if (Controller.Project != null)
				{
					if (Controller.Project.IsVersionControlled)
					{
						if (!IsConfirmed(Form, "This action will close the current project. Are you sure you want to disconnect from Source Control?"))
						{
							return;
						}
					}
				}
				Controller.DisconnectFromVcServer();
				
				// Only the first explorer window found is closed. When none is open, the
				// null-conditional call skips the close.
				var windowInstance = GetOpenWindow();

				windowInstance?.Close(default(TabbedMdiWindowCloseReason));
			}
			catch (VcException ex)
			{
				InfoBox.ShowError(Form, ex);
			}
		}

		private DocumentWindowSourceControlExplorer GetOpenWindow()
		{
			return IdeManager.DockManager
					 .DocumentWindows
					 .OfType<DocumentWindowSourceControlExplorer>().FirstOrDefault();
		}
	}
}
