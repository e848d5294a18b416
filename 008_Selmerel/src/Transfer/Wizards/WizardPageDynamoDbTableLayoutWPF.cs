/*
 * Shows a DynamoDB source's layout in the shared layout editor control. OnActionChanged configures
 * the control each time the page's item changes. For a DynamoDB source it makes the tree read-only
 * and subscribes to MetaModified. It then hands the item to the control, marshalling to the UI
 * thread when needed. When the layout metadata changes, the handler converts it to a schema and
 * runs post-load processing. GetPageCommands exposes the editor control's own commands as the
 * page's commands.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Source_and_Destination;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DynamoDb", Title = "DynamoDB Pick Table Layout", Tooltip = "DynamoDB Pick Table Layout")]
    public class WizardPageDynamoDbTableLayoutWPF : WizardPageLayoutEditorWPF
    {
        private delegate void SetItemDataDelegate(IHasLayout iHasLayout);

        private const string _GridMenuName = "FunctionLayoutGridPopupMenu";

        /// <summary>
        /// Direct cast: ItemData of another type throws instead of giving null.
        /// </summary>
        private DataflowItemDataSourceDynamoDb _dynamoDbSource => (DataflowItemDataSourceDynamoDb)ItemData;

        protected override void OnActionChanged()
        {
            var action = (IHasLayout)ItemData;
            // Removing the handler before adding it keeps exactly one subscription when
            // OnActionChanged runs more than once.
            if ((DataflowItemDataSourceDynamoDb)ItemData != null)
            {
                LayoutBuilderControl.MetaModified -= LayoutBuilderControl_MetaModified;
                LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
                LayoutBuilderControl.IsReadOnlyMode = true;
                LayoutBuilderControl.SetFieldLengthType = true;
            }

            // These display settings apply whether or not the item is a DynamoDB source.
            LayoutBuilderControl.SkipSort = true;
            LayoutBuilderControl.ShowTreeVisibilityCommand = true;
            LayoutBuilderControl.TreeVisible = true;
            LayoutBuilderControl.ItemData = action;
            LayoutBuilderControl.DesignerContext = DesignerContext;

            // Assigns the item again through the dispatcher-aware helper, so the final assignment
            // happens on the UI thread.
            SetItemDataToLayoutBuilderControl(action);
        }

        /// <summary>
        /// Called off the UI thread, it re-invokes itself synchronously through Dispatcher.Invoke,
        /// where CheckAccess then succeeds and the assignment runs.
        /// </summary>
        private void SetItemDataToLayoutBuilderControl(IHasLayout iHasLayout)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { SetItemDataToLayoutBuilderControl(iHasLayout); });
            }
            else
            {
                LayoutBuilderControl.ItemData = iHasLayout;
            }
        }

        /// <summary>
        /// Returns a new list, empty when the control has no commands, so callers can modify it
        /// without touching the control's collection.
        /// </summary>
        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            List<ISelmerelBarCommandLink> commands = new List<ISelmerelBarCommandLink>();
            if (LayoutBuilderControl.Commands != null)
            {
                commands.AddRange(LayoutBuilderControl.Commands);
            }

            return commands;
        }

        /// <summary>
        /// Copies a clone of each command link from the grid's popup menu into a new menu named by
        /// _GridMenuName. It appends a CopyThisValueToAllFields link and registers the menu with
        /// the IDE bar manager.
        /// </summary>
        private void BuildMenu(SelmerelDataGridWpf dataGridView)
        {
            var finalMenu = dataGridView.GetPopupMenu();

            var popupMenu =
                PopupMenuBase.CreateInstance(_GridMenuName, IdeManager.Instance);

            foreach (ISelmerelBarCommandLink commandLink in finalMenu.CommandLinks)
                popupMenu.CommandLinks.Add(commandLink.Clone());

            ToolBarBuilderBase builder = new ToolBarBuilderBase();
            builder.AddPopupMenuLink(popupMenu.CommandLinks, typeof(CopyThisValueToAllFields));
            IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
        }

        /// <summary>
        /// Acts only when the sender's item is a DynamoDB source. Evaluating _dynamoDbSource also
        /// requires the page's own ItemData to cast to that type.
        /// </summary>
        private void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            var action = (sender as LayoutEditorControlWPF).ItemData;
            if (action == null)
            {
                return;
            }

            var dynamoDb = action as DataflowItemDataSourceDynamoDb;
            if (dynamoDb != null && _dynamoDbSource != null)
            {
                // Converts the layout metadata to a schema and runs its post-load step on the
                // result.
                var layoutEntity = dynamoDb.Layout.Meta.ToSchema();
                layoutEntity.PerformPostLoad();
            }
        }
    }
}
