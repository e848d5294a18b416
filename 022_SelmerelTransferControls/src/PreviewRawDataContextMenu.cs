/*
 * Builds a right-click menu for the raw data preview with Select All and Copy items. Each item
 * acts on the syntax editor that belongs to the selected tab of the preview's tab control. The raw
 * tab maps to the raw editor and the JSON tab to the JSON editor. With no selected tab, or with
 * any other tab selected, a click does nothing.
 */
namespace Selmerel.TransferControls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Selmerel.IDE;
    using Selmerel.WindowsControls;
    using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

    public class PreviewRawDataContextMenu : ToolBarBuilderBase
    {
        private RawDataPreviewControlWPF Control { get; set; }

        public PreviewRawDataContextMenu(RawDataPreviewControlWPF control)
        {
            Control = control;
        }

        public ContextMenu GetContextMenu()
        {
            // A new menu with new handlers is made on each call; the handlers read the tab
            // selection at click time, not when the menu is built.
            var menu = new ContextMenu();

            var selectAll = new MenuItem { Header = "Select All" };
            selectAll.Click += SelectAll;
            menu.Items.Add(selectAll);

            var copy = new MenuItem { Header = "Copy" };
            copy.Click += Copy;
            menu.Items.Add(copy);

            return menu;
        }

        private void SelectAll(object sender, EventArgs e)
        {
            GetCurrentSyntaxEditor()?.ActiveView?.Selection?.SelectAll();
        }

        private void Copy(object sender, EventArgs e)
        {
            GetCurrentSyntaxEditor()?.ActiveView?.CopyToClipboard();
        }

        private SyntaxEditor GetCurrentSyntaxEditor()
        {
            if (ValidatingControlFails())
            {
                return null;
            }

            var selectedTab = Control.tabControlJsonPreview.SelectedItem as TabItem;
            var tabPages = Control.tabControlJsonPreview.Items;

            return GetCurrentSyntaxEditor(tabPages, selectedTab);
        }

        private SyntaxEditor GetCurrentSyntaxEditor(ItemCollection tabPages, TabItem selectedTab)
        {
            SyntaxEditor editor = null;

            // Tabs are compared by reference with the first tab carrying each name, so these names
            // must match the Name of the tabs in tabControlJsonPreview.
            if (selectedTab == GetTabPage("TabPageRaw"))
            {
                editor = Control._RawEditor;
            }
            else if (selectedTab == GetTabPage("tabPageJson"))
            {
                editor = Control._Editor;
            }

            return editor;
        }

        private TabItem GetTabPage(string tabName)
        {
            return Control.tabControlJsonPreview.Items.OfType<TabItem>().FirstOrDefault(tab => tab.Name == tabName);
        }

        private bool ValidatingControlFails()
        {
            if (Control?.tabControlJsonPreview?.Items != null)
            {
                return Control?.tabControlJsonPreview?.SelectedItem == null;
            }

            return true;
        }
    }
}
