using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.IDE
{
    /// <summary>
    /// The IDE's bar renderer; LightModeRender and DarkModeRender set its colours.
    /// </summary>
    public class NewMetroLightBarRenderer : MetroLightBarRenderer
    {
    }
}
