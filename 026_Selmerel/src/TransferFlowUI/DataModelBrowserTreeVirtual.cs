using Selmerel.IDE;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelBrowserTreeVirtual : ModelBrowserBaseTreeWPF
    {
        /// <summary>
        /// Entity nodes and element nodes of an entity table get a menu. For any other node, menu
        /// stays null and nothing is shown.
        /// </summary>
        protected override void ShowPopupMenu(TreeViewItem node)
        {
            PopupMenuBase menu = null;
            if (node is EntityNode entityNode)
            {
                var menuBrowser = new DataModelVirtualEntityPopupMenuBrowser();
                menu = menuBrowser.GetEntityPopupMenu(entityNode.Action);
            }
            else if (node is ElementNode elementNode)
            {
                var menuBrowser = new DataModelVirtualElementPopupMenuBrowser();
                if (elementNode.Table is DataModelItemDataEntityTable entityTable)
                    menu = menuBrowser.GetElementPopupMenu(entityTable, new List<IMetaElementWithKey> { elementNode.Field });
            }

            menu?.Show(this);
        }
    }
}
