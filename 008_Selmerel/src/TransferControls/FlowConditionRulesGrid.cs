/*
 * Shows the rule list for a condition editor. It keeps a reference to the owning editor so that
 * commands can reach it, and it shows one popup menu that all grids share, registered by name with
 * the IDE bar manager.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;

namespace Selmerel.TransferControls
{
	public class FlowConditionRulesGrid : SelmerelDataGridView
	{
		/// <summary>
		/// Serves as the key for the single shared popup menu.
		/// </summary>
		private const string _MenuName = "ConditionalRuleListGridPopupMenu";
		private readonly ConditionControlBase _RulesControl;

		public FlowConditionRulesGrid(ConditionControlBase flowSwitchControl)
		{
			_RulesControl = flowSwitchControl;
			MRUTag = "FlowConditionRulesGrid";
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			MultiSelect = false;
			// ConditionControlBase sets ReadOnly back to false after construction so the Active
			// check boxes can be clicked.
			ReadOnly = true;
			RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
		}

		public ConditionControlBase RulesControl
		{
			get { return _RulesControl; }
		}

		protected override void ShowPopupMenu()
		{
			// The menu is created and registered only once; later calls reuse it.
			if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_MenuName))
			{
				// Create the menu
				PopupMenu popupMenu = new PopupMenuBase(_MenuName, IdeManager.Instance);

				// Add to the managers
				IdeManager.Instance.BarManager.PopupMenus.Add(popupMenu);
			}

			((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_MenuName]).Show(this);
		}
	}
}
