using System.Runtime.InteropServices;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// The user32 window calls and message constants that FileDialogCombo uses to place its native
    /// label and combo box beside a file dialog's controls (window handles as int).
    /// </summary>
    internal static class Win
    {
        public const int WM_SETTEXT = 0x000C;
        public const int WM_GETTEXT = 0x000D;
        public const int WM_SETFONT = 0x0030;
        public const int WM_GETFONT = 0x0031;
        public const int CB_ADDSTRING = 0x0143;
        public const int CB_GETCURSEL = 0x0147;
        public const int CB_SETCURSEL = 0x014E;
        public const uint CBS_DROPDOWN = 0x0002;
        public const uint CBS_DROPDOWNLIST = 0x0003;

        [DllImport("user32.dll")]
        public static extern int GetParent(int hWnd);

        [DllImport("user32.dll")]
        public static extern int GetDlgItem(int hDlg, int nIDDlgItem);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, uint dwStyle,
                                                int x, int y, int nWidth, int nHeight, int hWndParent, int hMenu,
                                                int hInstance, int lpParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetWindowText(int hWnd, string lpString);

        [DllImport("user32.dll")]
        public static extern bool DestroyWindow(int hWnd);

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// The string is passed as a pointer to its own characters, so WM_GETTEXT writes into the
        /// caller's buffer, and WM_SETTEXT and CB_ADDSTRING read it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int SendMessage(int hWnd, int msg, int wParam, string lParam);
    }
}
