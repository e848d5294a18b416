/*
 * Shows a MongoDB destination's layout tree in the shared layout editor. After the base handling,
 * OnActionChanged makes the tree editable as an output layout and subscribes to MetaModified. It
 * then gives the control the destination item. Any exception during this setup is shown to the
 * user. When the layout metadata changes, the handler converts it to a schema and runs post-load
 * processing. GetPageCommands exposes the editor control's commands as the page's commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MongoDb", Title = "MongoDB Layout", Tooltip = "MongoDB Layout Tree")]
    public class WizardPageMongoLayoutWPF : WizardPageLayoutEditorWPF
    {
        private const string _GridMenuName = "FunctionLayoutGridPopupMenu";

        protected override void OnActionChanged()
        {
            // The base setup runs first, and the MongoDB-specific settings below then take effect
            // on top of it.
            base.OnActionChanged();

            try
            {
                var action = ItemData as IHasLayout;

                // Direct cast: it throws for any other item type, which the catch below reports.
                // So mongoSource is null only when ItemData is null.
                var mongoSource = (DataflowItemDataDestinationMongoDb)ItemData;

                if (action == null && mongoSource == null)
                {
                    return;
                }

                if (mongoSource != null)
                {
                    LayoutBuilderControl.IsReadOnlyMode = false;
                    LayoutBuilderControl.SetFieldLengthType = true;
                    LayoutBuilderControl.SkipSort = true;
                    // Removing the handler before adding it keeps exactly one subscription across
                    // repeated calls.
                    LayoutBuilderControl.MetaModified -= LayoutBuilderControl_MetaModified;
                    LayoutBuilderControl.MetaModified += LayoutBuilderControl_MetaModified;
                    LayoutBuilderControl.IsOutputLayout = true;
                }

                LayoutBuilderControl.ShowTreeVisibilityCommand = true;
                LayoutBuilderControl.ShowTreeVisibilityCommand = true;
                LayoutBuilderControl.TreeVisible = true;
                // The control receives the destination item itself, not the IHasLayout view read
                // above.
                LayoutBuilderControl.ItemData = mongoSource;
                LayoutBuilderControl.DesignerContext = DesignerContext;
            }
            catch (System.Exception exp)
            {
                InfoBoxWPF.ShowError(exp);
            }
        }

        /// <summary>
        /// Copies a clone of each command link from the grid's popup menu into a new named menu. It
        /// adds a CopyThisValueToAllFields link and registers the menu with the IDE bar manager.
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
        /// Null-safe on the control itself; it returns an empty new list when there is no control
        /// or no commands.
        /// </summary>
        public override List<ISelmerelBarCommandLink> GetPageCommands()
        {
            List<ISelmerelBarCommandLink> commands = new List<ISelmerelBarCommandLink>();
            if (LayoutBuilderControl?.Commands != null)
            {
                commands.AddRange(LayoutBuilderControl.Commands);
            }

            return commands;
        }

        /// <summary>
        /// Reads the sender's Action property and acts only when it is a MongoDB destination.
        /// </summary>
        private void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            var action = (sender as LayoutEditorControlWPF).Action;
            if (action == null)
            {
                return;
            }

            var mongoDb = action as DataflowItemDataDestinationMongoDb;
            if (mongoDb != null)
            {
                var layoutEntity = mongoDb.Layout.Meta.ToSchema();
                layoutEntity.PerformPostLoad();
            }
        }
    }
}
