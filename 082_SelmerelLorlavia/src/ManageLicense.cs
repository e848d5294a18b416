using System;
using Selmerel.IDE;
using Selmerel.LicensingUI;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Lorlavia
{
    /// <summary>
    /// Tools.ManageLicense: opens the licence registration dialog of the designer whose main form
    /// type is given.
    /// </summary>
    public class ManageLicense : CommandBaseWPF
    {
        protected readonly Type FormType;

        public ManageLicense(Type formType)
        {
            FormType = formType;
            Category = "Tools";
            Name = "ManageLicense";
            Descriptor = Localizable.Commands.ManageLicense;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.LicenseManager);
        }

        /// <summary>
        /// Modal: the command returns when the licence form closes.
        /// </summary>
        protected override void Perform()
        {
            new FormLicenseRegistrationWPF().ShowDialog();
        }
    }
}
