/*
 * Grid for a job list whose context menu is built once, on first request, into the IDE-wide bar
 * manager under a fixed name, then shown over this grid each time; every instance shares that
 * single menu.
 */
using System.Windows.Forms;
using Selmerel.DataTransfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Services;
using Selmerel.Persistence;

namespace Selmerel.ServerManager
{
	public class JobListGrid : SelmerelDataGridView
	{
		/// <summary>
		/// Registry key for the menu; because the bar manager comes from the IDE singleton, all
		/// grids look up the same menu.
		/// </summary>
		private const string _MenuName = "JobListGridPopupMenu";

		public JobListGrid()
		{
			AlternatingRowsDefaultCellStyle = null;
		}

		#region Properties

		public JobInfoListControl JobInfoListControl { get; set; }

		#endregion Properties

		protected override void ShowPopupMenu()
		{
			// -----------------------------------------------------------------
			// Lazy creation of popup menu:
			// -----------------------------------------------------------------
			if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_MenuName))
			{
				// Create the popup menu
				PopupMenuBase popupMenu = new PopupMenuBase(_MenuName, IdeManager.Instance);

				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
				
				ServerToolbarBuilder serverToolbarBuilder = new ServerToolbarBuilder();

				serverToolbarBuilder.BuildJobListPopupMenu(popupMenu);
			}

			((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_MenuName]).Show(this);
		}
	}
}
