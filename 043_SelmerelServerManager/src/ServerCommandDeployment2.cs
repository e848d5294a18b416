/*
 * A second abstract deployment command that opens the same deployment document window. Unlike
 * ServerCommandDeployment, it reports failures in an error box rather than through
 * HandleServerException.
 */
using System;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.WindowsControls;


namespace Selmerel.ServerManager
{
    public abstract class ServerCommandDeployment2 : ServerExplorerCommandClusterCommandBase
    {
        /// <summary>
        /// Although the constructor is public, only derived classes can invoke it because the class
        /// is abstract.
        /// </summary>
        public ServerCommandDeployment2()
        {
            Name = "Deployment2";
            Descriptor = Localizable.Commands.ServerCommandDeployment2;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Deployment);
            IsAsync = true;
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                await OpenClusterDocument(typeof(DocumentWindowDeploymentWPF));
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

}
