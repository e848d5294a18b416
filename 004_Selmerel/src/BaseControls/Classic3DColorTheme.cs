/*
 * Holds a process-wide static Renderer and the selected visual theme, where Renderer is a plain
 * set of WPF colors for backgrounds, text, panels, scroll bars, hairlines, shadows and toolbox
 * items that drawing code reads from BaseColorSchemeFactory.current.
 */
using System.Windows.Media;

namespace Selmerel.BaseControls
{

    public class BaseColorSchemeFactory
    {
        /// <summary>
        /// Static and public, so whatever assigns it replaces the palette for every reader at once.
        /// </summary>
        public static  Renderer current;

        public static Selmerel.IDE.VisualThemes VisualTheme { get; set; }

    }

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
