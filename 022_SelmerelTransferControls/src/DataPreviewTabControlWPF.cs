/*
 * Hosts the data preview views as closable tabs, each holding a DataPreviewControlWPF.
 * PerformPreview goes through CreateControlIfNotExist, which reuses the selected tab's viewer or
 * opens a tab titled "Preview ", then renames the selected tab after the document and action
 * before ShowData runs. The new-tab button is switched on when the first tab is created and off
 * when the last one closes. A context menu with close commands is rebuilt each time it opens.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Docking;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls.Data_Preview_Commands;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataPreviewTabControlWPF : AdvancedTabControl
    {
        private const string NewKey = "IconKey";
        private const string PreviewString = "Preview ";

        public DataPreviewTabControlWPF()
        {
            // The new-tab button's event appends an empty preview tab; the button starts hidden
            // and is shown only once a first tab exists.
            this.NewTabRequested += DataPreviewTabControlWPF_NewTabRequested;
            this.TabOverflowBehavior = TabOverflowBehavior.ShowOverflowMenuAndScrollButtons;
           
            this.HasNewTabButton = false;
            this.HasTabCloseButtons = true;
            this.MenuOpening += DataPreviewTabControlWPF_MenuOpening;
            this.TabClosing += DataPreviewTabControlWPF_TabClosing;
            this.NewTabButtonStyle = ModifyAddNewTabButtonStyle();
        }

        private void DataPreviewTabControlWPF_MenuOpening(object sender, AdvancedTabControlMenuEventArgs e)
        {
            // The menu is built fresh on each opening, so the commands are new objects every time.
            e.Menu = new ContextMenu();
            AddContextMenu(e.Menu);
        }

        private void DataPreviewTabControlWPF_NewTabRequested(object sender, EventArgs e)
        {
            var title = PreviewString;
            var window = new DataPreviewControlWPF();
            var tabItem = new AdvancedTabItem
            {
                Header = title
            };

            var count = this.Items.Count;
            tabItem.Content = window;

            // Items.Count is never negative, so the new tab always goes in at the end of the list.
            if (count >= 0)
                this.Items.Insert(count, tabItem);
            else
                this.Items.Add(tabItem);

            SelectedItem = tabItem;
        }

        #region ContextMenu
        private void AddContextMenu(ContextMenu menu)
        {
            this.AddItemInMenu(menu, new DataPreviewCommandClose());
            this.AddItemInMenu(menu, new DataPreviewCommandCloseAll());
            this.AddItemInMenu(menu, new DataPreviewCommandCloseExceptThis());
        }

        private void AddItemInMenu(ContextMenu menu, ICommand command)
        {
            var menuItem = new MenuItem { Header = command.Descriptor.MenuItemText };
            // The command is checked again at click time, so a command that has become disallowed
            // since the menu opened does nothing.
            menuItem.Click += async (sender, e) =>
            {
                if (command == null || !command.IsAllowed)
                    return;
                if (command.IsAsync)
                    await command.RunCommandAsync();
                else
                    command.RunCommand();
            };
            menu.Items.Add(menuItem);
        }
        #endregion

        /// <summary>
        /// When a tab is selected, only that tab decides the answer. All tabs are checked only when
        /// nothing is selected.
        /// </summary>
        public bool IsPreviewRunning()
        {
            if (SelectedItem != null)
            {
                return IsPagePreviewEnabled(SelectedItem as AdvancedTabItem);
            }

            return Items.Cast<AdvancedTabItem>().Select(page => IsPagePreviewEnabled(page)).Any(isPreviewRunning => isPreviewRunning);
        }

        private bool IsPagePreviewEnabled(AdvancedTabItem page)
        {
            if (page.Content == null) return false;

            // A tab whose content is not a preview viewer counts as not running.
            return (page.Content as DataPreviewControlWPF)?.IsPreviewRunning ?? false;
        }

        public void PerformPreview(DataflowDocument document, string actionName, DataPreviewType previewType)
        {
            // If the selected tab holds no preview viewer, the result is null and no data is
            // shown.
            CreateControlIfNotExist(document.Name, actionName)?.ShowData(document, actionName, previewType);
        }

        private void SetTabName(string documentName, string actionName) 
        {
            var text = FilePath.GetFileNameWithoutExtension(documentName) + " - " + actionName;
            (SelectedItem as AdvancedTabItem).Header = text;
        }

        /// <summary>
        /// The title passed on is always "Preview ", so CreateTabPage reuses a tab that still has
        /// that header instead of adding one. Renamed tabs no longer match it.
        /// </summary>
        public DataPreviewControlWPF CreateControlIfNotExist(string documentName, string actionName)
        {
            var viewer = CurrentControl;
            var toolTip = actionName;
            var title = PreviewString;
            if (viewer == null)
            {
                CreateTabPage(title, toolTip);
                // Called after the tab is added, so with exactly one tab the new-tab button
                // becomes visible.
                ValidateAndSetNewTabButtonVisibility(true);
            }
            (SelectedItem as AdvancedTabItem).ToolTip = toolTip;
            SetTabName(documentName, actionName);
            return this.CurrentControl;
        }

        private void DataPreviewTabControlWPF_TabClosing(object sender, AdvancedTabItemEventArgs e)
        {
            // When one tab is left as a close begins, the new-tab button is hidden again.
            ValidateAndSetNewTabButtonVisibility(false);
        }

        private void ValidateAndSetNewTabButtonVisibility(bool visibilty)
        {
            if (Items.Count == 1)
            {
                HasNewTabButton = visibilty;
            }
        }

        public void ClearAllTabs()
        {
            Items.Clear();
        }

        /// <summary>
        /// Null when nothing is selected, the selection is not an AdvancedTabItem, its content is
        /// null, or its content is some other control.
        /// </summary>
        public DataPreviewControlWPF CurrentControl => SelectedItem is not AdvancedTabItem { Content: not null } tabItem ? default : tabItem.Content as DataPreviewControlWPF;

        /// <summary>
        /// A tab whose header text equals the title is selected and its tooltip left as it was.
        /// Only a new tab gets the tooltip.
        /// </summary>
        public void CreateTabPage(string title, string toolTip)
        {
            foreach (AdvancedTabItem tab in Items)
            {
                if (tab.Header?.ToString()?.Equals(title) == true)
                {
                    SelectedItem = tab;
                    return;
                }
            }

            var tabItem = new AdvancedTabItem
            {
                Header = title,
                Content = new DataPreviewControlWPF()
            };

            Items.Add(tabItem);
            SelectedItem = tabItem;

            if (!string.IsNullOrEmpty(toolTip))
                tabItem.ToolTip = toolTip;
        }

        /// <summary>
        /// The button shows "+" as its content and "Add New View" as its tooltip.
        /// </summary>
        private Style ModifyAddNewTabButtonStyle()
        {
            var newTabStyle = new Style(typeof(Button));
            newTabStyle.Setters.Add(new Setter(ContentControl.ContentProperty, "+"));
            newTabStyle.Setters.Add(new Setter(ToolTipService.ToolTipProperty, "Add New View"));

            return newTabStyle;
        }
    }
}
