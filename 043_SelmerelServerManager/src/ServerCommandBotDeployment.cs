/*
 * Opens the bot deployment document window for the cluster asynchronously and sends any failure to
 * the shared server exception handler instead of letting it escape.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
    public class ServerCommandBotDeployment : ServerExplorerCommandClusterCommandBase
    {
        public ServerCommandBotDeployment()
        {
            Name = "BotDeployment";
            Descriptor = Localizable.Commands.ServerCommandBotDeployment;
            var image = IconManager.GetImage(Localizable.Images.AiToolFlow20);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                // OpenClusterDocument comes from the cluster command base; awaiting it lets its
                // exceptions reach the catch below.
                await OpenClusterDocument(typeof(DocumentWindowBotDeploymentWpf));
            }
            catch (Exception exp)
            {
                ServerCommandBase.HandleServerException(exp);
            }
        }


    }
}
