/*
 * Holds static, process-wide state: the current Renderer and the selected visual theme.
 */
using System.Windows;
using Selmerel.IDE;

namespace Selmerel.WindowsControls
{
    public class BaseColorSchemeFactory
    {
        public static Renderer current;

        public static Selmerel.IDE.VisualThemes VisualTheme { get; set; }
    }
}//end of namespace
