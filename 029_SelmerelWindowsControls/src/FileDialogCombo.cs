/*
 * Creates a static label and a combo box as native child windows under the parent of the dialog
 * handle it is given, and gives both the font taken from one of that parent's dialog items. Its
 * members then read or change the combo through window messages. Both handles are set once in the
 * constructor and used by every member until Destroy closes the windows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public class FileDialogCombo
    {
        private readonly int _ComboHandle;
        private readonly int _LabelHandle;

        public FileDialogCombo(int hDlg, Rectangle labelRect, Rectangle comboRect, string labelText,
                               ComboBoxStyle style)
        {
            // Both windows go under the dialog's parent rather than under hDlg itself, so they
            // share that parent with the item the font is read from.
            var parent = Win.GetParent(hDlg);

            // Only the position of labelRect is used; the label's size is fixed at 200 by 100.
            _LabelHandle = Win.CreateWindowEx(0, "STATIC", "mylabel", 0x50010000u,
                                              labelRect.X, labelRect.Y, 200, 100, parent, 0, 0, 0);

            Win.SetWindowText(_LabelHandle, labelText);

            var fontHandle = GetFontHandle(hDlg);
            Win.SendMessage(_LabelHandle, Win.WM_SETFONT, fontHandle, 0);

            // The style from GetStyleValue is ORed into the fixed flags; comboRect's height is
            // ignored and 100 is used instead.
            _ComboHandle = Win.CreateWindowEx(0, "ComboBox", "mycombobox",
                                              0x50000200u | GetStyleValue(style) | 0x10000u,
                                              comboRect.X, comboRect.Y, comboRect.Width, 100, parent, 0, 0, 0);

            Win.SendMessage(_ComboHandle, Win.WM_SETFONT, fontHandle, 0);
        }

        public int SelectedIndex
        {
            get { return Win.SendMessage(_ComboHandle, Win.CB_GETCURSEL, 0, 0); }
            set { Win.SendMessage(_ComboHandle, Win.CB_SETCURSEL, value, 0); }
        }

        public string Text
        {
            get
            {
                // Text longer than 1024 characters is cut to that length.
                var buffer = new string(' ', 1024);

                var length = Win.SendMessage(_ComboHandle, Win.WM_GETTEXT, 1024, buffer);


                if (length == 0)
                {
                    return String.Empty;
                }

                return buffer.Substring(0, length);
            }
            set { Win.SendMessage(_ComboHandle, Win.WM_SETTEXT, 0, value); }
        }

        private int GetFontHandle(int hDlg)
        {
            return Win.SendMessage
                (Win.GetDlgItem(Win.GetParent(hDlg), 1089),
                 Win.WM_GETFONT, 0, 0);
        }

        /// <summary>
        /// Any style other than DropDown, such as Simple, is created as a drop-down list.
        /// </summary>
        private uint GetStyleValue(ComboBoxStyle style)
        {
            switch (style)
            {
                case ComboBoxStyle.DropDown:
                    return Win.CBS_DROPDOWN;

                case ComboBoxStyle.DropDownList:
                    return Win.CBS_DROPDOWNLIST;

                default:
                    return Win.CBS_DROPDOWNLIST;
            }
        }

        public void AddItem(string item)
        {
            Win.SendMessage(_ComboHandle, Win.CB_ADDSTRING, 0, item);
        }

        public void Destroy()
        {
            // A zero handle is skipped, so only windows that were actually created are destroyed.
            if (_ComboHandle != 0)
            {
                Win.DestroyWindow(_ComboHandle);
            }

            if (_LabelHandle != 0)
            {
                Win.DestroyWindow(_LabelHandle);
            }
        }
    }
}
