/*
 * Edits the index list of one ISupportsIndexes instance. The list box is bound to
 * CurrentInstance.Indexes, so a list position is also a position in that collection. Selecting an
 * entry makes ShowIndex copy that Index into the name box, the checkboxes and two grids (key
 * columns and include columns). Each later UI change is written straight back into the selected
 * Index. Programmatic fills run with _ModifiedByRefresh set, so the change handlers skip
 * write-back while the control populates itself. A primary key index also drives
 * DbFields.IsPrimaryKey in the instance's layout.
 */
namespace Selmerel.Transfer.Wizards
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Linq;
	using System.Windows.Forms;
	using Selmerel.Core;
	using Selmerel.IDE;
	using Selmerel.Localization;
	using Selmerel.TransferControls;
	using Selmerel.WindowsControls;
	using static Selmerel.Localization.Localizable;
	using static Selmerel.Localization.Localizable;
	using Index = Selmerel.Core.Index;

	/// <summary>
	/// This class adds indexes to a table and can also delete them.
	/// </summary>
	public partial class DataModelIndexListEditorControl : BaseDataFlowItemEditorControl
	{
		/// <summary>
		/// Backing field for CurrentInstance. Most methods dereference it directly, so an instance
		/// must be assigned before the list, grids or toolbar commands are used.
		/// </summary>
		private ISupportsIndexes _CurrentInstance;

		public ISupportsIndexes CurrentInstance
		{
			get => _CurrentInstance;

        set
			{
				_CurrentInstance = value;
				// Assigning null only clears the field, so the controls keep showing the previous
				// instance's content.
				if(value != null)
				{
					RefreshView();
				}
			}
		}

		/// <summary>
		/// Date and time dimension items are view-only: ShowIndex disables the three editing groups
		/// for them, whatever index is selected.
		/// </summary>
		private bool _isReadOnly => _CurrentInstance is DataModelItemDataDateDimension || _CurrentInstance is DataModelItemDataTimeDimension;

		public DataModelDocument DataModelDoc { set; get; }

		public DataModelIndexListEditorControl()
		{
			InitializeComponent();
			// The editing groups start disabled until an index is selected and shown.
			DisableControls();
			IndexListBox.SelectedIndexChanged += IndexListBox_SelectedIndexChanged;
			// The name is committed on LostFocus rather than on each keystroke, so the list box is
			// rebound once per edit.
			textBoxName.LostFocus += Name_Changed;
			checkBoxIsClustered.CheckedChanged += CheckBoxIsClustered_CheckedChanged;
			checkBoxIsPrimaryKey.CheckedChanged += CheckBoxIsPrimaryKey_CheckedChanged;
			CheckBoxColumnStore.CheckedChanged += CheckBoxColumnStore_CheckedChanged;
			checkBoxIsUnique.CheckedChanged += CheckBoxIsUnique_CheckedChanged;
			checkBoxIsUniqueConstraint.CheckedChanged += CheckBoxIsUniqueConstraint_CheckedChanged;
			dataGridViewColumns.CellValueChanged += DataGridViewColumns_CellValueChanged;
			dataGridViewColumns.RowsRemoved += DataGridViewColumns_RowsRemoved;
			// An unhandled DataGridView DataError shows the grid's default error dialog. This
			// empty handler suppresses it, for example when a cell value is not among the combo
			// column's DbFields.
			dataGridViewColumns.DataError += dataGridViewColumns_DataError;
			dataGridViewIncludeColumns.CellValueChanged += DataGridViewIncludeColumns_CellValueChanged;
			dataGridViewIncludeColumns.RowsRemoved += DataGridViewIncludeColumns_RowsRemoved;
			dataGridViewIncludeColumns.DataError += dataGridViewIncludeColumns_DataError;

			// Each tick re-evaluates which toolbar commands are enabled, so they follow selection
			// changes without explicit calls.
			Timer.Start();
			Timer.Tick += Timer_Tick;
		}

		/// <summary>
		/// Recreates the grid columns for the current instance. The combo columns bind to a
		/// snapshot list of DbFields that stores ColumnName and displays Name, so cell values are
		/// column names. UpdateColumns reads cells by position: column 0 is the name and column 1
		/// is the descending flag. If DbLayout or DbFields is null, the combos get no DataSource.
		/// ShowGrid adds rows into these columns, so this must run first.
		/// </summary>
		private void BuildGrid()
		{
			dataGridViewColumns.Columns.Clear();
			dataGridViewColumns.Columns.Add(new DataGridViewComboBoxColumn
			{
				HeaderText = Strings.NameString,
				Width = 185,
				DataSource = CurrentInstance.DbLayout?.DbFields?.ToList(),
				ValueMember = "ColumnName",
				DisplayMember = "Name"
				
			});
			var col = new DataGridViewCheckBoxColumn
			{
				HeaderText = Strings.IsDescending,
				Width = 100,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
			};
			dataGridViewColumns.Columns.Add(col);
			dataGridViewIncludeColumns.Columns.Clear();
			dataGridViewIncludeColumns.Columns.Add(new DataGridViewComboBoxColumn
			{
				HeaderText = Strings.NameString,
				Width = 185,
				DataSource = CurrentInstance.DbLayout?.DbFields?.ToList(),
				ValueMember = "ColumnName",
				DisplayMember = "Name",
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
			});
		}

		private void SetupToolbar()
		{
			var builder = new DataModelIndexListEditorControlToolbarBuilder(this);
			builder.Build(toolbarIndexListControl.CommandLinks);
		}

		private void Timer_Tick(object sender, EventArgs e) => RefreshEnabledDisabled();

		public void RefreshEnabledDisabled()
		{
			// Lets the IDE manager recompute each command link's enabled state, then repaints the
			// toolbar so the change shows.
			IdeManager.Instance.RefreshEnabledDisabled(toolbarIndexListControl.CommandLinks);
			toolbarIndexListControl.Refresh();
		}
		private void DataGridViewIncludeColumns_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// During programmatic fills, ShowGrid's Rows.Clear raises RowsRemoved. Skipping it
			// here keeps that from emptying the index's include list.
			if(_ModifiedByRefresh)
			{
				return;
			}

			UpdateIncludeColumns();
		}

		private void DataGridViewIncludeColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			UpdateIncludeColumns();
		}

		private void dataGridViewColumns_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}
		private void dataGridViewIncludeColumns_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
		}

		private void DataGridViewColumns_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			UpdateColumns();
		}

		private void DataGridViewColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

			UpdateColumns();
		}

		/// <summary>
		/// Rebuilds the whole Columns list from the grid rather than patching one cell. Rows whose
		/// name cell is null, such as the new-row placeholder, are skipped. For a primary key
		/// index, every DbField first loses IsPrimaryKey, then each field matching a row regains
		/// it. For example, rows "Id" and "Code" leave exactly those two fields marked.
		/// </summary>
		private void UpdateColumns()
		{
            if (IndexListBox.SelectedIndex == -1) return;
			var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				index.Columns.Clear();

				if(index.IsPrimaryKeyConstraint)
				{
					CurrentInstance.DbLayout.DbFields.ForEach(o => o.IsPrimaryKey = false);
				}

				for(int i = 0; i < dataGridViewColumns.RowCount; i++)
				{
					if(dataGridViewColumns[0, i].Value != null)
					{
						var col = new IndexColumn();
						col.Name = dataGridViewColumns[0, i].Value.ToString();
						// A null or unticked checkbox cell converts to false.
						col.IsDescending = Convert.ToBoolean(dataGridViewColumns[1, i].Value);
						index.Columns.Add(col);

                        var field = CurrentInstance.DbLayout.DbFields.FirstOrDefault(o => o.ColumnName == col.Name && !o.IsPrimaryKey);
						if (index.IsPrimaryKeyConstraint && field != null)
                        {
							field.IsPrimaryKey = true;
						}
					}
				}
			}

		}

		/// <summary>
		/// Same full rebuild as UpdateColumns, but include columns are kept as plain column-name
		/// strings with no sort order.
		/// </summary>
		private void UpdateIncludeColumns()
		{
			var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				index.IncludeColumns.Clear();

				for(int i = 0; i < dataGridViewIncludeColumns.RowCount; i++)
				{
					if(dataGridViewIncludeColumns[0, i].Value != null)
					{
						index.IncludeColumns.Add(dataGridViewIncludeColumns[0, i].Value.ToString());
					}
				}
			}
		}

		private void CheckBoxIsUniqueConstraint_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

            // SelectedIndex is -1 when the list is empty or unbound, and indexing Indexes with it
            // would throw.
            if (IndexListBox.SelectedIndex == -1) return;
			var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				index.IsUniqueConstraint = checkBoxIsUniqueConstraint.Checked;
				// HandleConstraints may tick the Unique box. That raises
				// CheckBoxIsUnique_CheckedChanged, which copies the value into index.IsUnique, so
				// ticking Unique Constraint also makes the index unique.
				HandleConstraints(index);
			}
		}

		private void CheckBoxIsUnique_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

            if (IndexListBox.SelectedIndex == -1) return;
			var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				index.IsUnique = checkBoxIsUnique.Checked;
			}
		}

		private void CheckBoxIsPrimaryKey_CheckedChanged(object sender, EventArgs e)
        {
			if(_ModifiedByRefresh)
			{
				return;
			}

            if (IndexListBox.SelectedIndex == -1) return;
            var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				// Unticking Primary Key needs confirmation when the index's columns are primary
				// key fields. On No, the box is restored from the model, which re-enters this
				// handler with Checked true and rewrites the same value.
				if(!checkBoxIsPrimaryKey.Checked && !ContinueRemovingPkFields(index))
				{
					checkBoxIsPrimaryKey.Checked = index.IsPrimaryKeyConstraint;
					return;
				}

				index.IsPrimaryKeyConstraint = checkBoxIsPrimaryKey.Checked;
				HandleConstraints(index);

				// On switching to primary key, the grid's columns are marked as primary key fields
				// in DbFields.
				if (index.IsPrimaryKeyConstraint)
					UpdateColumns();
			}
		}

		private void CheckBoxIsClustered_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

            if (IndexListBox.SelectedIndex == -1) return;
            var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				index.IsClustered = checkBoxIsClustered.Checked;
				// Clearing key columns must happen before RefreshColumnStoreUi, which hides the
				// key column grid for a clustered column store index.
				RefreshColumnStoreColumns(index);
				RefreshColumnStoreUi();
				HandleConstraints(index);
			}
		}

		private void CheckBoxColumnStore_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}

            if (IndexListBox.SelectedIndex == -1) return;
            var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if (index != null)
			{
				// RefreshColumnStoreUi will untick Primary Key when column store is on, so the
				// same confirmation runs here first.
				if (CheckBoxColumnStore.Checked && checkBoxIsPrimaryKey.Checked && !ContinueRemovingPkFields(index))
				{
					CheckBoxColumnStore.Checked = index.IsColumnStore;
					return;
				}

				index.IsColumnStore = CheckBoxColumnStore.Checked;
				RefreshColumnStoreColumns(index);
				RefreshColumnStoreUi();
				HandleConstraints(index);
			}
		}

		/// <summary>
		/// Clears key columns only when both flags are set. For example, IsColumnStore true with
		/// IsClustered false keeps its columns.
		/// </summary>
		private static void RefreshColumnStoreColumns(Index index)
		{
			if (!index.IsColumnStore || !index.IsClustered)
			{
				return;
			}

			index.Columns.Clear();
		}

		/// <summary>
		/// Build the index if they do not exist yet
		/// </summary>
		public void AutoGenerateIndexes()
		{
			try
			{
				// The document and its index options may be null here. The DisplayName cast throws
				// for an instance that is not a FlowItemDataBase, and the catch turns any such
				// failure into a message box.
				new DataModelIndexGenerator(DataModelDoc, DataModelDoc?.DimensionalModelSettings?.IndexOptions).BuildAutoIndexes(new List<string> { ((FlowItemDataBase)CurrentInstance).DisplayName }, CurrentInstance as DataModelItemDataEntityTable);

			}
			catch (Exception ex)
			{
				Selmerel.WindowsControls.InfoBox.Show(ex.Message);
			}

			// Runs even after a failure and selects the last entry, which is where a newly
			// generated index would appear.
			RefreshListBox(true);
		}

		private void IndexListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			ShowIndex();
		}

		/// <summary>
		/// The flag suppresses write-back while the list is rebound and the grids are rebuilt.
		/// BuildGrid precedes ShowIndex because ShowGrid fills the grid columns. ShowIndex also
		/// clears the flag on its own exit.
		/// </summary>
		protected override void RefreshView()
		{
			base.RefreshView();

			_ModifiedByRefresh = true;

			RefreshListBox();
			BuildGrid();
			SetupToolbar();
			ShowIndex();

			_ModifiedByRefresh = false;
		}

		/// <summary>
		/// Refresh the list of indexes existing within the selected DataModelEntityTable
		/// </summary>
		private void RefreshListBox(bool selectLastIndex = false)
		{
			// Setting DataSource to null loses the selection, so the item is kept to reselect it.
			// An empty collection stays unbound. With selectLastIndex on an empty list, Count - 1
			// gives -1, which means no selection.
			var selectedItem = IndexListBox.SelectedItem;
			IndexListBox.DataSource = null;
			if(CurrentInstance.Indexes.Count > 0)
			{
				IndexListBox.DataSource = CurrentInstance.Indexes;
			}

			IndexListBox.DisplayMember = "Name";

			if(selectLastIndex)
			{
				IndexListBox.SelectedIndex = IndexListBox.Items.Count - 1;
			}
			else if(CurrentInstance.Indexes.Contains(selectedItem))
			{
				IndexListBox.SelectedItem = selectedItem;
			}

            
		}

		private void Name_Changed(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

            if (IndexListBox.SelectedIndex == -1) return;
            var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			if(index != null)
			{
				index.Name = textBoxName.Text;
			}

			// Rebinds so the list shows the new name, keeping the current item selected.
			RefreshListBox();
		}

		public void AddUpdatePrimaryIndex()
		{
			var lookup = CurrentInstance;
			if(lookup != null)
			{
				// The generator gets no document or index options for this call.
				new DataModelIndexGenerator(null, null).AddUpdatePrimaryKeyIndex(lookup);
			}
		}

		private void ShowIndex()
		{
			_ModifiedByRefresh = true;
			// The bounds check covers a list box that still holds items after the collection
			// shrank.
			if(IndexListBox.SelectedIndex != -1 && IndexListBox.SelectedIndex < CurrentInstance.Indexes.Count)
			{
				var index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
				if(index == null)
				{
					HideControls();
					return;
				}

				// The column store option is offered only for SQL Server data tables.
				// RefreshColumnStoreUi ignores the flag while the box is hidden.
				CheckBoxColumnStore.Visible = CurrentInstance is DataModelItemDataEntityTable entityTable
					&& entityTable.EntityType == DataModelEntityType.DataTable
					&& entityTable.DbInfo.DataProvider == DataProviderType.SqlServer;

				groupBoxIndexProperties.Visible = groupBoxIndexProperties.Enabled = true;
				groupBoxIndexColumns.Visible = groupBoxIndexColumns.Enabled = true;
				groupBoxIndexIncludeColumns.Visible = groupBoxIndexIncludeColumns.Enabled = true;
				labelIndexSelect.Visible = false;
				textBoxName.Text = index.Name;
				checkBoxIsClustered.Checked = index.IsClustered;
				// The Primary Key box is shown only for an index that already is the primary key.
				checkBoxIsPrimaryKey.Checked = checkBoxIsPrimaryKey.Visible = index.IsPrimaryKeyConstraint;
				checkBoxIsUnique.Checked = index.IsUnique;
				checkBoxIsUniqueConstraint.Checked = index.IsUniqueConstraint;
				CheckBoxColumnStore.Checked = index.IsColumnStore;

				ShowGrid();
				groupBoxEditIndex.Text = index.IsAutoGenerated ? Strings.AutoGeneratedIndex : Strings.EditIndex;
				RefreshColumnStoreUi();
				// These run under the flag, so any checkbox values they force are shown but not
				// written into the Index here.
				HandleConstraints(index);
				if(index.IsPrimaryKeyConstraint)
				{
					// A primary key index is displayed with all editing groups disabled.
					DisableControls();
				}
			}
			else
			{
				groupBoxIndexProperties.Visible = false;
				groupBoxIndexColumns.Visible = false;
				groupBoxIndexIncludeColumns.Visible = false;
				labelIndexSelect.Visible = true;
			}

			if (_isReadOnly)
			{
				groupBoxIndexProperties.Enabled = false;
				groupBoxIndexColumns.Enabled = false;
				groupBoxIndexIncludeColumns.Enabled = false;
			}

			_ModifiedByRefresh = false;
		}

        //Disables the required controls
        private void DisableControls()
        {
			groupBoxIndexProperties.Enabled = false;
			groupBoxIndexColumns.Enabled = false;
			groupBoxIndexIncludeColumns.Enabled = false;
			labelIndexSelect.Enabled = true;
        }

        private void HideControls()
		{
			groupBoxIndexProperties.Visible = false;
			groupBoxIndexColumns.Visible = false;
			groupBoxIndexIncludeColumns.Visible = false;
			labelIndexSelect.Visible = true;
		}

		/// <summary>
		/// Unique Constraint implies Unique. Primary Key implies both and locks them. On a
		/// non-primary index, Unique Constraint is re-enabled and the unique rule is reapplied, so
		/// Unique stays locked while Unique Constraint is set.
		/// </summary>
		private void HandleConstraints(Index index)
		{
			HandleUniqueConstraint(index);
			HandlePrimaryConstraint(index);
		}

		private void HandlePrimaryConstraint(Index index)
		{
			if(index.IsPrimaryKeyConstraint)
			{
				checkBoxIsUnique.Checked = true;
				checkBoxIsUnique.Enabled = false;
				checkBoxIsUniqueConstraint.Checked = true;
				checkBoxIsUniqueConstraint.Enabled = false;
			}
			else
			{
                checkBoxIsUniqueConstraint.Enabled = true;
				HandleUniqueConstraint(index);
			}
		}

		private void HandleUniqueConstraint(Index index)
		{
			if(index.IsUniqueConstraint)
			{
				checkBoxIsUnique.Checked = true;
				checkBoxIsUnique.Enabled = false;
			}
			else
			{
				checkBoxIsUnique.Enabled = true;
			}
		}

		private void RefreshColumnStoreUi()
		{
			// A column store index unticks and locks Primary Key, Unique and Unique Constraint,
			// and hides include columns. When clustered, it hides key columns too.
			if (CheckBoxColumnStore.Checked && CheckBoxColumnStore.Visible)
			{
				groupBoxIndexIncludeColumns.Visible = false;

				checkBoxIsPrimaryKey.Checked = false;
				checkBoxIsPrimaryKey.Enabled = false;

				checkBoxIsUnique.Checked = false;
				checkBoxIsUnique.Enabled = false;

				checkBoxIsUniqueConstraint.Checked = false;
				checkBoxIsUniqueConstraint.Enabled = false;

				groupBoxIndexColumns.Visible = !checkBoxIsClustered.Checked;
			}
			else
			{
				groupBoxIndexColumns.Visible = true;
				groupBoxIndexIncludeColumns.Visible = true;
				checkBoxIsPrimaryKey.Enabled = true;
				checkBoxIsUnique.Enabled = true;
				checkBoxIsUniqueConstraint.Enabled = true;
			}
		}

		/// <summary>
		/// Show the columns and include columns as a grid since we have multi-value columns
		/// </summary>
		public void ShowGrid()
		{
			// Only names still found in the layout's fields get a row, so a column dropped from
			// the table disappears from the grid. It is removed from the model at the next
			// UpdateColumns. rowIndex counts only added rows, so it always addresses the row just
			// appended.
			Index index = CurrentInstance.Indexes[IndexListBox.SelectedIndex];
			int rowIndex = 0;

			dataGridViewColumns.Rows.Clear();
			foreach(IndexColumn col in index.Columns)
			{
				if(FindIndexColumn(col))
				{
					dataGridViewColumns.Rows.Add(new object[] { col.Name, col.IsDescending });
					dataGridViewColumns[0, rowIndex].Value = col.Name;
					rowIndex++;
				}
			}

			rowIndex = 0;
			dataGridViewIncludeColumns.Rows.Clear();
			foreach(string includeColumn in index.IncludeColumns)
			{
				bool found = CurrentInstance.DbLayout.Fields.ContainsInDbColumn(includeColumn);
				string fieldName = includeColumn;

				if(found)
				{
					dataGridViewIncludeColumns.Rows.Add(new object[] { fieldName });
					dataGridViewIncludeColumns[0, rowIndex].Value = fieldName;
					rowIndex++;
				}
			}
		}

		private bool FindIndexColumn(IndexColumn cols) => CurrentInstance.DbLayout.Fields.ContainsInDbColumn(cols.Name);

		public void AddIndex()
		{
			// The default name is the table name, "_Index" and the current count. For table
			// "Orders" with two indexes, the name is "Orders_Index2".
			CurrentInstance.Indexes.Add(new Index
			{
				Name = CurrentInstance.TableInfo.Name + "_Index" + CurrentInstance.Indexes.Count,
                TableName = CurrentInstance?.TableInfo?.Name,
				Schema = CurrentInstance.TableInfo.Schema,
				TableSchema = CurrentInstance.TableInfo.Schema
			});

			ShowIndex();
			// Selecting the new last item raises SelectedIndexChanged, and ShowIndex then displays
			// the new index.
			RefreshListBox(true);
		}

		public Index SelectedIndex => (IndexListBox.SelectedIndex >= 0) ? CurrentInstance.Indexes.GetAt(IndexListBox.SelectedIndex) : null;

		public void DeleteIndex()
		{
			if(IndexListBox.SelectedIndex != -1)
			{
				CurrentInstance.Indexes.RemoveAt(IndexListBox.SelectedIndex);

				// Moves the selection one position back. At position 0 the selection is left as
				// the list box has it.
				var index = IndexListBox.SelectedIndex - 1;
				if(index >= 0)
                {
					IndexListBox.SelectedIndex = index;
				}

				ShowIndex();
			}

			RefreshListBox();
		}

        /// <summary>
        /// Returns true without asking unless the index is the primary key and some of its columns
        /// are currently primary key fields. On Yes, those fields lose IsPrimaryKey before true is
        /// returned. On No, nothing changes and false is returned.
        /// </summary>
        private bool ContinueRemovingPkFields(Index selectedItem)
		{
			var primaryKeyFields = CurrentInstance?.DbLayout?.DbFields.Where(o =>
				selectedItem.Columns.Any(col => col?.Name == o?.ColumnName) && o.IsPrimaryKey);

			if (primaryKeyFields.Any() && selectedItem.IsPrimaryKeyConstraint)
			{
				if (InfoBox.ShowYesNo(Messages.DeletingPrimaryKeyIndexWillMakeTheFieldsNonPrimaryDoYouWantToContinue.Text) == System.Windows.Forms.DialogResult.Yes)
				{
					foreach (var field in primaryKeyFields)
					{
						field.IsPrimaryKey = false;
					}

					return true;
				}

				return false;
			}
            return true;
        }

		/// <summary>
		/// Replaces the designer's fixed captions with localized text.
		/// </summary>
		protected  override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBox1.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_Group_Text;
			labelIndexSelect.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_LabelIndex_Text;
			groupBoxIndexIncludeColumns.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_GroupIndex_Text;
			groupBoxIndexColumns.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IndexColumns_Text;
			groupBoxIndexProperties.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IndexProperties_Text;
			checkBoxIsUniqueConstraint.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IsUniqueConstraint_Text;
			checkBoxIsPrimaryKey.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IsPrimaryKey_Text;
			checkBoxIsUnique.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IsUnique_Text;
			checkBoxIsClustered.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IsClustered_Text;
			CheckBoxColumnStore.Text = Selmerel.Localization.Localizable.Controls.DataModelIndexList_IsColumnStore_Text;
		}
	}
}
