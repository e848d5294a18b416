using QuaneniaSoftware.UIStudio.Dock;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    /// <summary>
    /// Hands out the IDE's renderers coloured with the palette of the current visual theme.
    /// ChangeCurrentRenderer picks the palette again after the theme changes.
    /// </summary>
    public class ColorSchemeFactory
    {
        private static LightModeRender _Current = new LightModeRender();

        public void ChangeCurrentRenderer()
        {
            _Current = BaseColorSchemeFactory.VisualTheme == VisualThemes.DarkMode ? new DarkModeRender() : new LightModeRender();
            BaseColorSchemeFactory.current = _Current;
        }

        public MetroLightNavigationBarRenderer GetColorMode()
        {
            return _Current.Assigncolors(new MetroLightNavigationBarRenderer());
        }

        public MetroLightDockRenderer GetColorModeDockRenderer()
        {
            return _Current.Assigncolors(new MetroLightDockRenderer());
        }

        public NewMetroLightDocumentWindowTabStripRenderer GetColorModeDocumentWindowTabStripRenderer()
        {
            return _Current.Assigncolors(new NewMetroLightDocumentWindowTabStripRenderer());
        }

        public MetroLightToolWindowTabStripRenderer GetColorModeToolWindowTabStripRenderer()
        {
            return _Current.Assigncolors(new NewMetroLightDocumentWindowTabStripRenderer());
        }

        public NewMetroLightBarRenderer GetColorModeStatusBarRenderer()
        {
            return _Current.Assigncolors(new NewMetroLightBarRenderer());
        }
    }
}
