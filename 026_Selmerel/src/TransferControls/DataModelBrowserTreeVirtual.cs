using System;
using System.Windows.Forms;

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

                // Entity nodes get a menu built from the node's action.
                popupMenu = popupMenuBuilder.GetEntityPopupMenu(((EntityNode)node).Action);
            }
            else if (node is ElementNode)
            {
                // For element nodes the builder is created but no menu is assigned, so nothing is
                // shown.
                var popupMenuBuilder = new DataModelVirtualElementPopupMenuBrowser();
            }

            // Skipped when no menu was built, as for other node types.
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
