/*
 * Command that opens the AS2 setup document for the cluster of the async server proxy. It is
 * enabled whenever an explorer cluster node is selected or a current server exists.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
    public class ServerExplorerCommandAS2Setup :ServerExplorerCommandClusterCommandBase
    {
        public ServerExplorerCommandAS2Setup()
        {
            Name = "AS2Setup";
            Descriptor = Commands.ServerExplorerCommandAS2Setup;

            ImageSource mc = IconManager.GetImage(Images.as2);
            MenuImage = mc;
            ToolbarImage = mc;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                return IsActiveClusterPresent();
            }
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                // Passes ServerAsync.ClusterInfo directly instead of going through the base
                // OpenClusterDocument, so no null-cluster validation message is shown here; errors
                // appear through InfoBoxWPF.ShowError.
                await ServerDocumentWindowHelper.OpenClusterDocument(typeof(DocumentWindowAS2Setup), ServerAsync.ClusterInfo);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
