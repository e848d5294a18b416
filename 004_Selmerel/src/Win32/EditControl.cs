/*
 * Declares structs that mirror Win32 structures for interop: a point, header hit-test data, mouse
 * hook data, a bitmap description and window creation data, plus one combo box message constant.
 * Sequential layout keeps the fields in declared order, so their order and types must match the
 * native structure.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selmerel.Win32
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct HD_HITTESTINFO
    {
        public POINT pt;
        public uint flags;
        public int iItem;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct MOUSEHOOKSTRUCT
    {
        public POINT pt;
        public IntPtr hwnd;
        public int wHitTestCode;
        public IntPtr dwExtraInfo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct BITMAP
    {
        public int bmType;
        public int bmWidth;
        public int bmHeight;
        public int bmWidthBytes;
        public short bmPlanes;
        public short bmBitsPixel;
        public IntPtr bmBits;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct CREATESTRUCT
    {
        /// <summary>
        /// The fields are private and readonly and no members expose them, so managed code can
        /// neither set nor read them one by one.
        /// </summary>
        private readonly IntPtr lpCreateParams;
        private readonly IntPtr hInstance;
        private readonly IntPtr hMenu;
        private readonly IntPtr hwndParent;
        private readonly int cy;
        private readonly int cx;
        private readonly int y;
        private readonly int x;
        private readonly int style;
        private readonly string lpszName;
        private readonly string lpszClass;
        private readonly uint dwExStyle;
    }

    public enum ComboBoxMessages
    {
        /// <summary>
        /// Message ID 0x0157 asks a combo box whether its drop-down list is showing.
        /// </summary>
        CB_GETDROPPEDSTATE = 0x0157,
    }
}
