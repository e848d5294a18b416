using System.Drawing;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Colour set of the WinForms controls; the IDE's LightModeRender/DarkModeRender fill it and
    /// BaseColorSchemeFactory.current hands it out.
    /// </summary>
    public class Renderer
    {
        public Color ActiveColor;
        public Color ActiveToolBoxItemColor;
        public Color BackgroundColor;
        public Color BackgroundColor2;
        public Color DeleteButtonColor;
        public Color DeleteForeColor;
        public Color DisabledForeColor;
        public Color ForeColor;
        public Color HairLineColor;
        public Color PanelBackColor;
        public Color ScrollBarColor;
        public Color ScrollBarSelectedColor;
        public Color ShadowColor;
        public Color ToolBoxGroup2Color;
    }
}
