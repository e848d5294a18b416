/*
 * Binds a database-writer dataflow item to its settings panel, mapping the `PortType` radio
 * buttons and the `WritePorts` flag check boxes both ways. `RefreshView` pushes model values into
 * the controls while `_ModifiedByRefresh` is raised, so the change handlers skip writing back.
 * User clicks go the other way: the radio buttons set `PortType`, and the check boxes rebuild
 * `WritePorts`. Upsert is kept exclusive of Insert and Update. Creating a new table forces Insert
 * only and locks the boxes, parking the earlier ports in `_PrevWritePorts`. The matching-key
 * picker appears only when some choice needs keys, and its list is rebuilt each time.
 */
using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public partial class DbWriterControl : BaseControl
	{
		/// <summary>
		/// Raised while code sets control states so the `CheckedChanged` handlers and
		/// `HandleUpdataActionChanged` return early; each raise is paired with a reset on the next
		/// lines, and nothing here resets it if a call in between throws.
		/// </summary>
		private bool _ModifiedByRefresh;
		/// <summary>
		/// Holds the `WritePorts` value that the new-table pass replaced with Insert, so a later
		/// pass in per-action mode can put it back.
		/// </summary>
		private WritePorts _PrevWritePorts;

		public bool SupportsUpsert { get; set; }

		public DbWriterControl()
		{
			InitializeComponent();
			AddDelegates();
		}

		/// <summary>
		/// Null if `CurrentInstance` is some other item type; every handler and refresh step
		/// dereferences it without a check.
		/// </summary>
		private DataflowItemDataDestinationDatabase DataflowItemDataDestinationDatabase => CurrentInstance as DataflowItemDataDestinationDatabase;

		protected override void RefreshView()
		{
			base.RefreshView();
			_ModifiedByRefresh = true;

			// The two radio buttons mirror the two `PortType` values; any other value leaves both
			// unchecked.
			radioButtonUpdateStrategy.Checked = DataflowItemDataDestinationDatabase.PortType == WritePortType.Single;
			radioButtonAction.Checked = DataflowItemDataDestinationDatabase.PortType == WritePortType.OneForEachAction;
			HandleActionOptions();
			checkBoxUpsert.Visible = DataflowItemDataDestinationDatabase.DbInfo.GetProvider().SupportsUpsert;

			_ModifiedByRefresh = false;
		}

		private void AddDelegates()
		{
			radioButtonAction.CheckedChanged +=  radioButtonAction_CheckedChanged;
			radioButtonUpdateStrategy.CheckedChanged += radioButtonUpdateStrategy_CheckedChanged;
			checkBoxDelete.CheckedChanged += checkBoxDelete_CheckedChanged;
			checkBoxInsert.CheckedChanged += checkBoxInsert_CheckedChanged;
			checkBoxUpdate.CheckedChanged += checkBoxUpdate_CheckedChanged;
		}

		/// <summary>
		/// Update and Upsert are exclusive, so checking Update clears Upsert. The flag is raised so
		/// that clearing Upsert does not run its own rebuild, leaving one rebuild below.
		/// </summary>
		private void checkBoxUpdate_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			if (checkBoxUpdate.Checked)
			{
				_ModifiedByRefresh = true;
				checkBoxUpsert.Checked = false;
				_ModifiedByRefresh = false;
			}

			HandleUpdataActionChanged();
		}

		private void checkBoxInsert_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			if (checkBoxInsert.Checked)
			{
				_ModifiedByRefresh = true;
				checkBoxUpsert.Checked = false;
				_ModifiedByRefresh = false;
			}

			HandleUpdataActionChanged();
		}

		/// <summary>
		/// Delete has no exclusivity rule, and the refresh guard is checked inside
		/// `HandleUpdataActionChanged`.
		/// </summary>
		private void checkBoxDelete_CheckedChanged(object sender, EventArgs e)
		{
			HandleUpdataActionChanged();
		}

		/// <summary>
		/// Checking Upsert clears both Insert and Update under the guard, so the model gets one
		/// rebuild with Upsert alone plus whatever Delete holds.
		/// </summary>
		private void checkBoxUpsert_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			if (checkBoxUpsert.Checked)
			{
				_ModifiedByRefresh = true;
				checkBoxInsert.Checked = false;
				checkBoxUpdate.Checked = false;
				_ModifiedByRefresh = false;
			}

			HandleUpdataActionChanged();
		}

		/// <summary>
		/// Rebuilds the flags from scratch rather than toggling one bit, so the model always
		/// matches the four boxes; for example, Update and Delete checked gives `Update | Delete`.
		/// </summary>
		private void HandleUpdataActionChanged()
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			DataflowItemDataDestinationDatabase.WritePorts = WritePorts.None;

			if (checkBoxUpdate.Checked)
			{
				DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Update;
			}

			if (checkBoxDelete.Checked)
			{
				DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Delete;
			}

			if (checkBoxInsert.Checked)
			{
				DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Insert;
			}

			if (checkBoxUpsert.Checked)
			{
				DataflowItemDataDestinationDatabase.WritePorts |= WritePorts.Upsert;
			}

			HandleVisibilityMatchingKeys();
		}

		private void radioButtonUpdateStrategy_CheckedChanged(object sender, EventArgs e)
		{
			TopOptionChanged();
		}

		/// <summary>
		/// Both radio buttons route here, so `PortType` is decided only by whether
		/// `radioButtonUpdateStrategy` is checked.
		/// </summary>
		private void TopOptionChanged()
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			if (radioButtonUpdateStrategy.Checked)
			{
				DataflowItemDataDestinationDatabase.PortType = WritePortType.Single;
			}
			else
			{
				DataflowItemDataDestinationDatabase.PortType = WritePortType.OneForEachAction;
			}

			// `HandleActionOptions` writes model flags into the check boxes; the guard stops those
			// writes from being read back as user edits.
			_ModifiedByRefresh = true;
			HandleActionOptions();
			_ModifiedByRefresh = false;
		}

		private void radioButtonAction_CheckedChanged(object sender, EventArgs e)
		{
			TopOptionChanged();
		}

		/// <summary>
		/// This handles the action options enabled/disabled
		/// </summary>
		private void HandleActionOptions()
		{
			if (DataflowItemDataDestinationDatabase.PortType == WritePortType.Single)
			{
				groupBoxActions.Enabled = false;
			}
			else
			{
				// None and Insert only are skipped. Each pass in new-table mode saves the current
				// ports, and the saved value is cleared once it has been restored.
				if (_PrevWritePorts != WritePorts.None && 
					_PrevWritePorts != WritePorts.Insert)
				{
					DataflowItemDataDestinationDatabase.WritePorts = _PrevWritePorts;
					_PrevWritePorts = WritePorts.None;
				}

				groupBoxActions.Enabled = true;

				// The check boxes are set from the flags one by one; the refresh guard is up in
				// both callers, so these assignments do not rebuild `WritePorts`.
				checkBoxDelete.Checked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Delete);
				checkBoxUpdate.Checked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Update);
				checkBoxInsert.Checked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Insert);
				checkBoxUpsert.Checked = DataflowItemDataDestinationDatabase.WritePorts.HasFlag(WritePorts.Upsert);
			}

			HandleVisibilityOfOptionsFOrNewTable();
			HandleVisibilityMatchingKeys();
		}

		/// <summary>
		/// When the options ask for a new table, all four boxes are disabled and the state is
		/// forced to Insert only, both in the controls and in the model. This runs for the
		/// single-port type too.
		/// </summary>
		private void HandleVisibilityOfOptionsFOrNewTable()
		{
			checkBoxDelete.Enabled = checkBoxUpdate.Enabled = checkBoxUpsert.Enabled = checkBoxInsert.Enabled =
				!DataflowItemDataDestinationDatabase.DbWriterOptions.CreateNewTable;

			var IsCreatingNewTable = DataflowItemDataDestinationDatabase.DbWriterOptions.CreateNewTable;

			if (IsCreatingNewTable)
			{
				checkBoxDelete.Checked = false;
				checkBoxUpdate.Checked = false;
				checkBoxUpsert.Checked = false;
				checkBoxInsert.Checked = true;
				
				// The current ports are saved before being overwritten, because the restore in
				// `HandleActionOptions` reads this field.
				_PrevWritePorts = DataflowItemDataDestinationDatabase.WritePorts;
				DataflowItemDataDestinationDatabase.WritePorts = WritePorts.Insert;
			}

			if (!checkBoxDelete.Enabled)
				checkBoxDelete.Checked = false;

			if (!checkBoxUpdate.Enabled)
				checkBoxUpdate.Checked = false;

			if (!checkBoxUpsert.Enabled)
				checkBoxUpsert.Checked = false;

			if (!checkBoxInsert.Enabled && !IsCreatingNewTable)
				checkBoxInsert.Checked = false;
		}

		/// <summary>
		/// This will handle if the matching keys should be visible. It depends on whether the Single port is selected or Delete, Update or Upsert is checked.
		/// </summary>
		private void HandleVisibilityMatchingKeys()
		{
			if (radioButtonUpdateStrategy.Checked || checkBoxDelete.Checked || checkBoxUpdate.Checked || checkBoxUpsert.Checked)
			{
				groupBoxMatchingKeys.Visible = true;
				RefreshKeys();
				return;
			}

			groupBoxMatchingKeys.Visible = false;
		}

		/// <summary>
		/// The drop-down items are rebuilt from the item's current `Layout` and sorted before
		/// `KeyFields` is applied as the checked set, and the control is then redrawn.
		/// </summary>
		private void RefreshKeys()
		{
			// Refresh list of keys and check the ones which are selected
			multiSelectDropDownButtonForKeys.Items.DropDownItems = MakeSettingFieldCollection(DataflowItemDataDestinationDatabase.Layout);
			multiSelectDropDownButtonForKeys.Items.DropDownItems.Sort();
			multiSelectDropDownButtonForKeys.Items.CheckedItems = DataflowItemDataDestinationDatabase.DbWriterOptions.KeyFields;
			multiSelectDropDownButtonForKeys.RefreshView();
		}

		/// <summary>
		/// Overrides the designer's fixed captions with the localized strings after the base class
		/// has localized its own.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			radioButtonUpdateStrategy.Text = Localizable.Controls.DbWriterControl_radioButtonUpdateStrategy_Text;
			radioButtonAction.Text = Localizable.Controls.DbWriterControl_radioButtonAction_Text;
			checkBoxInsert.Text = Localizable.Controls.DbWriterControl_checkBoxInsert_Text;
			checkBoxUpdate.Text = Localizable.Controls.DbWriterControl_checkBoxUpdate_Text;
			checkBoxDelete.Text = Localizable.Controls.DbWriterControl_checkBoxDelete_Text;
			checkBoxUpsert.Text = Localizable.Controls.DbWriterControl_checkBoxUpsert_Text;
			multiSelectDropDownButtonForKeys.PopupItemKey = Localizable.Controls.DbWriterControl_multiSelectDropDownButtonForKeys_PopupItemKey;
			labelKeyField.Text = Localizable.Controls.DbWriterControl_labelKeyField_Text;
			groupBoxInputPorts.Text = Localizable.Controls.DbWriterControl_groupBoxInputPorts_Text;
			label1.Text = Localizable.Controls.DbWriterControl_label1_Text;
			label2.Text = Localizable.Controls.DbWriterControl_label2_Text;
		}
	}
}
