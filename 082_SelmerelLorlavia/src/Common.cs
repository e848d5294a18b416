using System.Resources;

namespace Selmerel.Resources
{
    /// <summary>
    /// The resource manager the clients set at start (a MultiResourceManager over the
    /// Selmerel.Resources sets); images and icons are read from it by name.
    /// </summary>
    public static class Common
    {
        public static ResourceManager ResMgr;
    }
}
