/*
 * Deletes the selected nodes from the data model browser tree. The command is enabled only when
 * the selection is non-empty and passes the deletability rules. The same selection walk also
 * provides the element paths.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserEntityDelete : DataModelBrowserCommandBase
    {
        public DataModelBrowserEntityDelete()
        {
            Descriptor = Localizable.Commands.DatamodelEntityDelete;

            var image = IconManager.GetImage(Localizable.Images.DeleteIcon);

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled
        {
            // Mirrors PopupEnabled, so the toolbar and the popup share one rule.
            get => this.PopupEnabled;
        }

        public override bool PopupEnabled
        {
            // The count check must run first, because CheckIfSelectedItemsAreDeletable reads
            // SelectedItems[0].
            get => BrowserBaseControl.Tree.SelectedItems.Count > 0 && CheckIfSelectedItemsAreDeletable();
        }

        protected override void Perform()
        {
            BrowserBaseControl.Tree.DeleteNode();
        }

        /// <summary>
        /// Collects FullPath for each selected element node and skips every other node kind, so the
        /// array can be shorter than the selection.
        /// </summary>
        protected string[] GetObjectPaths()
        {
            var paths = new List<string>();

            foreach (TreeViewItem item in BrowserBaseControl.Tree.SelectedItems)
            {
                if (item is TransferFlowUI.ElementNode elementNode)
                {
                    paths.Add(elementNode.FullPath);
                }
            }

            return paths.ToArray();
        }

        /// <summary>
        /// The kind of the first selected node decides the mode. When entities are selected, any
        /// element in the selection blocks deletion. Otherwise every item must be an element that
        /// is neither a date/time dimension nor non-renamable.
        /// </summary>
        protected bool CheckIfSelectedItemsAreDeletable()
        {
            if (((DataModelBrowserControl)BrowserBaseControl).Tree.SelectedItems[0] is TransferFlowUI.EntityNode)
            {
                foreach (TreeViewItem item in BrowserBaseControl.Tree.SelectedItems)
                {
                    if (item is TransferFlowUI.ElementNode)
                    {
                        return false;
                    }
                }
            }
            else
            {
                foreach (TreeViewItem item in BrowserBaseControl.Tree.SelectedItems)
                {
                    // Entity and entity-type nodes cannot be mixed into an element deletion.
                    if (item is TransferFlowUI.EntityNode || item is TransferFlowUI.EntityTypeNode)
                        return false;

                    if (((TransferFlowUI.ElementNode)item).Action.ItemData is IDateTimeDimension)
                    {
                        return false;
                    }

                    // Elements that cannot be renamed are also treated as not deletable.
                    if (!((TransferFlowUI.ElementNode)item).Renamable)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
