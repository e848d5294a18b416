/*
 * Base for licensing commands that gives subclasses the current license info, read from the
 * client's license manager on first access and then cached.
 */
using Selmerel.Core;
using Selmerel.IDE;
namespace Selmerel.LicensingUI;

public abstract class LicensingCommand : CommandBaseWPF
{
    private LicenseInfo2 _Info;

    protected LicensingCommand()
    {
    }

    protected LicenseInfo2 Info
    {
        get
        {
            return _Info ??= JaldaLinContext.Client.LicenseManager.CurrentLicensingInfo;
        }
    }
}
