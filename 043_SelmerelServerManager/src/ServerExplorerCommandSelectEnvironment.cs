/*
 * Opens the environment selection dialog centred on screen. The command is offered in the context
 * menu only for the DataStudio product. The dialog's result is not used here, so any effect comes
 * from the dialog itself.
 */
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandSelectEnvironment : ServerExplorerCommandBase
    {
        public ServerExplorerCommandSelectEnvironment()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandChooseEnvironment;
            var menuImage = IconManager.GetImage(Localizable.Images.ServerGroup16, ImageMode.NormalHot);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            IsAsync = true;
        }

        public override bool PopupEnabled => JaldaLinContext.ProductType == ProductType.DataStudio;

        protected override async Task PerformAsync()
        {
            var serverInputForm = new FormSelectEnvironmentWPF()
                                  {
                                      WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                  };
            // Modal, so the command does not finish until the dialog closes.
            serverInputForm.ShowDialog();
        }
    }
}
