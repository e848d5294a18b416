/*
 * Serializable record of a window's bounds, maximized flag, screen mode and color scheme, all held
 * in public fields.
 */
using System;

namespace Selmerel.IDE
{
    [Serializable]
    public class WindowPositionAndState
    {
        public bool IsMaximized;
        public ScreenMode ScreenMode;
        public System.Drawing.Rectangle Bounds;
        public QuaneniaSoftware.WinUICore.WindowsColorSchemeType ColorSchemeType;
    }
}
