/*
 * Tree browser for a virtual data model that opens a context menu for a node: entity nodes get a
 * menu built from the node's action, element nodes get one built from their table and field, and
 * other nodes get none.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserTreeVirtual : ModelBrowserBaseTree
    {
        private System.ComponentModel.IContainer components;

        public DataModelBrowserTreeVirtual()
        {
            InitializeComponent();
        }

        protected override void ShowPopupMenu(TreeNode node)
        {
            Selmerel.IDE.PopupMenuBase popupMenu = null;

            if (node is EntityNode)
            {
                var popupMenuBuilder = new DataModelVirtualEntityPopupMenuBrowser();

                popupMenu = popupMenuBuilder.GetEntityPopupMenu(((EntityNode)node).Action);
            }
            else if (node is ElementNode)
            {
                // Element nodes of an entity table get a menu built from the table and the field.
                var popupMenuBuilder = new DataModelVirtualElementPopupMenuBrowser();
                // When the element's table is not a DataModelItemDataEntityTable, popupMenu stays
                // null and nothing is shown.
                if (((ElementNode)node).Table is DataModelItemDataEntityTable entityTable)
                    popupMenu = popupMenuBuilder.GetElementPopupMenu(entityTable, new List<IMetaElementWithKey> { ((ElementNode)node).Field });
            }

            // The null-conditional call makes an unmatched node a silent no-op.
            popupMenu?.Show(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
