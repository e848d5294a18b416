using System;
using Selmerel.LicensingUI.ClientRegistration;
using Selmerel.Localization;

namespace Selmerel.Lorlavia
{
    /// <summary>
    /// Tools.ManageClientLicense (server product only): opens the client licence activation
    /// dialog, which may restart the application after the licence changes.
    /// </summary>
    public class ManageClientLicense : ManageLicense
    {
        public ManageClientLicense(Type formType)
            : base(formType)
        {
            Name = "ManageClientLicense";
            Descriptor = Localizable.Commands.ManageClientLicense;
        }

        protected override void Perform()
        {
            new FormClientLicenseActivationWPF { AllowRestartAfterChange = true }.ShowDialog();
        }
    }
}
