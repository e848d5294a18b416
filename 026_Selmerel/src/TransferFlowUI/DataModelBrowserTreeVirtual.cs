using Selmerel.IDE;
using System.Windows.Controls;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelBrowserTreeVirtual : ModelBrowserBaseTreeWPF
    {
        /// <summary>
        /// Only entity nodes get a menu. For any other node, menu stays null and nothing is shown.
        /// </summary>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            PopupMenuBase menu = null;
            if (node is EntityNode entityNode)
            {
                var menuBrowser = new DataModelVirtualEntityPopupMenuBrowser();
                menu = menuBrowser.GetEntityPopupMenu(entityNode.Action);
            }
            else if (node is ElementNode)
            {
                var menuBrowser = new DataModelVirtualElementPopupMenuBrowser();
            }

            menu?.Show(this);
        }
    }
}
