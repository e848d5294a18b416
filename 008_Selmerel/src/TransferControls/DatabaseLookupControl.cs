/*
 * Edits a database lookup dataflow item, reached by casting Action to
 * IDataflowItemDataDBLookupMap. RefreshView copies the item's table, where clause, detached
 * settings and connection options into the controls while _ModifiedByRefresh is true. The change
 * handlers return early while that flag is set; otherwise each writes one edited value back into
 * the item. Choosing a new table reloads both column lists from the provider's schema and resets
 * the item's input parameters and return column.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public partial class DatabaseLookupControl : BaseDataFlowItemEditorControl
	{
		public DatabaseLookupControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Widens the designer value, which allows tables only, so views can be picked too.
			tableInfoControl.TableObjectTypes = TableObjectTypes.Table | TableObjectTypes.View;
			tableInfoControl.TableControlUsage = TableControlUsage.Source;
			tableInfoControl.TableInfoChanged += tableInfoControl_TableInfoChanged;
			selmerelDataGridView1.CellValueChanged += selmerelDataGridView1_CellValueChanged;
			selmerelDataGridView1.RowsRemoved += selmerelDataGridView1_RowsRemoved;
			textBoxWhereClause.TextChanged += textBoxWhereClause_TextChanged;

		}

		/// <summary>
		/// Null when Action is not a lookup item; the handlers below dereference it without a
		/// check.
		/// </summary>
		protected IDataflowItemDataDBLookupMap CurrentInstance => Action as IDataflowItemDataDBLookupMap;

        protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);

			// Skips the refresh until RefreshView has given the table control a data source.
			if (tableInfoControl != null && tableInfoControl.CurrentInstance != null)
			{
				tableInfoControl.RefreshView();
				panelWhereClause.Refresh();
			}
		}

		private void tableInfoControl_TableInfoChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			// A new table invalidates the old input parameters and return column, because they
			// name columns of the previous table, so both are reset and the layout is flagged for
			// rebuilding.
			CurrentInstance.TableInfo							= tableInfoControl.TableInfo;

			FillCacheKeyColumList();
			
			CurrentInstance.InputParameters.Clear();
			CurrentInstance.NeedsRebuildingLayout				= true;
			CurrentInstance.ReturnColumnName					= string.Empty;
		}

		private void FillCacheKeyColumList()
		{
			// Without both a connection and a table there is no schema to read, so the lists keep
			// their current contents.
			if (CurrentInstance.DbInfo == null || CurrentInstance.TableInfo == null)
			{
				return;
			}

			Table table = null;

			try
			{
				table = CurrentInstance.DbInfo.GetProvider().GetTableSchema(CurrentInstance.TableInfo, CurrentInstance.DbInfo);
			}
			catch (DbProviderException dbEx)
			{
				// On a schema failure the error is shown and the lists are left unchanged.
				InfoBox.ShowError(dbEx);
				return;
			}

			// Removing rows raises RowsRemoved; outside a refresh, that rewrites InputParameters
			// from the now empty grid.
			selmerelDataGridView1.Rows.Clear();
			((DataGridViewComboBoxColumn)selmerelDataGridView1.Columns[0]).Items.Clear();
			
			comboBoxReturnColumn.Items.Clear();
			
			// Each schema column becomes both a return-column choice and an input-column choice,
			// in schema order.
			foreach (TableColumn column in table.Columns)
			{
				comboBoxReturnColumn.Items.Add(column.Name);
				((DataGridViewComboBoxColumn)selmerelDataGridView1.Columns[0]).Items.Add(column.Name);
			}
		}

		private void selmerelDataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			RefreshInputParameters();
		}

		private void selmerelDataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			RefreshInputParameters();
		}

		private void RefreshInputParameters()
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			// Rebuilt from scratch in grid order, skipping blank cells and keeping duplicates; for
			// example, rows "Id", "" and "Code" give ["Id", "Code"].
			CurrentInstance.InputParameters.Clear();

			foreach (DataGridViewRow row in selmerelDataGridView1.Rows)
			{
				if (row.Cells[0] != null && !string.IsNullOrEmpty(row.Cells[0].FormattedValue.ToString()))
				{
					CurrentInstance.InputParameters.Add(row.Cells[0].FormattedValue.ToString());
				}
			}
		}

		private void FillInputColumns()
		{
			foreach (string inputParameter in this.CurrentInstance.InputParameters)
			{
				// Parameters naming a column missing from the current schema get no row, though
				// they remain in InputParameters until the grid is next edited.
				if (((DataGridViewComboBoxColumn)selmerelDataGridView1.Columns[0]).Items.Contains(inputParameter))
				{
					this.selmerelDataGridView1.Rows.Add(new object[] { inputParameter });
				}
			}
		}
        protected override void RefreshView()
		{
			base.RefreshView ();

			// Assigning control values below fires the change handlers; this flag stops them from
			// writing back into the item or clearing its parameters. It is reset at the end.
			_ModifiedByRefresh = true;

			tableInfoControl.CurrentInstance					= new DataSource(CurrentInstance.DbInfo);
			tableInfoControl.TableInfo							= CurrentInstance.TableInfo;
			tableInfoControl.RefreshView();

			textBoxWhereClause.Text								= CurrentInstance.WhereClause;

			groupBoxDetached.Visible = this.CurrentInstance.IsDetached;

			if (this.CurrentInstance.IsDetached)
			{
				// Must run first, because FillInputColumns only adds values already present in the
				// combo column's items.
				FillCacheKeyColumList();
				comboBoxReturnColumn.SelectedItem = CurrentInstance.ReturnColumnName;
				FillInputColumns();
			}
			// The stored count must lie in the designer's default range of 0 to 100, or assigning
			// Value throws.
			numericUpDownNumberofConnections.Value = CurrentInstance.NumberOfConnectionsToKeepOpen;
			checkBoxKeepDbConnectionsOpen.Checked = CurrentInstance.KeepDatabaseConnectionsOpen;

            ChangeVisibilityOfOptions();

			_ModifiedByRefresh = false;
		}

		private void ChangeVisibilityOfOptions()
		{
			HandleDetachedLookupOutputColumn();
			HandleKeepDbConnectionsOpen();
		}

		private void HandleKeepDbConnectionsOpen()
		{
			// The group is always hidden; the count box is enabled only while connections are kept
			// open.
			groupBoxOtherProperties.Visible = false;
			numericUpDownNumberofConnections.Enabled = CurrentInstance.KeepDatabaseConnectionsOpen;
		}

		private void HandleDetachedLookupOutputColumn()
		{
			// The chained assignment enables both controls exactly when the item is detached.
			this.comboBoxReturnColumn.Enabled = this.selmerelDataGridView1.Enabled = this.CurrentInstance.IsDetached;
		}

		private void checkBoxKeepDbConnectionsOpen_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			CurrentInstance.KeepDatabaseConnectionsOpen = checkBoxKeepDbConnectionsOpen.Checked;
			HandleKeepDbConnectionsOpen();
		}

		private void numericUpDownNumberofConnections_ValueChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			CurrentInstance.NumberOfConnectionsToKeepOpen = (int)numericUpDownNumberofConnections.Value;
		}

		private void textBoxWhereClause_TextChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			CurrentInstance.WhereClause = textBoxWhereClause.Text;
		}

		private void comboBoxReturnColumn_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// SelectedItem is null when nothing is selected, which stores a null name instead of
			// throwing.
			this.CurrentInstance.ReturnColumnName = this.comboBoxReturnColumn.SelectedItem?.ToString();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// Replaces the designer's fixed English texts with localized strings.
			this.groupBoxDatabaseLookup.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_groupBoxDatabaseLookup_Text;
			this.groupBoxDetached.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_groupBoxDetached_Text;
			this.InputColumn.HeaderText = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_InputColumn_HeaderText;
			this.label6.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_label6_Text;
			this.labelWhereClause.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_labelWhereClause_Text;
			this.labelLookupTable.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_labelLookupTable_Text;
			this.checkBoxKeepDbConnectionsOpen.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_checkBoxKeepDbConnectionsOpen_Text;
			this.label7.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_label7_Text;
			this.groupBoxOtherProperties.Text = Selmerel.Localization.Localizable.Controls.DatabaseLookupControl_groupBoxOtherProperties_Text;
		}

    }
}
