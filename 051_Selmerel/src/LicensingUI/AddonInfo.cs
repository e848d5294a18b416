/*
 * One row of the licensed-modules list: a module name and its license status text.
 */
namespace Selmerel.LicensingUI
{
    public class AddonInfo
    {
        public string AddonName { get; set; }

        public string Status { get; set; }
    }
}
