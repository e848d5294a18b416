/*
 * Code-behind for a window that loads its XAML layout and then sets the window icon to the license
 * manager image from IconManager.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
namespace Selmerel.LicensingUI;

/// <summary>
///     Interaction logic for FormLicenseRegistrationWPF.xaml
/// </summary>
public partial class FormLicenseRegistrationWPF : Selmerel.BaseControls.BaseWindowWpf
{
    public FormLicenseRegistrationWPF()
    {
        InitializeComponent();
        this.Icon = IconManager.GetIcon(Images.LicenseManager);
    }
}
