/*
 * Lists the two selectable visual themes, dark and light.
 */
namespace Selmerel.UserInterface.Factory.Themes
{
    public enum SelmerelThemes
    {
        Dark,
        Light,
    }
}
