/*
 * Toolbar combo box that lists the descriptions of the CustomView enum and changes the browser's
 * list style to the one chosen; the file also holds a plain View label command. On construction
 * the combo fills its list and preselects the entry that matches the value saved under
 * FilePathBrowserDefaultIconShape in the user context. Later selection changes convert the chosen
 * description back to a CustomView and pass it to UpdateListStyle.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.WindowsControls
{
    internal class FilePathBrowserControlCommandIconSize : UiBarComboBoxCommand
    {
        readonly IFilePathBrowserControl Control;

        public FilePathBrowserControlCommandIconSize(IFilePathBrowserControl control)
            : base("IconSize", "IconSize", "IconSize", -1)
        {
            Control = control;
            Style = SelmerelBarComboBoxCommandStyle.Normal;
            SelectedIndexChanged += combo_SelectedIndexChanged;
            ToolTipEnabled = true;
            Width = 100;
            ToolTipText = "Icon Size";

            FillCombo();
        }

        private void FillCombo()
        {
            // The stored string is turned into a CustomView here, and its description is compared
            // against each listed entry below.
            var value =
                (Selmerel.UserInterface.Interfaces.FileBrowser.CustomView)
                EnumProcessor.GetValueForDescription(typeof(Selmerel.UserInterface.Interfaces.FileBrowser.CustomView),
                    JaldaLinContext.Client.UserContext.Retrieve("FilePathBrowserDefaultIconShape"));

            Items.Clear();

            var count = 0;
            foreach (var description in EnumProcessor.GetDescriptions(typeof(Selmerel.UserInterface.Interfaces.FileBrowser.CustomView)))
            {
                Items.Add(description);

                // Entries are matched by description text. With descriptions A, B and C and a
                // stored value described as B, count is 1 at the match, so SelectedIndex becomes
                // 1. If nothing matches, SelectedIndex is not set here.
                if (description == EnumProcessor.GetDescription(value))
                {
                    SelectedIndex = count;
                }

                count++;
            }
        }

        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection makes no style change.
            if (SelectedItem is not null)
            {
                Control.UpdateListStyle(
                    (Selmerel.UserInterface.Interfaces.FileBrowser.CustomView)
                    EnumProcessor.GetValueForDescription(typeof(Selmerel.UserInterface.Interfaces.FileBrowser.CustomView),
                        SelectedItem?.ToString()));
            }
        }
    }

    internal class FilePathBrowserControlCommandListViewLabel : UiBarLabelCommand
    {
        public FilePathBrowserControlCommandListViewLabel()
            : base("FileBrowser", "View", Localizable.Strings.View, -1)
        {
            ToolTipEnabled = false;
        }
    }
}
