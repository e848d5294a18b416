/*
 * Command that opens the client certificates document for the cluster of the async server proxy.
 * It is enabled when an active cluster is present and the permission is granted under the
 * certificate store key, not under its own class name.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
	public class ServerExplorerCommandClientCertificates : ServerExplorerCommandClusterCommandBase
	{
		public ServerExplorerCommandClientCertificates()
		{
			Name = "GetClientCertificates";
			Descriptor = Commands.ServerEventsCommandClientCertificates;
			ImageSource mc = IconManager.GetImage(Images.ProjectDocumentation);
			MenuImage = mc;
			ToolbarImage = mc;
			IsAsync = true;
		}

		public override bool Enabled
		{
			get
			{
				return IsActiveClusterPresent()
						&& IsUserAuthorized("ServerExplorerCommandCertificateStore");
			}
		}

		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				// Errors are shown in an error box rather than passed to HandleServerException.
				await ServerDocumentWindowHelper.OpenClusterDocument(typeof (DocumentWindowClientCertificatesWPF), ServerAsync.ClusterInfo);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
        }
    }
}
