using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Shows the sort arrow of a details-view ListView in its column header: the given column gets
    /// the arrow of the given order, the other columns none.
    /// </summary>
    public static class ListViewExtensions
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct HDITEM
        {
            public int mask;
            public int cxy;
            public IntPtr pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public int fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            public uint type;
            public IntPtr pvFilter;
            public uint state;
        }

        private const int LVM_GETHEADER = 0x101F;
        private const int HDM_GETITEM = 0x120B;
        private const int HDM_SETITEM = 0x120C;
        private const int HDI_FORMAT = 0x0004;
        private const int HDF_SORTDOWN = 0x0200;
        private const int HDF_SORTUP = 0x0400;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref HDITEM lParam);

        public static void SetSortIcon(this ListView listView, int columnIndex, SortOrder order)
        {
            var header = SendMessage(listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
            for (var i = 0; i < listView.Columns.Count; i++)
            {
                var item = new HDITEM { mask = HDI_FORMAT };
                SendMessage(header, HDM_GETITEM, i, ref item);
                item.fmt &= ~(HDF_SORTUP | HDF_SORTDOWN);
                if (i == columnIndex && order == SortOrder.Ascending)
                    item.fmt |= HDF_SORTUP;
                else if (i == columnIndex && order == SortOrder.Descending)
                    item.fmt |= HDF_SORTDOWN;
                SendMessage(header, HDM_SETITEM, i, ref item);
            }
        }
    }
}
