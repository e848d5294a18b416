/*
 * Two visual themes with fixed values, dark as 0 and light as 1.
 */
namespace Selmerel.IDE
{
    public enum VisualThemes
    {
        DarkMode = 0, LightMode = 1
    }
}
