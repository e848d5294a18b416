/*
 * A grid of server users with whole-row selection that shows a shared context menu when the base
 * class asks for one. The first request creates the menu, registers it with the IDE bar manager
 * under a fixed name and has ServerToolbarBuilder fill it with items, and later requests reuse the
 * registered menu.
 */
using System;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.Bars.WinForms;
using Selmerel.IDE;
using Selmerel.WindowsControls;

using Selmerel.Transfer;
using Selmerel.Core;
namespace Selmerel.ServerManager
{
    public class ServerUsersGrid : SelmerelDataGridView
    {
        private const string _MenuName = "ServerUsersGridPopupMenu";

        #region Constructors

        public ServerUsersGrid()
        {
            MRUTag = "ServerUsersGrid";
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            
        }
        #endregion

        public ServerUsersControl ServerUsers
        {
            get;
            set;
        }


        protected override void ShowPopupMenu()
        {
            // The menu is built only when the bar manager does not already hold it, so every grid
            // instance shares the one menu registered under _MenuName.
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_MenuName))
            {
                var popupMenu = new PopupMenuBase(_MenuName, IdeManager.Instance);

                IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);

                var serverToolbarBuilder = new ServerToolbarBuilder();
                serverToolbarBuilder.BuildServerUsersPopupMenu(popupMenu);
            }

            ((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_MenuName]).Show(this);
        }
    }
}
