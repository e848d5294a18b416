/*
 * Command that points the current transfer server and the multitenant landlord server at a new
 * tenant database. It is never visible and is enabled only while the client allows tenant
 * administration. Perform runs a fixed chain of gates: the landlord connection dialog, a yes/no
 * confirmation naming the current server, then a database from the inherited GetDbInfo. It stops
 * quietly at the first gate that is declined or returns null.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.ServerManager.IDE_Components.Commands.Server
{
    class ServerCommandChangeMultiTenantDatabase : ServerCommandMultiTenantBase
    {
        public override bool Enabled
        {
            get
            {
                return JaldaLinContext.Client.AllowTenantAdministration;
            }
        }

        public override bool PopupEnabled
        {
            get
            {
                return JaldaLinContext.Client.AllowTenantAdministration;
            }
        }

        public override bool Visible
        {
            get
            {
                return false;
            }
        }

        public ServerCommandChangeMultiTenantDatabase()
        {
            Descriptor = Localizable.Commands.ServerCommandChangeMultitenantDatabase;
            var img = IconManager.GetImage(Localizable.Images.BuildCluster16);
			ToolbarImage = img;
			MenuImage = img;
		}

        protected override void Perform()
        {
            var form = new FormMultitenantLandlordServerConnectWPF
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            var dr = form.ShowDialog();

            // ShowDialog returns a nullable bool, so both false and null end the command here.
            if (dr != true) return;

			var messageBoxResult = InfoBoxWPF.ShowYesNo(string.Format(Localizable.Messages.LoginUserOnServerConnectP0.Text,
                _Server.Name));
            if (messageBoxResult != MessageBoxResult.Yes) return;

            var dbInfo = GetDbInfo();
            if (dbInfo is null) return;

            try
            {
                // The landlord is written first, so a DbProviderException from the transfer-server
                // write leaves the landlord already updated, and the error is shown instead of the
                // success message.
                SaveTenantDbInfoToLandLordServer(dbInfo);
                SaveTenantDbInfoToTransferServer(dbInfo);
                InfoBoxWPF.Show(Localizable.Messages.TenantInfoHasBeenSavedSuccessfully.Text);
            }
            catch (DbProviderException e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
