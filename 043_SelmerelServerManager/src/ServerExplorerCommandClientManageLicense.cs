/*
 * Command that opens the client license activation dialog, with a restart allowed after a license
 * change. It is offered only in cloud deployments; for DataStudio the user must also be logged in.
 * The license must also be activated, or the current package must be named Not Activated.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.LicensingUI;
using Selmerel.LicensingUI.ClientRegistration;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace  Selmerel.ServerManager
{
	public class ServerExplorerCommandClientManageLicense : ServerExplorerCommandBase
	{
		public ServerExplorerCommandClientManageLicense()
		{
			Descriptor = Commands.ServerExplorerCommandClientManageLicense;
			ImageSource mc = IconManager.GetImage(Images.LicenseManager);
			MenuImage = mc;
			ToolbarImage = mc;
		}

		public override bool Enabled
       {
           get { return CanManageClientLicense(); }
       }

       public override bool PopupEnabled
       {
           get
           {
               return Enabled;
           }
       }

       private bool CanManageClientLicense()
       {
           if (!JaldaLinContext.IsCloudDeployment)
               return false;

           if (JaldaLinContext.ProductType == ProductType.DataStudio && !JaldaLinContext.IsUserLoggedIn)
               return false;

           // Example: in a cloud deployment, for a product other than DataStudio, with an
           // unactivated license whose package is named Not Activated, the result is true.
           return JaldaLinContext.Client.LicenseManager.IsActivated || JaldaLinContext.Client.LicenseManager.CurrentPackage.PackageName == "Not Activated";
       }

       protected override void Perform()
       {
			var form = new FormClientLicenseActivationWPF() { AllowRestartAfterChange = true };
			// Modal; returns only after the dialog has closed.
			form.ShowDialog();
		}
    }
}
