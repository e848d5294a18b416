/*
 * Gets or sets the license manager an object relies on.
 */
namespace Selmerel.Core;

public interface IHasLicenseManager
{
    ILicenseManager LicenseManager { get; set; }
}
