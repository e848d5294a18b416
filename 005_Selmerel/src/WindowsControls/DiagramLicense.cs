/*
 * Static class with a single SetLicense method; calling it performs no action.
 */
using Selmerel.Core;
using Northwoods.Go;

namespace Selmerel.WindowsControls
{
    public static class DiagramLicense
    {
        public static void SetLicense()
        {
        }
    }
}
