/*
 * Layout builder page for time series plots, hosted in a LayoutEditorControlWPF. The constructor
 * wires the editor's metadata-change and popup-menu events. OnActionChanged loads the current
 * IHasLayout item data into the editor, and GetPageCommands passes the editor's commands to the
 * host. On each popup request the page shows a registered copy of the grid's menu in place of the
 * original.
 */
using System;
using Selmerel.Controls.DataTransfer.Wizards;
using System.Collections.Generic;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WrapperContainers.BarControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
        Title = "Layout Builder",
        Tooltip = "Layout Builder")]
    public class WizardPageTimeSeriesPlotsLayoutWPF : WizardPageFlowBaseWPF
    {
        private const string _AnalyticsGridMenuName = "AnalyticsLayoutGridPopupMenu";

        /// <summary>
        /// A direct cast: reading it throws if the editor is not a LayoutEditorControlWPF, so
        /// EditorControlType and this cast must agree.
        /// </summary>
        protected LayoutEditorControlWPF LayoutBuilderControl => (LayoutEditorControlWPF)editorControl;

        protected override Type EditorControlType => typeof(LayoutEditorControlWPF);

        public WizardPageTimeSeriesPlotsLayoutWPF() : base()
        {
            // These subscriptions need editorControl to be assigned by the time this constructor
            // body runs.
            LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
            LayoutBuilderControl.PopupMenuRequested += MetaObjectBuilderControl_PopupMenuRequested;
            LayoutBuilderControl.TreeHeading = string.Empty;
        }

        private void MetaObjectBuilderControl_PopupMenuRequested(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as SelmerelDataGridWpf;
            var menu = BuildMenu(grid);
            menu.Show(grid);
        }

        /// <summary>
        /// Each call builds a new menu named by _AnalyticsGridMenuName from clones of each of the
        /// grid's own command links. It registers the menu with the IDE bar manager before the
        /// caller shows it.
        /// </summary>
        private PopupMenuBase BuildMenu(SelmerelDataGridWpf dataGridView)
        {
            var originalMenu = dataGridView.GetPopupMenu();
            var newMenu = PopupMenuBase.CreateInstance(_AnalyticsGridMenuName, IdeManager.Instance);

            foreach (var commandLink in originalMenu.CommandLinks)
            {
                newMenu.CommandLinks.Add(commandLink.Clone());
            }

            IdeManager.Instance.BarManager.PopupMenus.Add(newMenu);

            return newMenu;
        }

        private void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {

        }

        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            // A new list is returned, which is empty when the editor or its commands are null.
            var commandLinks = new List<ISelmerelBarCommandLink>();

            if (LayoutBuilderControl != null && LayoutBuilderControl.Commands != null)
            {
                commandLinks.AddRange(LayoutBuilderControl.Commands);
            }

            return commandLinks;
        }

        protected override void OnActionChanged()
        {
            if (ItemData is not IHasLayout hasLayout)
            {
                return;
            }

            // The tree settings follow SupportsTreeLayout and are set before the try, so they
            // remain even if loading the item data fails. Load errors are dropped in safe mode and
            // shown otherwise.
            LayoutBuilderControl.ShowTreeVisibilityCommand = hasLayout.SupportsTreeLayout;

            LayoutBuilderControl.TreeVisible = hasLayout.SupportsTreeLayout;

            try
            {
                LayoutBuilderControl.ItemData = hasLayout;

                LayoutBuilderControl.DisableColumns();
            }
            catch (Exception ex)
            {
                if (DesignerContext.IsSafeMode)
                {
                    return;
                }

                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
