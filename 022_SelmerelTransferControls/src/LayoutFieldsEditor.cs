/*
 * Shows the fields of the layout held in CurrentInstance in an editable grid, one row per field,
 * and writes the user's cell edits back to those field objects. A subclass builds its columns by
 * passing header names to BuildGrid(string[]). GetColumn creates each column and records its
 * position in the matching index field, and SetFieldGridRow and SetValueForRowcell later use those
 * positions to fill rows. Each row's Tag holds its BaseField, and up/down moves, sequence edits
 * and deletions reorder or remove entries in CurrentInstance.Fields, then redraw the rows from
 * that list. Programmatic cell writes are wrapped in the _UpdatingGrid flag so that
 * dataGridView_CellValueChanged passes only user edits to UpdateExistingField. The nested column
 * classes refresh the database type choices and the Length cell's read-only state when a type cell
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Cobol;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using IdeManager = Selmerel.IDE.IdeManager;
using QuaneniaSoftware.Shared;
using Selmerel.Transfer.Dataflow;
using FactFieldType = Selmerel.Core.FactFieldType;


namespace Selmerel.TransferControls
{
	/// <summary>
	/// Base editor control. A subclass supplies the column set through BuildGrid, fills its own
	/// cells in SetFieldGridRowLayoutSpecific, and can extend UpdateExistingField for headers the
	/// base switch does not handle.
	/// </summary>
	public class LayoutFieldsEditor : BaseControl
	{
		/// <summary>
		/// Grid whose rows mirror CurrentInstance.Fields. After ShowFieldDetails, row i holds
		/// Fields[i] in its Tag, and the move and sequence logic expects each field's Index to
		/// equal its row position.
		/// </summary>
		public SelmerelDataGridView dataGridView;

		#region Fields

		protected Selmerel.WindowsControls.BitmapButton bitmapButtonClear;
		protected System.Windows.Forms.Panel panelTop;
		protected bool _ValidLayout = true;
		protected System.Windows.Forms.Panel panelBottom;
		/// <summary>
		/// Key under which the grid's context menu is registered in the IDE-wide BarManager. The
		/// menu is built on the first request and reused afterward.
		/// </summary>
		private const string _GridMenuName = "LayoutGridPopupMenu";

		#region fieldheaders

		/// <summary>
		/// Each index field holds the zero-based grid position that GetColumn assigned to its
		/// column. A value of -1 means the column has not been created, and SetValueForRowcell
		/// skips writes to negative positions, so a layout only fills the columns it asked for.
		/// </summary>
		protected int _ActiveValueIndex = -1;
		protected int _AggregateFunctionIndex = -1;
		protected int _AlignmentIndex = -1;
		protected int _AllowsNullIndex = -1;
		protected int _CobolPictureIndex = -1;
		protected int _CobolUsageIndex = -1;
		protected int _ColumnNameIndex = -1;
		protected int _CreatableIndex = -1;
		protected int _DataTypeIndex = -1;
		protected int _DatabaseSequenceObjectNameIndex = -1;
		protected int _DatabaseTypeNameIndex = -1;
		protected int _DecimalPlacesIndex = -1;
		protected int _DefaultValueIndex = -1;
		protected int _DBDefaultValueIndex = -1;
		protected int _DescriptionIndex = -1;
		protected int _FieldHeaderIndex = -1;
		protected int _FieldNameIndex = -1;
		protected int _FieldSequenceIndex = -1;
		protected int _FormatIndex = -1;
		protected int _FullPathIndex = -1;
		protected int _InactiveValueIndex = -1;
		protected int _CurrentRecordNewValueIndex = -1;
		protected int _IsCalculatedIndex = -1;
		protected int _IsDistributionKeyIndex = -1;
		protected int _IsExternalIdIndex = -1;
		protected int _IsFilterableIndex = -1;
		protected int _IsForegnKeyIndex = -1;
		protected int _IsPrimaryKeyIndex = -1;
		protected int _IsSystemGeneratedIndex = -1;
		protected int _IsUserIdIndex = -1;
		protected int _LengthIndex = -1;
		protected int _LookupEntityIndex = -1;
		protected int _MapIndex = -1;
		/// <summary>
		/// Pixel cap, not a column position. CheckAndFixForMaximumWIdthOfColumns applies it after
		/// columns are auto-sized to their content.
		/// </summary>
		protected int _MaximumColumnWidth = 300;
		protected int _ScdFieldTypeIndex = -1;
		protected int _FactFieldTypeIndex = -1;
		protected int _DataModelFieldRoleIndex = -1;
		protected int _SortOrderIndex = -1;
		protected int _StartPositionIndex = -1;
		protected int _UpdatableIndex = -1;
		protected int _FuzzyLookupFieldTypeIndex = -1;
		protected int _MinimumScoreIndex = -1;
		protected int _WeightIndex = -1;
		protected int _MergeTypeIndex = -1;
		protected int _IsSyncComparisonIndex = -1;
		protected int _SurvivorValueTypeIndex = -1;
		#endregion

		/// <summary>
		/// Mouse position inside the grid, stored each time the popup menu is requested. It is
		/// internal, so other code in the assembly can read where the menu was opened.
		/// </summary>
		internal Point ClickLocation;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// These header strings serve several purposes. They are the case labels in GetColumn,
		/// UpdateExistingField and dataGridView_CellValueChanged, and the names passed to
		/// Columns.Contains and row.Cells[...]. Changing one therefore changes how its column is
		/// created, found and handled.
		/// </summary>
		protected const string _FieldSequence = "Sequence";
		protected const string _FieldHeader = "Header";
		protected const string _ColumnName = "Column Name";
		protected const string _FieldName = "Name";
		protected const string _SortOrder = "Sort Order";
		protected const string _DataType = "Data Type";
		protected const string _AllowsNull = "Allows Null";
		protected const string _Description = "Description";
		protected const string _IsUserId = "User";
		protected const string _DefaultValue = "Default Value";
		protected const string _DBDefaultValue = "DB Default Value";
		protected const string _Length = "Length";
		protected const string _StartPosition = "Start Position";
		protected const string _Alignment = "Alignment";
		protected const string _Format = "Format";
		protected const string _AggregateFunction = "Aggregate Function";
		protected const string _IsSystemGenerated = "Identity";
		protected const string _DecimalPlaces = "Scale";
		protected const string _FullPath = "Full Path";
		protected const string _IsPrimaryKey = "Primary Key";
		protected const string _DatabaseTypeName = "Db Type";
		protected const string _DatabaseSeqenceObjectName = "Db Sequence Obj";
		protected const string _Map = "Mapped to Source";
		protected const string _CobolPicture = "COBOL Picture";
		protected const string _CobolUsage = "COBOL Usage";
		protected const string _ScdFieldType = "SCD Field Type";
		protected const string _FactFieldType = "Fact Field Type";
		protected const string _CurrentRecordNewValue = "Record Value";
		protected const string _DataModelFieldRole = "Data Model Field Role";
		protected const string _ActiveValue = "Active Value";
		protected const string _InactiveValue = "Inactive Value";
		protected const string _Updatable = "Upd";
		protected const string _Creatable = "Ins";
		protected const string _IsFilterable = "Filter";
		protected const string _IsForeignKey = "Foreign Key";
		protected const string _IsExternalId = "Ext Id";
		protected const string _IsCalculated = "Calc";
		protected const string _IsDistributionKey = "Distribution Key";
		protected const string _LookupEntity = "Lookup Entity";
		protected const string _FuzzyLookupFieldType = "Field Type";
		protected const string _MinimumScore = "Minimum Score";
		protected const string _Weight = "Weight";
		protected const string _MergeType = "Merge Type";
		protected const string _IsSyncComparison = "Sync Comparison";
		protected const string _SurvivorValueType = "Survivor Val Type";

		protected CurrencyManager _CurrencyManager;

		/// <summary>
		/// Changes three behaviours: SetFieldGridRow rewrites Default Value, the Format cell's
		/// read-only rule, and skipping of the Db Type read-only toggle.
		/// </summary>
		public bool IsDestinationLayout = false;
		/// <summary>
		/// Read only in SetFieldGridRow, where it acts the same as IsDestinationLayout.
		/// </summary>
		public bool IsSharedLayout = false;
		/// <summary>
		/// When true, BuildGrid(string[]) appends a Primary Key column if it is missing, and
		/// SetFieldGridRow fills that column.
		/// </summary>
		public bool ShowPrimaryKey = false;
		protected bool _ReadOnly = false;
		protected Selmerel.WindowsControls.BitmapButton bitmapButtonDown;
		protected Selmerel.WindowsControls.BitmapButton bitmapButtonUp;
		/// <summary>
		/// Set by dataGridView_UserDeletingRow after it has already removed the deleted fields from
		/// the model. The next RowsRemoved call clears it and returns, so those fields are not
		/// removed a second time.
		/// </summary>
		private bool _UserDeletedRowUsingTheDeleteKey = false;
		protected System.Windows.Forms.ErrorProvider errorProvider;
		private FlowItemDataBase _Itemdata;
		/// <summary>
		/// Set to true by the Itemdata setter for structure-template items. The setter never sets
		/// it back to false.
		/// </summary>
		protected bool _IsSourceLayout;
		/// <summary>
		/// Format choices for each data type, used by SetList to fill Format combo cells.
		/// InitializeFormatsLoading loads them from the system Formats file, or creates an empty
		/// set if the file is missing or unreadable.
		/// </summary>
		private Formats _Formats;
		private FormatsPersister _FormatsPersister;
		/// <summary>
		/// Becomes true once BuildGrid(string[]) has created columns. ShowLayout rebuilds the
		/// columns only while this is false or the grid has no columns.
		/// </summary>
		protected bool _GridBuild;
		/// <summary>
		/// Raised while code itself changes a Format cell. Format_SelectedIndexChanged then ignores
		/// the resulting selection change, so the new-format dialog is not reopened.
		/// </summary>
		protected bool _TextChanged;
		/// <summary>
		/// While true, dataGridView_CellValueChanged and dataGridView_RowsRemoved return at once.
		/// This keeps programmatic fills and clears from being treated as user edits or deletions.
		/// It is a plain bool, not a counter, so a helper that sets it false on exit also clears it
		/// for its caller.
		/// </summary>
		protected bool _UpdatingGrid;
		#endregion

		#region Methods

		#region RelayAndHelperMethods
		/// <summary>
		/// InitializeComponent must run first because every later step touches the grid or the
		/// buttons. In design mode the method stops before loading formats or attaching grid
		/// handlers.
		/// </summary>
		public LayoutFieldsEditor()
		{
			InitializeComponent();
			if (DesignMode) return;
			// With no current row yet, this disables both move buttons.
			EnableUpDowns();
			InitializeFormatsLoading();
			AddDelegates();
		}
		#endregion

		#region Properties

		/// <summary>
		/// The setter reads TemplateType from the new value, so null cannot be assigned.
		/// </summary>
		public FlowItemDataBase Itemdata
		{
			get => _Itemdata;
			set
			{
				_Itemdata = value;
				if (_Itemdata.TemplateType == FlowActionTemplateType.StructureTemplate)
				{
					_IsSourceLayout = true;
				}
			}
		}

		/// <summary>
		/// Returns null when the base instance is not a BaseLayout. Most members here use
		/// CurrentInstance.Fields directly, so a layout must be assigned before the grid is shown
		/// or edited.
		/// </summary>
		public new BaseLayout CurrentInstance
		{
			get => base.CurrentInstance as BaseLayout;
			set => base.CurrentInstance = value;
		}

		/// <summary>
		/// Gets or Sets ReadOnly
		/// </summary>
		public virtual bool ReadOnly
		{
			get => _ReadOnly;
			set
			{
				// Besides locking the cells, this blocks row deletion and disables the top panel,
				// which holds the Clear, Up and Down buttons.
				_ReadOnly = value;
				dataGridView.ReadOnly = value;
				dataGridView.AllowUserToDeleteRows = !value;
				panelTop.Enabled = !value;
			}
		}

		/// <summary>
		/// Restore the run time layout of this grid using the user options
		/// </summary>
		public void RestoreUIlayout(string uiLayoutString)
		{
			// Applies a layout string of the form GetUILayout returns.
			dataGridView.ApplyGridLayoutProperties(uiLayoutString);
		}

		/// <summary>
		/// Retrieve the current run time layout of this grid so that it can be stored in a user option
		/// and restored later
		/// </summary>
		public string GetUILayout()
		{
			return dataGridView.GetGridLayoutPropertiesXML();
		}

		public void SetClearButtonVisibility(bool flag)
		{
			bitmapButtonClear.Visible = flag;
		}

		/// <summary>
		/// Delegates to the layout, which decides how a name is made unique among its fields.
		/// </summary>
		protected void AssignUniqueFieldName(BaseField field)
		{
			CurrentInstance.AssignUniqueFieldName(field);
		}

		/// <summary>
		/// Adds a grid row for the field but does not add the field to CurrentInstance.Fields. The
		/// caller must keep the model in step.
		/// </summary>
		protected void AddFieldToTheGrid(BaseField field)
		{
			if (dataGridView == null || field == null)
				return;

			this.dataGridView.Rows.Add();
			// Rows.Add inserts above the new-record placeholder, so the added row sits just before
			// NewRowIndex. For example, with data rows 0–2 the placeholder moves to 4 and row 3 is
			// filled.
			var rowIndex = this.dataGridView.NewRowIndex - 1;

			SetFieldGridRow(rowIndex, field);
		}

		/// <summary>
		/// Redraws all rows from the model while keeping the user's place. The current cell's row
		/// and column are saved first, because ShowLayout clears the rows and the selection with
		/// them.
		/// </summary>
		protected override void RefreshView()
		{
			int rowIndex = -1, columnIndex = 0;
			if (dataGridView.CurrentCell != null)
			{
				rowIndex = dataGridView.CurrentCell.RowIndex;
				columnIndex = dataGridView.CurrentCell.ColumnIndex;
			}

			// Without a layout, the existing rows are left untouched.
			if (CurrentInstance != null)
				ShowLayout();

			//restore the current cell selection
			if (rowIndex >= 0 && rowIndex < dataGridView.Rows.Count)
			{
				// The selection is restored only when the saved row still exists. After a deletion
				// that removed the last row, the selection is dropped.
				dataGridView.CurrentCell = dataGridView.Rows[rowIndex].Cells[columnIndex];
				dataGridView.Rows[rowIndex].Selected = true;
			}
			EnableClearButton();
			EnableUpDowns();
			// Reads the grid's current layout string and applies it again, so the column layout
			// survives the row rebuild.
			RestoreUIlayout(this.GetUILayout());
		}

		/// <summary>
		/// Called once from the constructor. A second call would attach every handler twice, and
		/// each edit would then be processed twice.
		/// </summary>
		protected void AddDelegates()
		{
			dataGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGridView_EditingControlShowing);
			dataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dataGridView_CellBeginEdit);
			dataGridView.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView_CellEndEdit);
			dataGridView.UserAddedRow += new DataGridViewRowEventHandler(this.dataGridView_UserAddedRow);
			dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
			dataGridView.DataError += new DataGridViewDataErrorEventHandler(this.dataGridView_DataError);
			dataGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dataGridView_RowsRemoved);
			dataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.dataGridView_UserDeletingRow);
			dataGridView.UserDeletedRow += new DataGridViewRowEventHandler(this.dataGridView_UserDeletedRow);
			dataGridView.CellEnter += new DataGridViewCellEventHandler(this.dataGridView_CellEnter);
			dataGridView.CurrentCellDirtyStateChanged += new EventHandler(this.dataGridView_CurrentCellDirtyStateChanged);
			dataGridView.RowEnter += new DataGridViewCellEventHandler(this.dataGridView_RowEnter);
			dataGridView.PopupMenuRequested += dataGridView_PopupMenuRequested;
		}

		/// <summary>
		/// The menu lives in the shared BarManager, so it is built only when no menu with this name
		/// is registered yet. After that, every editor reuses the same menu.
		/// </summary>
		private void dataGridView_PopupMenuRequested(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!IdeManager.Instance.BarManager.PopupMenus.Contains((_GridMenuName)))
				BuildMenu();

			ClickLocation = e.Location;
			((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[(_GridMenuName)]).Show(dataGridView);
		}

		/// <summary>
		/// Creates a menu containing clones of every command in the grid's default context menu,
		/// adds the copy-this-value-to-all-fields command, and registers the result under
		/// _GridMenuName.
		/// </summary>
		private void BuildMenu()
		{
			var defaultContextMenu = dataGridView.GetPopupMenu();
			PopupMenuBase myPopup = new PopupMenuBase(_GridMenuName, IdeManager.Instance);

			foreach (QuaneniaSoftware.UIStudio.Bar.BarCommandLink commandLink in defaultContextMenu.CommandLinks)
			{
				myPopup.CommandLinks.Add(commandLink.Clone());
			}

			var builder = new ToolBarBuilderBase();
			builder.AddPopupMenuLink(myPopup.CommandLinks, typeof(CopyThisValueToAllFields), true);
			IdeManager.Instance.BarManager.PopupMenus.Add(myPopup);
		}



		/// <summary>
		/// Reconciles the model with the grid after rows disappear for reasons other than a
		/// Delete-key removal. It marks the field indexes that still have a row, then removes every
		/// unmarked field from CurrentInstance.Fields.
		/// </summary>
		private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			// ShowFieldDetails clears all rows under this flag. Without the check, a redraw would
			// empty the layout.
			if (_UpdatingGrid) return;
			if (_UserDeletedRowUsingTheDeleteKey)
			{
				_UserDeletedRowUsingTheDeleteKey = false;
				return;
			}
			if (e.RowCount == 0) return;

			// Each field's Index must be below Fields.Count, or the marking step indexes past the
			// array.
			var indexStatus = new bool[CurrentInstance.Fields.Count];
			indexStatus.Initialize();
			for (var rowIndex = 0; rowIndex < dataGridView.Rows.Count; rowIndex++)
			{
				var row = dataGridView.Rows[rowIndex];
				if (row.IsNewRow) continue;
				if (!(row.Tag is BaseField field)) continue;
				indexStatus[field.Index] = true;
			}

			// The walk runs from the highest index down, so each RemoveAt leaves the positions
			// still to be visited unchanged. For example, with fields 0–4 and rows left for 0, 1
			// and 3, field 4 is removed first and then field 2.
			for (var indexOfField = indexStatus.Length - 1; indexOfField >= 0; indexOfField--)
			{
				if (indexStatus[indexOfField]) continue;
				// For a data-model entity table, at most one table index is dropped per removed
				// field. It is the last one in the list that is either a clustered columnstore
				// index or has the removed field's name as its first column.
				if (Itemdata is DataModelItemDataEntityTable model)
				{
					int substitutePKIndex = -1;
					for (var j = 0; j < model.Indexes.Count; j++)
					{
						if (model.Indexes[j].IsColumnStore && model.Indexes[j].IsClustered ||
							model.Indexes[j].Columns[0].Name == CurrentInstance.Fields[indexOfField]
							.Name)
						{
							substitutePKIndex = j;
						}
					}

					if (substitutePKIndex > -1)
					{
						model.Indexes.RemoveAt(substitutePKIndex);
					}
				}
				CurrentInstance.Fields.RemoveAt(indexOfField);
			}


			EnableClearButton();
		}

		/// <summary>
		/// Check box and combo box edits normally stay pending until the cell loses focus.
		/// Committing them immediately makes CellValueChanged fire as soon as the user clicks or
		/// picks a value.
		/// </summary>
		private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if(dataGridView.CurrentCell is DataGridViewCheckBoxCell || dataGridView.CurrentCell is DataGridViewComboBoxCell)
				dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		/// <summary>
		/// Also called again by ProcessForNew after a new format is created, so _Formats is
		/// reloaded from the system file. A persistence error while loading falls through to an
		/// empty Formats set.
		/// </summary>
		protected void InitializeFormatsLoading()
		{
			if (!DesignMode)
			{
				_FormatsPersister = new FormatsPersister();
				if (Selmerel.Core.FilePath.FileExists(((UserOptions.Instance.GetSystemFilePath(("Formats"))))))
				{
					try
					{
						_Formats = _FormatsPersister.LoadXmlFromFile(((UserOptions.Instance.GetSystemFilePath(("Formats")))));
						return;
					}
					catch (Selmerel.Persistence.CPObjectPersistenceException)
					{
					}
				}
				_Formats = new Formats();
			}
		}

		/// <summary>
		/// Builds the columns only once, then refills every row from the model.
		/// </summary>
		protected virtual void ShowLayout()
		{
			if (!_GridBuild || dataGridView.Columns.Count == 0)
				BuildGrid();

			ShowFieldDetails();
			// Error icons from errorProvider are shown relative to this control.
			errorProvider.ContainerControl = this;
		}

		/// <summary>
		/// Subclasses should override this method to generate the correct grid layout for their needs
		/// </summary>
		protected virtual void BuildGrid()
		{
			//must be overridden by the subclass class
		}

		/// <summary>
		/// Repopulates the Db Type choices, then rebuilds one row per field so that row i shows
		/// Fields[i].
		/// </summary>
		private void ShowFieldDetails()
		{
			FillCellCombos();
			
			_UpdatingGrid = true;
			// This clear raises RowsRemoved. The flag raised just above makes that handler ignore
			// it instead of deleting fields. With no fields, the method stops here.
			dataGridView.Rows.Clear();
			if (CurrentInstance.Fields.Count == 0)
				return;
		
			// All rows are created in one call, then filled by position.
			dataGridView.Rows.Add(CurrentInstance.Fields.Count);		
			for (int i = 0; i < CurrentInstance.Fields.Count; i++)
			{
				SetFieldGridRow(i, CurrentInstance.Fields[i]);
			}
			// Resize column width according to content
			dataGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
			// Columns were auto-sized to their widest content, which can be very wide for long
			// descriptions. This caps them.
			CheckAndFixForMaximumWIdthOfColumns();
			_UpdatingGrid = false;
		}

		/// <summary>
		/// Any column wider than _MaximumColumnWidth is cut back to it. For example, a column
		/// auto-sized to 450 px becomes 300 px, and one at 120 px is unchanged.
		/// </summary>
		private void CheckAndFixForMaximumWIdthOfColumns()
		{
			var wideColumns = dataGridView.Columns.Cast<DataGridViewColumn>()
										  .Where(col => col.Width > _MaximumColumnWidth);

			foreach (var wideColumn in wideColumns)
			{
				wideColumn.Width = _MaximumColumnWidth;
			}
		}

		/// <summary>
		/// Refills the Db Type column's shared item list with every type name the layout's database
		/// provider supports. The method does nothing when that column is absent.
		/// </summary>
		private void FillCellCombos()
		{
			_UpdatingGrid = true;
			if (dataGridView.Columns.Contains(_DatabaseTypeName))
			{
				var dbTypeNameDataGridViewComboBoxColumn = (DataGridViewComboBoxColumn)dataGridView.Columns[_DatabaseTypeName];
				var dbDataTypes = GetDbDataTypes((CurrentInstance as DbLayout)?.DbInfo.GetProvider().DataTypes.SupportedTypes);
				dbTypeNameDataGridViewComboBoxColumn.Items.Clear();

				foreach (var type in dbDataTypes)
				{
					dbTypeNameDataGridViewComboBoxColumn.Items.Add(type);
				}
			}
			_UpdatingGrid = false;
		}

		/// <summary>
		/// Returns the type names with duplicates removed, keeping the first occurrence order. For
		/// example, INT, VARCHAR, INT becomes INT, VARCHAR. The comparison is the default
		/// case-sensitive string equality.
		/// </summary>
		internal static List<string> GetDbDataTypes(IEnumerable<DbDataType> dbDataTypes)
		{
			return dbDataTypes.Select(dbDataType => dbDataType.Name).Distinct().ToList();
		}

		/// <summary>
		/// Called by SetFieldGridRow for every row. The base version throws, so any subclass that
		/// shows fields must override it to fill its own columns into rowCells.
		/// </summary>
		protected virtual void SetFieldGridRowLayoutSpecific(object[] rowCells, DataGridViewRow row, BaseField field)
		{
			throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
		}

		/// <summary>
		/// Fills one grid row from a field. The values are first gathered in an array indexed by
		/// column position, then written in a single SetValues call under _UpdatingGrid, so no
		/// CellValueChanged edits run during the fill. The field is then verified.
		/// </summary>
		public virtual void SetFieldGridRow(int index, BaseField field)
		{
			DataGridViewRow row = dataGridView.Rows[index];
			var rowCells = new object[dataGridView.Columns.Count];
			// The Tag links the row to its field. Every handler that edits, moves or deletes
			// fields reads the field back from here.
			row.Tag = field;
			_UpdatingGrid = true;

			SetValueForRowcell(rowCells, _FieldSequenceIndex, field.Index);
			SetValueForRowcell(rowCells, _FieldNameIndex, field.Name);
			SetValueForRowcell(rowCells, _DescriptionIndex, field.Description);
			SetValueForRowcell(rowCells, _DataTypeIndex, EnumProcessor.GetDescription(typeof(DataType), field.DataType));
			SetValueForRowcell(rowCells, _DefaultValueIndex, field.DefaultValue);
			SetValueForRowcell(rowCells, _DBDefaultValueIndex, field.DBDefaultValue);
			
			// Primary Key is written only when ShowPrimaryKey is true, which is also when
			// BuildGrid guarantees the column exists.
			if (ShowPrimaryKey)
			{
				SetValueForRowcell(rowCells, _IsPrimaryKeyIndex, field.IsPrimaryKey);
			}
			
			if (_AllowsNullIndex >= 0)
			{
				SetValueForRowcell(rowCells, _AllowsNullIndex, field.AllowsNull);
				if (IsDestinationLayout || IsSharedLayout)
				{
					SetValueForRowcell(rowCells, _DefaultValueIndex,
						field.DefaultValue);
				}
			}

			SetFieldGridRowLayoutSpecific(rowCells, row, field);
			// Array slots that nothing filled are null, so SetValues blanks those cells.
			row.SetValues(rowCells);
			_UpdatingGrid = false;

			// Verification runs after the row holds its values and the flag is down, so error text
			// reflects the new row contents.
			VerifyFieldAndDisplayError(row, field);
		}

		/// <summary>
		/// Ignores columns that are not present (negative position) and null values, which leave
		/// the slot empty.
		/// </summary>
		protected void SetValueForRowcell(object[] rowCells, int index, object value)
		{
			if (index < 0 || value == null) return;

			// A combo cell whose value is not in its column's Items raises a DataError. Adding
			// unknown values to the list first lets a field show a value the standard choices
			// lack.
			if (dataGridView.Columns[index] is DataGridViewComboBoxColumn && !(dataGridView.Columns[index] as DataGridViewComboBoxColumn).Items.Contains(value))
			{
				(dataGridView.Columns[index] as DataGridViewComboBoxColumn).Items.Add(value);
			}
			rowCells[index] = value;
		}

		public void DisableTopPanel() => panelTop.Visible = false;

		/// <summary>
		/// Enabled only while the layout has at least one field.
		/// </summary>
		protected void EnableClearButton() => bitmapButtonClear.Enabled = CurrentInstance.Fields.Count > 0;

		/// <summary>
		/// Updates the move buttons for the current row, or disables both when no row is current.
		/// </summary>
		protected virtual void EnableUpDowns()
		{
			if (dataGridView.CurrentRow != null)
			{
				EnableUpDowns(dataGridView.CurrentRow.Index);
			}
			else
			{
				bitmapButtonDown.Enabled = false;
				bitmapButtonUp.Enabled = false;
			}
		}

		/// <summary>
		/// Button states follow the field's Index in the layout, not the row position. With 5
		/// fields, Index 0 enables only Down, Index 4 enables only Up, and Index 2 enables both. A
		/// row without a field, such as the new-record row, disables both.
		/// </summary>
		protected virtual void EnableUpDowns(int rowIndex)
		{
			bitmapButtonDown.Enabled = false;
			bitmapButtonUp.Enabled = false;

			var field = dataGridView.Rows[rowIndex]
					   .Tag as BaseField;
			if (field == null)
				return;

			if (field.Index > 0)
				bitmapButtonUp.Enabled = true;

			if (field.Index < CurrentInstance.Fields.Count - 1)
				bitmapButtonDown.Enabled = true;
		}

		/// <summary>
		/// Runs when the user starts typing in the new-record row. The grid has already appended a
		/// fresh placeholder as e.Row, so the row being edited sits at e.Row.Index - 1.
		/// </summary>
		protected virtual void dataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
		{
			// The new field's name, sequence and grid row all come from the current field count.
			// For example, with 3 fields the new field gets Index 3 and a name ending in 3, and
			// row 3 supplies layout defaults.
			var field = AddDefaultField(CurrentInstance.Fields.Count, Localizable.Strings.Field1 + CurrentInstance.Fields.Count, CurrentInstance.Fields.Count);
			CurrentInstance.Fields.Add(field);
			// This runs after the layout-specific defaults, so String replaces any data type they
			// assigned.
			field.DataType = DataType.String;
			SetFieldGridRow(e.Row.Index - 1, field);
			EnableClearButton();
		}
		/// <summary>
		/// Removes the fields of all selected rows from the model before the grid removes the rows.
		/// The flag then tells the RowsRemoved handler that the model is already up to date.
		/// </summary>
		protected virtual void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			foreach (BaseField field in dataGridView.SelectedRows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => row.Tag).OfType<BaseField>())
			{
				CurrentInstance.Fields.RemoveAt(field.Index);
			}
			EnableClearButton();
			_UserDeletedRowUsingTheDeleteKey = true;
		}

		/// <summary>
		/// Redraws from the model after a deletion, so the sequence cells and Tags match the
		/// remaining fields.
		/// </summary>
		private void dataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
		{
			RefreshView();
		}

		private void dataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			EnableUpDowns(e.RowIndex);
		}

		/// <summary>
		/// Main path for user edits. Programmatic writes are ignored. A blanked sequence or an
		/// empty name is put back. Name and column-name duplicates are rejected, and some columns
		/// get extra handling. Finally the field is updated and verified again.
		/// </summary>
		private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_UpdatingGrid) return;

			var currentRow = dataGridView.Rows[e.RowIndex];
			var headerText = dataGridView.Columns[e.ColumnIndex].HeaderText;

			// When the user empties the Sequence cell, it is refilled with the field's Index and
			// nothing else happens.
			if (CheckIfSequenceIsBlanked(headerText, currentRow)) 
				return;

			var field = (currentRow.Tag as BaseField);
			var currentDbField = field as DbLayoutField;

			var value = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

			if (value == null && headerText == _FieldName)
			{
				// The following code rectifies the exception thrown when the name field is empty,
				// and the column value changes for a field. Also very helpful in the case of multi-
				// paste when the name field is empty.
				revertCellChangesWhenErrorOccurs(currentRow, headerText);
				return;
			}

			#region Handle Name Change
			switch (headerText)
			{
				case _FieldName:
				case _ColumnName:
					if (!HandleFieldNameChange(currentRow, headerText))
						return;
					// UpdateRelationships runs before UpdateExistingField renames the field. This
					// order matters because it matches relationship and index entries against the
					// field's old Name and ColumnName.
					UpdateRelationships(currentDbField, value.ToString(), headerText == _ColumnName);
					break;

				case _DataType:
					// A new data type invalidates the old format. The Format cell's choices are
					// rebuilt for the type and its value is blanked. The base three-argument
					// update has no Format case, so clearing the model's format takes effect only
					// in an override.
					if (dataGridView.Columns.Contains(_Format))
					{
						HandleFormat(currentRow, value);
						// Clear all pattern
						UpdateExistingField(field, _Format, "");
					}
					break;

				case _FieldSequence:
					// A valid sequence swaps two fields and redraws the rows. An invalid one is
					// reported and reverted, and processing stops.
					if (!HandleSequenceChange(currentRow))
						return;
					break;

				case _ScdFieldType:
					// Choosing Current Record Value unlocks the Record Value cell. Other SCD
					// choices leave its read-only state as it is.
					if (dataGridView.Columns.Contains(_CurrentRecordNewValue) && currentRow.Cells[e.ColumnIndex].Value.ToString() == EnumProcessor.GetDescription<ScdFieldType>(ScdFieldType.CurrentRecordValue))
						currentRow.Cells[_CurrentRecordNewValueIndex].ReadOnly = false;
					break;
			}
			#endregion
			
			UpdateExistingField(field, headerText, value, currentRow);
			
			// The Db Type cell stays read-only while the row has no data type.
			if (dataGridView.CurrentCell.OwningColumn.HeaderText == _DataType)
			{
				HandleEnablingDisbalingOfDbTypeCells();
			}
			// Verify current field - update error info

			VerifyFieldAndDisplayError(currentRow, field);
		}

		/// <summary>
		/// Keeps relationship and index definitions in step when a database field is renamed. It
		/// only acts for a DbLayout and a DbLayoutField. Any relationship element it rewrites sets
		/// IsRelationshipFieldsChanged. Index updates do not set it.
		/// </summary>
		private void UpdateRelationships(DbLayoutField currentDbField, string value, bool isDatabaseColumn)
		{
			var reference = CurrentInstance;
			var layout = reference as DbLayout;
			if (layout == null || currentDbField == null)
			{
				return;
			}
			if (isDatabaseColumn)
			{
				// The field still holds its old column name at this point, because the model is
				// updated only after this call. That value is saved here as the previous name.
				currentDbField.IsColumnRenamed = true;
				currentDbField.PreviousColumnName = currentDbField.ColumnName;
				// if name and column name are the same for primary keys, then table should be renamed.
				layout.Relationships.ForEach(rel =>
					rel.Elements.Where(col => col.ParentDbColumnName == currentDbField.ColumnName
											  && currentDbField.IsPrimaryKey &&
											  layout.Name == rel.ParentActionName)
					   .ForEach(col =>
					   {
						   col.ParentDbColumnName = value.ToString();
						   layout.IsRelationshipFieldsChanged = true;
					   }));

				// Child column names are rewritten only for foreign-key fields. The child action
				// name of the relationship must equal this layout's name.
				layout.Relationships.ForEach(rel =>
					rel.Elements.Where(col => col.ChildDbColumnName == currentDbField.ColumnName
											  && currentDbField.IsForeignKey &&
											  layout.Name == rel.ChildActionName)
					   .ForEach(col =>
					   {
						   col.ChildDbColumnName = value.ToString();
						   layout.IsRelationshipFieldsChanged = true;
					   }));

				// Index key columns and included columns that use the old column name are renamed
				// to the new one.
				foreach (var index in layout.Indexes)
				{
					foreach (var indexCoulmn in index.Columns.Where(col => col.Name == currentDbField.ColumnName))
					{
						indexCoulmn.Name = value.ToString();
					}

					for (var i = 0; i < index.IncludeColumns.Count; i++)
					{
						if (index.IncludeColumns[i] == currentDbField.ColumnName)
						{
							index.IncludeColumns[i] = value.ToString();
						}
					}
				}
			}
			else
			{
				// A change to Name rather than Column Name rewrites the logical element names
				// instead of the database column names. The same rules apply: the primary key for
				// parents and the foreign key for children.
				layout.Relationships.ForEach(rel =>
					rel.Elements.Where(col => col.ParentElement == currentDbField.Name
											  && currentDbField.IsPrimaryKey && layout.Name == rel.ParentActionName)
					   .ForEach(col =>
					   {
						   col.ParentElement = value;
						   layout.IsRelationshipFieldsChanged = true;
					   }));

				layout.Relationships.ForEach(rel =>
					rel.Elements.Where(col => col.ChildElement == currentDbField.Name
											  && currentDbField.IsForeignKey && layout.Name == rel.ChildActionName)
					   .ForEach(col =>
					   {
						   col.ChildElement = value;
						   layout.IsRelationshipFieldsChanged = true;
					   }));
			}
		}

		/// <summary>
		/// An emptied Sequence cell holds DBNull. The field's Index is written back under the flag,
		/// and true tells the caller to stop handling the change.
		/// </summary>
		protected bool CheckIfSequenceIsBlanked(string headerText, DataGridViewRow row)
		{
			if (headerText == _FieldSequence && row.Cells[_FieldSequence].Value == System.DBNull.Value)
			{ 
				_UpdatingGrid = true; 
				if (row.Tag is BaseField field) { dataGridView.CurrentCell.Value = field.Index; }
				_UpdatingGrid = false; 
				return true;
			}

			return false;
		}

		/// <summary>
		/// Subclasses should override this method and be sure to call the base method first.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="headertext"></param>
		/// <param name="newValue"></param>
		/// <param name="currentRow">The current row of the dataGridView</param>
		protected virtual void UpdateExistingField(BaseField field, string headertext, object newValue, DataGridViewRow currentRow)
		{
			// Overload that also receives the row. It simply forwards, so a subclass that needs
			// other cells of the edited row overrides this one.
			UpdateExistingField(field, headertext, newValue);
		}
		/// <summary>
		/// Maps a column header to the field property it edits. Headers without a case here are
		/// left to subclasses.
		/// </summary>
		protected virtual void UpdateExistingField(BaseField field, string headertext, object newValue)
		{
			switch (headertext)
			{
				case _FieldHeader:
				     field.Header = GetStringFromCellValue(newValue);
					break;
				case _Description:
					field.Description = GetStringFromCellValue(newValue);
					break;
				case _DefaultValue:
					field.DefaultValue = GetStringFromCellValue(newValue);
					break;

				case _DBDefaultValue:
					field.DBDefaultValue = GetStringFromCellValue(newValue);
					break;

				case _AllowsNull:
					if (newValue != null) // If newValue is DBNull, it will throw exception. So check for null.
					{
						field.AllowsNull = (bool)newValue;
						// Allows Null and Primary Key exclude each other. Ticking Allows Null
						// clears the Primary Key cell. That write is made without the flag, so it
						// raises CellValueChanged again, which sets the field's IsPrimaryKey to
						// false.
						if ((bool)newValue && dataGridView.Columns.Contains(_IsPrimaryKey))
						{
							dataGridView.CurrentRow.Cells[_IsPrimaryKey].Value = false;
						}
					}
					break;

				case _FieldName:
					HandleFieldNameChange(field, newValue);
					break;

				case _DataType:
					// The cell holds the enum description text, which is converted back to the
					// DataType value.
					field.DataType = (DataType)EnumProcessor.GetValueForDescription(typeof(DataType), (string)newValue);
					break;

				case _IsPrimaryKey:
					// Mirror of the Allows Null rule: making a field a primary key unticks Allows
					// Null through a second CellValueChanged. Both rules write to the current row,
					// so they expect the edited row to be current.
					field.IsPrimaryKey = (bool)newValue;

					if ((bool)newValue && dataGridView.Columns.Contains(_AllowsNull))
					{
						dataGridView.CurrentRow.Cells[_AllowsNull].Value = false;
					}
					break;

				case _AggregateFunction:
					((DbLayoutFieldBase)field).AggregateFunction = (AggregateMapFunctionType)EnumProcessor.GetValueForDescription(typeof(AggregateMapFunctionType), (string)newValue);
					break;
			}
		}

		/// <summary>
		/// Default captions follow the name. Header and Column Name are rewritten only while they
		/// still equal the old name and begin with the default field prefix. For example, a field
		/// whose name and header are the default caption ending in 13, renamed to CustId, gets the
		/// header CustId. A header the user has customized is left alone.
		/// </summary>
		private void HandleFieldNameChange(BaseField field, object newValue)
		{
			var newName = GetStringFromCellValue(newValue);
			if (dataGridView.Columns.Contains(_FieldHeader))
			{
				if (field.Name == field.Header && field.Header.StartsWith(Localizable.Strings.Field1))
				{
					// Field Header is same as default, so let it be updated with field name
					dataGridView.CurrentRow.Cells[_FieldHeader].Value = newName;
					field.Header = newName;
				}
			}
			// Writing the Column Name cell raises its own CellValueChanged. That runs the
			// duplicate column check and the relationship update for the column.
			if (field is DbLayoutField && dataGridView.Columns.Contains(_ColumnName))
			{
				var layoutField = (DbLayoutField)field;
				// Field is a db field and Column name header exists in the grid
				if (layoutField.Name == layoutField.ColumnName)
				{
					// Column is same as default, so update it with field name
					if (layoutField.ColumnName.StartsWith(Localizable.Strings.Field1))
					{
						dataGridView.CurrentRow.Cells[_ColumnName].Value = newName;
					}
				}				
			}
			// The name is assigned last, so the comparisons above still see the old name.
			field.Name = newName;
		}

		/// <summary>
		/// Accepts a typed sequence only within 0 to Count - 1 and different from the field's
		/// current Index. With 5 fields, typing 4 on field 1 swaps fields 1 and 4 and redraws.
		/// Typing 7, or 1 again, shows the error and restores 1.
		/// </summary>
		protected bool HandleSequenceChange(DataGridViewRow row)
		{
			var field = (BaseField)row.Tag;
			var newIndex = (int)row.Cells[_FieldSequence].Value;
			// The cast expects the cell to hold an int, which the Sequence column's int value type
			// provides.
			if (newIndex < 0 || newIndex >= CurrentInstance.Fields.Count || newIndex == field.Index)
			{
				_UpdatingGrid = true; // Stop updating grid.
				InfoBox.ShowError(this, string.Format(Localizable.Messages.InvalidValueForSequenceP0Entered_PleaseEnterAValidValueForTheSequence.Text, newIndex));
				row.Cells[_FieldSequence].Value = field.Index;
				_UpdatingGrid = false;
				return false;
			}
			CurrentInstance.Fields.Swap(field.Index, newIndex);
			RefreshView();
			return true;
		}

		/// <summary>
		/// Matches on row position (row.Index), not on the field's Index. It returns the same row
		/// as Rows[i] when i is in range, and null otherwise.
		/// </summary>
		protected DataGridViewRow GetRowForTheFieldSequence(int fieldSequence)
		{
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				var index = row.Index;
				if (index == fieldSequence)
				{
					return row;
				}
			}
			return null;
		}


		/// <summary>
		/// Rebuilds the Format choices for the new data type and blanks the cell. The flag keeps
		/// these writes from re-entering CellValueChanged.
		/// </summary>
		protected void HandleFormat(DataGridViewRow row, object dataTypeValue)
		{
			_UpdatingGrid = true;
			SetList(row, (DataType)EnumProcessor.GetValueForDescription(typeof(DataType), (string)dataTypeValue));
			row.Cells[_Format].Value = ""; // Empty means no format
			_UpdatingGrid = false;
		}

		/// <summary>
		/// Checks the edited cell's new text against the layout. The model still holds the old
		/// names at this point, so a field is not reported as a duplicate of itself. On a
		/// duplicate, the cell is reverted and false stops further processing.
		/// </summary>
		protected bool HandleFieldNameChange(DataGridViewRow row, string header)
		{
			var name = row.Cells[header].FormattedValue?.ToString();
			var oldName = row.Cells[_FieldName].FormattedValue?.ToString();
			// The Name cell's text is passed so that the column-name check can skip the row's own
			// field.
			if (FieldExist(header == _FieldName, name, oldName))
			{
				InfoBox.ShowError(this, string.Format(Localizable.Messages.DuplicateFieldNameP0_AFieldWithThisNameAlreadyExistsInTheLayout.Text, name));				
				revertCellChangesWhenErrorOccurs(row, header);
				return false;
			}
			return true;
		}

		private bool FieldExist(bool isNameColumn, string newValue, string nameValue)
		{
			bool result  = false;
			if (isNameColumn)
			{
				// The name check relies on the field collection's Contains.
				result = CurrentInstance.Fields.Contains(newValue);
			}
			else
			{
				// The column-name branch casts every field to DbLayoutField, so it expects a
				// layout whose fields are all of that type. The comparison ignores case, so
				// CUST_ID and Cust_Id count as the same column.
				foreach (DbLayoutField field in CurrentInstance.Fields)
				{
					if (field != null && 
						field.Name != nameValue && 
						String.Compare(field.ColumnName, newValue, JaldaLinContext.CaseInsensitiveStringComparison) == 0)
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}
		
		/// <summary>
		/// Sets whether the current row's Format cell can be edited, based on its data type.
		/// </summary>
		private void HandleEnablingDisbalingOfFormatCells()
		{
			if (this.dataGridView.CurrentRow?.Cells[_Format] == null) return;
			// For layouts that are not destinations, only Date fields take a format. For
			// destination layouts, every type except Boolean does.
			if(!IsDestinationLayout)
			{
				if (this.dataGridView.CurrentRow.Cells[_DataType].Value != null && (string)this.dataGridView.CurrentRow
					   .Cells[_DataType]
					   .Value == EnumProcessor
							   .GetDescription(typeof(DataType), DataType.Date))
				{
					this.dataGridView.CurrentRow.Cells[_Format]
						.ReadOnly = false;
				}
				else
				{
					this.dataGridView.CurrentRow.Cells[_Format]
						.ReadOnly = true;
				}
			}
			else
			{
				if (this.dataGridView.CurrentRow.Cells[_DataType].Value != null && (string)this.dataGridView.CurrentRow
					   .Cells[_DataType]
					   .Value == EnumProcessor
							   .GetDescription(typeof(DataType), DataType.Boolean))
				{
					this.dataGridView.CurrentRow.Cells[_Format]
						.ReadOnly = true;
				}
				else 
				{
					this.dataGridView.CurrentRow.Cells[_Format]
						.ReadOnly = false;
				}
			}
		}

		/// <summary>
		/// Puts the cell back to the value the model still holds. The Column Name cell gets the
		/// field's ColumnName, and any other header gets the field's Name.
		/// </summary>
		private void revertCellChangesWhenErrorOccurs(DataGridViewRow currentRow, string headerText)
		{
			_UpdatingGrid = true;
			// Kludge to rectify the exception thrown when the name field is empty and the column value changes for a field

			var field = currentRow.Tag as BaseField;
			currentRow.Cells[headerText].Value = (field is DbLayoutField && headerText == _ColumnName) ? (field as DbLayoutField).ColumnName : field?.Name;
			_UpdatingGrid = false;
		}

		/// <summary>
		/// Handling this event replaces the grid's default error dialog with a message that names
		/// the column, the zero-based row index and the expected value type.
		/// </summary>
		private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			InfoBox.ShowError(this, 
					string.Format(Localizable.Messages.TheValueAssignedForP0InRowNumberP1IsNotOfProperType_TheValueShouldBeOfTypeP2.Text,  dataGridView.Columns[e.ColumnIndex].HeaderText, e.RowIndex,
					GetDisplayDatatype(dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType)));
		}

		/// <summary>
		/// Verifies one field against the whole layout and shows any errors as the row's error
		/// text. Errors are written only when the row header cell is empty. A clean result clears
		/// the error text.
		/// </summary>
		protected void VerifyFieldAndDisplayError(DataGridViewRow row, BaseField field)
		{
			LayoutVerificationContext context = new LayoutVerificationContext(CurrentInstance);
			field.Verify(context, row.Index);
			// ReSharper disable once InvertIf
			if (context.Errors.Count > 0)
			{
				var value = row.HeaderCell.Value;
				if (value == null || IsNewRow(value))
				{
					var strError = Localizable.Messages.ErrorsInFieldVerification.Text;
					foreach (VerificationMessage message in context.Errors)
					{
						strError += Environment.NewLine + message.Message;
					}
					row.ErrorText = strError;
				}
			}
			else
				row.ErrorText = null;
		}

		/// <summary>
		/// Treats a header value with empty text as a row with nothing shown in its header.
		/// </summary>
		private static bool IsNewRow(object value)
		{
			return value.ToString().Equals(string.Empty);
		}

		/// <summary>
		/// Clearing is skipped when there is nothing to clear or the user does not confirm.
		/// </summary>
		protected void bitmapButtonClear_Click(object sender, EventArgs e)
		{
			if (CurrentInstance.Fields.Count <= 0)
				return;

			//Warning! This will clear out all fields in this layout.  Are you sure you want to proceed?
			if (InfoBox.ShowYesNo(this, Localizable.Messages.ThisWillClearAllFieldsInTheRecordLayout_DoYouWishToProceed.Text) != DialogResult.Yes)
				return;

			Clear();
		}

		/// <summary>
		/// Empties the layout, then redraws. With no fields left, both move buttons and the Clear
		/// button end up disabled.
		/// </summary>
		public virtual void Clear()
		{
			CurrentInstance.ClearFields();
			ShowFieldDetails();
			EnableUpDowns();
			EnableClearButton();
		}

		/// <summary>
		/// Redraws the two rows involved in a move from their new fields.
		/// </summary>
		protected void MoveFields(int index1, int index2, BaseField field1,  BaseField field2)
		{
			_UpdatingGrid = true;
			dataGridView.SuspendLayout();

			SetFieldGridRow(index1, field1);
			SetFieldGridRow(index2, field2);

			dataGridView.ResumeLayout();
			_UpdatingGrid = false;
		}

		/// <summary>
		/// Moves the selected field one place up. This works only for a single selected row, and
		/// only while the field's Index equals its row position, meaning the grid is not sorted by
		/// another column.
		/// </summary>
		public void UpButtonClicked()
		{
			if (dataGridView.SelectedRows.Count > 1)
			{
				InfoBox.ShowError(this, Localizable.Messages.PleaseSelectOneRowAtATime.Text);
				return;
			}

			if (dataGridView.CurrentCell == null)
				return;

			// A pending edit is committed first, so the typed value reaches the field before the
			// rows are rewritten.
			if (dataGridView.IsCurrentCellInEditMode)
				dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);

			var selRow = dataGridView.Rows[dataGridView.CurrentCell.RowIndex];

			var selField = selRow.Tag as BaseField;
			if (selField == null || selField.Index == 0)
				return;

			var revSelRowIndex = selRow.Index;
			if (selField.Index != selRow.Index)
			{
				InfoBox.ShowError(this, Localizable.Messages.PleaseSortWithSequence.Text);
				return;
			}

			var revRow = GetRowForTheFieldSequence(selField.Index - 1);

			// The subclass hook receives the two fields before they trade places.
			MoveUpFixedFieldMarkers(CurrentInstance.Fields[selField.Index], CurrentInstance.Fields[selField.Index-1]);
			CurrentInstance.Fields.Swap(selField.Index, selField.Index - 1);
			// After the swap, the code treats selField.Index as the field's new position, so
			// Fields[selField.Index + 1] is the field that moved down. For example, moving field 3
			// up redraws row 3 with the old field 2 and row 2 with the moved field.
			MoveFields(revSelRowIndex, revRow.Index, CurrentInstance.Fields[selField.Index+1], selField);

			selRow.Selected = false;
			revRow.Selected = true;
			// Selection and focus follow the moved field to its new row.
			dataGridView.CurrentCell = revRow.Cells[0];

			EnableUpDowns(revRow.Index);	
		}

		/// <summary>
		/// Hooks called just before a field trades places with a neighbour. They are empty here, so
		/// a subclass can move data tied to a position along with the field.
		/// </summary>
		protected virtual void MoveUpFixedFieldMarkers(BaseField fieldSelected, BaseField fieldTarget)
		{
		}

		protected virtual void MoveDownFixedFieldMarkers(BaseField fieldSelected, BaseField fieldTarget)
		{
		}
		/// <summary>
		/// Mirror of UpButtonClicked. The last field cannot move down, and the row below is taken
		/// by position.
		/// </summary>
		public void DownButtonClicked()
		{
			if (dataGridView.SelectedRows.Count > 1)
			{
				InfoBox.ShowError(this, Localizable.Messages.PleaseSelectOneRowAtATime.Text);
				return;
			}

			if (dataGridView.CurrentCell == null)
				return;

			if (dataGridView.IsCurrentCellInEditMode)
				dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);

			var selRow = dataGridView.Rows[dataGridView.CurrentCell.RowIndex];

			var selField = selRow.Tag as BaseField;
			if (selField == null || selField.Index == CurrentInstance.Fields.Count-1)
				return;

			var revSelRowIndex = selRow.Index;
			if (selField.Index != selRow.Index)
			{
				InfoBox.ShowError(this, Localizable.Messages.PleaseSortWithSequence.Text);
				return;
			}

			var revRow = GetRowForTheFieldSequence(revSelRowIndex + 1);    

			MoveDownFixedFieldMarkers(CurrentInstance.Fields[selField.Index], CurrentInstance.Fields[selField.Index + 1]);
			CurrentInstance.Fields.Swap(selField.Index, selField.Index + 1);
			// After the swap, Fields[selField.Index - 1] is the field that moved up into the
			// selected row.
			MoveFields(selRow.Index, revRow.Index, CurrentInstance.Fields[selField.Index - 1],   selField);

			selRow.Selected = false;
			revRow.Selected = true;
			dataGridView.CurrentCell = revRow.Cells[0];
			EnableUpDowns(revRow.Index);
		}

		protected void bitmapButtonUp_Click(object sender, EventArgs e)
		{
			UpButtonClicked();
		}

		protected void bitmapButtonDown_Click(object sender, EventArgs e)
		{
			DownButtonClicked();
		}

		/// <summary>
		/// Recreates all columns in the given order. Each header name must be one GetColumn
		/// recognizes. GetColumn also sets the matching index field as a side effect.
		/// </summary>
		protected void BuildGrid(string[] columns)
		{
			string[] newColumns = new string[] { };

			// The Primary Key column is added at the end when ShowPrimaryKey is set and the caller
			// did not list it.
			if (ShowPrimaryKey)
			{
				newColumns = AddPrimaryKeyToColumns(columns);
			}
			else
			{
				newColumns = columns;
			}

			dataGridView.Columns.Clear();
			SelmerelDataGridViewSelmerelDataTypeColumn selmerelDataGridViewSelmerelDataTypeColumn = null;
			DataGridViewDBDataTypeColumn dataGridViewDBDataTypeColumn = null;

			for (int i = 0; i < newColumns.Length; i++)
			{
				var col = GetColumn(newColumns[i], i);
				var selmerelDataGridViewSelmerelDataTypeColumnTemp = col as SelmerelDataGridViewSelmerelDataTypeColumn;
				if (selmerelDataGridViewSelmerelDataTypeColumnTemp != null)
				{
					selmerelDataGridViewSelmerelDataTypeColumn = selmerelDataGridViewSelmerelDataTypeColumnTemp;
				}

				var dataGridViewDBDataTypeColumnTemp = col as DataGridViewDBDataTypeColumn;
				if (dataGridViewDBDataTypeColumnTemp != null)
				{
					dataGridViewDBDataTypeColumn = dataGridViewDBDataTypeColumnTemp;

				}
				// Columns start at a fixed width. ShowFieldDetails sizes them to content later and
				// caps them.
				col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
				dataGridView.Columns.Add(col);
			}

			// Linking the data type column to the Db Type column lets a data type choice refresh
			// the database type choices of the same row.
			if (selmerelDataGridViewSelmerelDataTypeColumn != null && dataGridViewDBDataTypeColumn != null)
			{
				selmerelDataGridViewSelmerelDataTypeColumn.DependingChild = dataGridViewDBDataTypeColumn;
				if (dataGridViewDBDataTypeColumn != null)
				{
					dataGridViewDBDataTypeColumn.NeedsRefresh = true;
				}

			}

			dataGridView.AllowUserToResizeColumns = true;
			_GridBuild = true;
		}

		private void SetColumnIndexes()
		{
		}


		/// <summary>
		/// Returns the list unchanged if it already holds Primary Key. Otherwise it returns a copy
		/// with Primary Key appended, so ["Sequence","Name"] becomes ["Sequence","Name","Primary
		/// Key"].
		/// </summary>
		private string[] AddPrimaryKeyToColumns(string[] columns)
		{
			if (columns.Any(column => column == _IsPrimaryKey))
			{
				return columns;
			}
			else
			{
				string[] newColumns = new string[columns.Length + 1];
				for (int i = 0; i < columns.Length; i++)
				{
					newColumns[i] = columns[i];
				}
				newColumns[columns.Length] = _IsPrimaryKey;
				return newColumns;
			}
		}

		/// <summary>
		/// Gets a column at the specified index (zero-based) of the grid so that a programmer
		/// does not need to remember or define constants for the column headers, but can
		/// rather just be able to use ints for the grid columns
		/// </summary>
		/// <param name="fieldName"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		protected DataGridViewColumn GetColumn(string fieldName, int index)
		{
			// Each case creates the column type suited to its values: text box, check box or
			// combo. It formats the column with the header and value type, records the position,
			// and returns the column. An unknown header returns null.
			switch (fieldName)
			{
				case _FieldSequence:
					var fieldSequence = new DataGridViewTextBoxColumn();
					fieldSequence = (DataGridViewTextBoxColumn)SetColumnFormatting(fieldSequence, _FieldSequence, typeof(int), index);
					_FieldSequenceIndex = index;
					// The sequence cannot be typed in here, so moving fields goes through the Up
					// and Down buttons.
					fieldSequence.ReadOnly = true;
					return fieldSequence;

				case _FieldHeader:
					var fieldHeader = new DataGridViewTextBoxColumn();
					fieldHeader = (DataGridViewTextBoxColumn)SetColumnFormatting(fieldHeader, _FieldHeader, typeof(string), index);
					_FieldHeaderIndex = index;
					return fieldHeader;

				case _ColumnName:
					var columnName = new DataGridViewTextBoxColumn();
					columnName = (DataGridViewTextBoxColumn)SetColumnFormatting(columnName, _ColumnName, typeof(string), index);
					_ColumnNameIndex = index;
					return columnName;

				case _FieldName:
					var fieldNameColumn = new SelmerelDataGridViewTextBoxColumn();
					fieldNameColumn = (SelmerelDataGridViewTextBoxColumn)SetColumnFormatting(fieldNameColumn, _FieldName, typeof(string), index);
					fieldNameColumn.IsLockedForBulkEdit = true;
					_FieldNameIndex = index;
					return fieldNameColumn;

				case _FullPath:
					var fullPath = new DataGridViewTextBoxColumn();
					fullPath = (DataGridViewTextBoxColumn)SetColumnFormatting(fullPath, _FullPath, typeof(string), index);
					_FullPathIndex = index;
					return fullPath;

				case _Description:
					var description = new DataGridViewTextBoxColumn();
					description = (DataGridViewTextBoxColumn)SetColumnFormatting(description, _Description, typeof(string), index);
					_DescriptionIndex = index;
					return description;

				case _DataType:
					var dataType = new SelmerelDataGridViewSelmerelDataTypeColumn() { Provider = ((CurrentInstance as DbLayout))?.DbInfo.GetProvider() };
					DataType supportedTypes;
					// The data type choices depend on the kind of layout. Database layouts offer
					// database types, fixed and aggregate-mapper layouts offer base types, and all
					// others offer file types.
					if (CurrentInstance is DbLayout)
					{
						supportedTypes = DataType.Unknown.GetDbDataTypes();
					}
					else if (CurrentInstance is FixedLayout || CurrentInstance is AggregateMapperLayout)
					{
						supportedTypes = DataType.Unknown.GetBaseTypes();
					}
					else
						supportedTypes = DataType.Unknown.GetFileDataTypes();

					dataType.DataSource = EnumProcessor.GetNamesWithFilter(typeof(DataType), supportedTypes);

					dataType = (SelmerelDataGridViewSelmerelDataTypeColumn)SetColumnFormatting(dataType, _DataType, typeof(string), index);
					dataType.SortMode = DataGridViewColumnSortMode.Automatic;
					_DataTypeIndex = index;
					return dataType;

				case _AllowsNull:
					var allowsNull = new DataGridViewCheckBoxColumn();
					allowsNull = (DataGridViewCheckBoxColumn)SetColumnFormatting(allowsNull, _AllowsNull, typeof(bool), index);
					allowsNull.SortMode = DataGridViewColumnSortMode.Automatic;
					_AllowsNullIndex = index;
					return allowsNull;

				case _DefaultValue:
					var defaultValue = new DataGridViewTextBoxColumn();
					defaultValue = (DataGridViewTextBoxColumn)SetColumnFormatting(defaultValue, _DefaultValue, typeof(string), index);
					defaultValue.SortMode = DataGridViewColumnSortMode.Automatic;
					_DefaultValueIndex = index;
					return defaultValue;

				case _DBDefaultValue:
					var dbdefaultValue = new DataGridViewTextBoxColumn();
					dbdefaultValue = (DataGridViewTextBoxColumn)SetColumnFormatting(dbdefaultValue, _DBDefaultValue, typeof(string), index);
					dbdefaultValue.SortMode = DataGridViewColumnSortMode.Automatic;
					_DBDefaultValueIndex = index;
					return dbdefaultValue;

				case _IsUserId:
					var isUserId = new DataGridViewCheckBoxColumn();
					isUserId = (DataGridViewCheckBoxColumn)SetColumnFormatting(isUserId, _IsUserId, typeof(bool), index);
					isUserId.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsUserIdIndex = index;
					return isUserId;

				case _Length:
					var length = new DataGridViewTextBoxColumn();
					length = (DataGridViewTextBoxColumn)SetColumnFormatting(length, _Length, typeof(int), index);
					length.SortMode = DataGridViewColumnSortMode.Automatic;
					_LengthIndex = index;
					return length;

				case _StartPosition:
					var startPosition = new DataGridViewTextBoxColumn();
					startPosition = (DataGridViewTextBoxColumn)SetColumnFormatting(startPosition, _StartPosition, typeof(int), index);
					startPosition.SortMode = DataGridViewColumnSortMode.Automatic;
					_StartPositionIndex = index;
					return startPosition;

				case _Alignment:
					var alignment = new DataGridViewComboBoxColumn();
					alignment.DataSource = Enum.GetValues(typeof(Alignment));
					alignment = (DataGridViewComboBoxColumn)SetColumnFormatting(alignment, _Alignment, typeof(Alignment),
																				index);
					alignment.SortMode = DataGridViewColumnSortMode.Automatic;
					_AlignmentIndex = index;
					return alignment;

				case _Format:
					var format = new DataGridViewComboBoxColumn();
					format = (DataGridViewComboBoxColumn)SetColumnFormatting(format, _Format, typeof(string), index);
					format.SortMode = DataGridViewColumnSortMode.Automatic;
					_FormatIndex = index;
					return format;

				case _AggregateFunction:
					var aggregateFunction = new DataGridViewComboBoxColumn();
					// The column is first filled with the functions for Boolean.
					aggregateFunction.DataSource = GetAggregateFunctionsList(DataType.Boolean);
					aggregateFunction = (DataGridViewComboBoxColumn)SetColumnFormatting(aggregateFunction, _AggregateFunction, typeof(string), index);
					aggregateFunction.SortMode = DataGridViewColumnSortMode.Automatic;
					_AggregateFunctionIndex = index;
					return aggregateFunction;

				case _IsSystemGenerated:
					var isSystemGenerated = new DataGridViewCheckBoxColumn();
					isSystemGenerated = (DataGridViewCheckBoxColumn)SetColumnFormatting(isSystemGenerated, _IsSystemGenerated, typeof(bool), index);
					isSystemGenerated.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsSystemGeneratedIndex = index;
					return isSystemGenerated;

				case _DecimalPlaces:
					var decimalPlaces = new DataGridViewTextBoxColumn();
					decimalPlaces = (DataGridViewTextBoxColumn)SetColumnFormatting(decimalPlaces, _DecimalPlaces, typeof(int), index);
					_DecimalPlacesIndex = index;
					return decimalPlaces;

				case _IsPrimaryKey:
					var isPrimaryKey = new DataGridViewCheckBoxColumn();
					isSystemGenerated = (DataGridViewCheckBoxColumn)SetColumnFormatting(isPrimaryKey, _IsPrimaryKey, typeof(bool), index);
					isSystemGenerated.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsPrimaryKeyIndex = index;
					return isPrimaryKey;

				case _DatabaseTypeName:
					var databaseTypeName = new DataGridViewDBDataTypeColumn() { Provider = (CurrentInstance as DbLayout)?.DbInfo.GetProvider() };
					databaseTypeName = (DataGridViewDBDataTypeColumn)SetColumnFormatting(databaseTypeName, _DatabaseTypeName, typeof(string), index);
					databaseTypeName.SortMode = DataGridViewColumnSortMode.Automatic;
					_DatabaseTypeNameIndex = index;
					return databaseTypeName;

				case _DatabaseSeqenceObjectName:
					var databaseSeqenceObjectName = new DataGridViewTextBoxColumn();
					databaseSeqenceObjectName = (DataGridViewTextBoxColumn)SetColumnFormatting(databaseSeqenceObjectName, _DatabaseSeqenceObjectName, typeof(string), index);
					databaseSeqenceObjectName.SortMode = DataGridViewColumnSortMode.Automatic;
					_DatabaseSequenceObjectNameIndex = index;
					return databaseSeqenceObjectName;

				case _Map:
					var map = new DataGridViewComboBoxColumn();
					map = (DataGridViewComboBoxColumn)SetColumnFormatting(map, _Map, typeof(string), index);
					map.SortMode = DataGridViewColumnSortMode.Automatic;
					_MapIndex = index;
					return map;

				case _CobolPicture:
					var cobolPicture = new DataGridViewTextBoxColumn();
					cobolPicture = (DataGridViewTextBoxColumn)SetColumnFormatting(cobolPicture, _CobolPicture, typeof(string), index);
					_CobolPictureIndex = index;
					return cobolPicture;

				case _CobolUsage:
					var cobolUsage = new DataGridViewComboBoxColumn();
					cobolUsage.DataSource = Enum.GetValues(typeof(CobolUsage));
					cobolUsage = (DataGridViewComboBoxColumn)SetColumnFormatting(cobolUsage, _CobolUsage, typeof(CobolUsage), index);
					cobolUsage.SortMode = DataGridViewColumnSortMode.Automatic;
					_CobolUsageIndex = index;
					return cobolUsage;

				case _ScdFieldType:
					// The choices come from a helper called with CurrentRecordValue.
					var scdFieldType = new DataGridViewComboBoxColumn() { DataSource = ControlsHelper.GetSupportedScdTypeNames(ScdFieldType.CurrentRecordValue) };
					scdFieldType = (DataGridViewComboBoxColumn)SetColumnFormatting(scdFieldType, _ScdFieldType, typeof(string), index);
					scdFieldType.SortMode = DataGridViewColumnSortMode.Automatic;
					_ScdFieldTypeIndex = index;
					return scdFieldType;

				case _FactFieldType:
					var factFieldType = new DataGridViewComboBoxColumn() { DataSource = EnumProcessor.GetDescriptions(typeof(FactFieldType)) };
					factFieldType = (DataGridViewComboBoxColumn)SetColumnFormatting(factFieldType, _FactFieldType, typeof(string), index);
					factFieldType.SortMode = DataGridViewColumnSortMode.Automatic;
					_FactFieldTypeIndex = index;
					return factFieldType;

				case _DataModelFieldRole:
					var dataModelFieldRole = new DataGridViewComboBoxColumn();
					dataModelFieldRole.DataSource = EnumProcessor.GetDescriptions(typeof(DataModelFieldRole));
					dataModelFieldRole = (DataGridViewComboBoxColumn)SetColumnFormatting(dataModelFieldRole, _DataModelFieldRole, typeof(string), index);
					dataModelFieldRole.SortMode = DataGridViewColumnSortMode.Automatic;
					_DataModelFieldRoleIndex = index;
					return dataModelFieldRole;

				case _ActiveValue:
					var activeValue = new DataGridViewTextBoxColumn();
					activeValue = (DataGridViewTextBoxColumn)SetColumnFormatting(activeValue, _ActiveValue, typeof(string), index);
					_ActiveValueIndex = index;
					return activeValue;

				case _InactiveValue:
					var inActiveValue = new DataGridViewTextBoxColumn();
					inActiveValue = (DataGridViewTextBoxColumn)SetColumnFormatting(inActiveValue, _InactiveValue, typeof(string), index);
					_InactiveValueIndex = index;
					return inActiveValue;

				case _CurrentRecordNewValue:
					var newValue = new DataGridViewTextBoxColumn();
					newValue = (DataGridViewTextBoxColumn)SetColumnFormatting(newValue, _CurrentRecordNewValue, typeof(string), index);
					_CurrentRecordNewValueIndex = index;
					return newValue;

				case _Updatable:
					var updatable = new DataGridViewCheckBoxColumn();
					updatable = (DataGridViewCheckBoxColumn)SetColumnFormatting(updatable, _Updatable, typeof(bool), index);
					updatable.SortMode = DataGridViewColumnSortMode.Automatic;
					_UpdatableIndex = index;
					return updatable;

				case _IsFilterable:
					var isFilterable = new DataGridViewCheckBoxColumn();
					isFilterable = (DataGridViewCheckBoxColumn)SetColumnFormatting(isFilterable, _IsFilterable, typeof(bool), index);
					isFilterable.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsFilterableIndex = index;
					return isFilterable;

				case _IsForeignKey:
					var isForeignKey = new DataGridViewCheckBoxColumn();
					isForeignKey = (DataGridViewCheckBoxColumn)SetColumnFormatting(isForeignKey, _IsForeignKey, typeof(bool), index);
					isForeignKey.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsForegnKeyIndex = index;
					return isForeignKey;

				case _IsDistributionKey:
					var isDistributionKey = new DataGridViewCheckBoxColumn();
					isDistributionKey = (DataGridViewCheckBoxColumn)SetColumnFormatting(isDistributionKey, _IsDistributionKey, typeof(bool), index);
					isDistributionKey.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsDistributionKeyIndex = index;
					return isDistributionKey;

				case _IsExternalId:
					var isExternalId = new DataGridViewCheckBoxColumn();
					isExternalId = (DataGridViewCheckBoxColumn)SetColumnFormatting(isExternalId, _IsExternalId, typeof(bool), index);
					isExternalId.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsExternalIdIndex = index;
					return isExternalId;
					
				case _IsCalculated:
					var isCalculatedField = new DataGridViewCheckBoxColumn();
					isCalculatedField = (DataGridViewCheckBoxColumn)SetColumnFormatting(isCalculatedField, _IsCalculated, typeof(bool), index);
					isCalculatedField.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsCalculatedIndex = index;
					return isCalculatedField;
				
				case _Creatable:
					var creatable = new DataGridViewCheckBoxColumn();
					creatable = (DataGridViewCheckBoxColumn)SetColumnFormatting(creatable, _Creatable, typeof(bool), index);
					creatable.SortMode = DataGridViewColumnSortMode.Automatic;
					_CreatableIndex = index;
					return creatable;

				case _LookupEntity:
					var lookupEntity = new DataGridViewTextBoxColumn();
					lookupEntity = (DataGridViewTextBoxColumn)SetColumnFormatting(lookupEntity, _LookupEntity, typeof(string), index);
					lookupEntity.SortMode = DataGridViewColumnSortMode.Automatic;
					_LookupEntityIndex = index;
					return lookupEntity;

				case _IsSyncComparison:
					var isSyncComparison = new DataGridViewCheckBoxColumn();
					isSyncComparison = (DataGridViewCheckBoxColumn)SetColumnFormatting(isSyncComparison, _IsSyncComparison, typeof(bool), index);
					isSyncComparison.SortMode = DataGridViewColumnSortMode.Automatic;
					_IsSyncComparisonIndex = index;
					return isSyncComparison;

				case _SurvivorValueType:
					var survivorValueType = new DataGridViewComboBoxColumn();
					survivorValueType.DataSource = EnumProcessor.GetDescriptions(typeof(SyncSurvivedValueType));
					survivorValueType = (DataGridViewComboBoxColumn)SetColumnFormatting(survivorValueType, _SurvivorValueType, typeof(string), index);
					survivorValueType.SortMode = DataGridViewColumnSortMode.Automatic;
					_SurvivorValueTypeIndex = index;
					return survivorValueType;

			}
			return null;
		}

		/// <summary>
		/// Copies the functions AggregateMapper offers for the data type into a list usable as a
		/// combo data source.
		/// </summary>
		protected List<string> GetAggregateFunctionsList(DataType dataType)
		{
			var aggFunctions = new List<string>();
			foreach (var function in AggregateMapper.GetFunctions(dataType))
			{
				aggFunctions.Add(function);
			}
			return aggFunctions;
		}

		private void HandleDbDataType(DataGridViewRow currentRow)
		{
			_UpdatingGrid = true;
			var dbDataTypes = GetDbDataTypes((CurrentInstance as DbLayout)?.DbInfo.GetProvider().DataTypes.GetDbDataTypes((DataType)EnumProcessor.GetValueForDescription(typeof(DataType), currentRow.Cells[_DataType].Value.ToString())));
			((DataGridViewComboBoxCell)currentRow.Cells[_DatabaseTypeName]).Items.Clear();

			foreach (var type in dbDataTypes)
			{
				((DataGridViewComboBoxCell)currentRow.Cells[_DatabaseTypeName]).Items.Add(type);
			}

			var currentDbType = ((currentRow.Tag as DbLayoutField)?.DbDataTypeName != null ? (currentRow.Tag as DbLayoutField).DbDataTypeName.ToUpper() : string.Empty);
			if (!((DataGridViewComboBoxCell)currentRow.Cells[_DatabaseTypeName]).Items.Contains(currentDbType))
			{
				((DataGridViewComboBoxCell)currentRow.Cells[_DatabaseTypeName]).Items.Add(currentDbType);
			}
			if (((DataGridViewComboBoxCell)currentRow.Cells[_DatabaseTypeName]).Items.Contains(currentDbType))
			{
				currentRow.Cells[_DatabaseTypeName].Value = currentDbType;
			}
			_UpdatingGrid = false;
		}

		protected virtual BaseField AddDefaultField(int index, string fieldName, int seq)
		{
			var field = new BaseField();
			// The row at position index supplies the layout-specific defaults.
			PopulateDefaultField(field, dataGridView.Rows[index], fieldName, seq);
			return field;
		}

		protected virtual void PopulateLayoutSpecificDefaultData(BaseField field, DataGridViewRow row)
		{
			//nothing by default
		}

		/// <summary>
		/// Sets the sequence, then the name, then lets the subclass add its own defaults.
		/// </summary>
		protected BaseField PopulateDefaultField(BaseField field, DataGridViewRow row, string fieldName, int seq)
		{
			field.Index = seq;
			PopulateFieldName(field, row, fieldName);
			PopulateLayoutSpecificDefaultData(field, row);
			return field;
		}

		/// <summary>
		/// An empty name is replaced with the default name. A non-empty name is passed through
		/// Common.GetNameForHeading, and the field is written only if the result differs.
		/// </summary>
		protected void PopulateFieldName(BaseField field, DataGridViewRow row, string defaultFieldName)
		{
			var name = field.Name;
			if (string.IsNullOrEmpty(name))
			{
				name = defaultFieldName;
			}
			else
			{
				name = Common.GetNameForHeading(name);
			}
			if (!name.Equals(field.Name))
			{
				field.Name = name;
			}
		}

		/// <summary>
		/// Returns null here. A subclass returns the layout it builds from the grid.
		/// </summary>
		public virtual BaseLayout BuildLayoutFields(bool refreshOnly, bool isDestination)
		{
			return null;
		}

		/// <summary>
		/// Marks the cell being edited with a pale yellow background. For a Format cell, it
		/// rebuilds the choices for the row's current data type before the drop-down opens.
		/// </summary>
		private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (!(e.ColumnIndex is -1 || e.RowIndex is -1))
			{
				dataGridView.CurrentCell.Style.BackColor = Color.FromKnownColor(KnownColor.LemonChiffon);

				var headerText = dataGridView.Columns[e.ColumnIndex].HeaderText;
				var currentRow = dataGridView.Rows[e.RowIndex];

				// The last row is the new-record placeholder and is skipped.
				if (headerText != null && headerText.Equals(_Format) && e.RowIndex < dataGridView.Rows.Count - 1)
				{
					var currentFormatValue = (string)currentRow.Cells[_Format].Value;

					if (currentRow.Cells[_DataType].Value != null)
					{
						// SetList empties the cell. A custom format already in the cell is added
						// back to the items and restored, so it stays selectable after the
						// rebuild.
						SetList(currentRow, (DataType)EnumProcessor.GetValueForDescription(typeof(DataType), (string)currentRow.Cells[_DataType].Value));

						if (!string.IsNullOrEmpty(currentFormatValue))
						{
							if (!((DataGridViewComboBoxCell)currentRow.Cells[_Format]).Items.Contains(currentFormatValue))
							{
								((DataGridViewComboBoxCell)currentRow.Cells[_Format]).Items.Add(currentFormatValue);
							}
							currentRow.Cells[_Format].Value = currentFormatValue;
						}
					}
				}
			}
		}

		/// <summary>
		/// Entering a Format cell first updates whether it can be edited.
		/// </summary>
		private void dataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (dataGridView.CurrentCell.OwningColumn.HeaderText == _Format)
			{
				HandleEnablingDisbalingOfFormatCells();
			}
			var valid = e.RowIndex != -1 && !(e.ColumnIndex == -1);

			var thisGrid = (sender as DataGridView);

			// ReSharper disable once ExpressionIsAlwaysNull
			if (thisGrid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn && valid
				&& thisGrid.SelectedCells.Count > 0 && thisGrid.EditingControl as ComboBox != null)
			{
				// For a combo column with an editing control present, editing starts and the list
				// drops down, so one click shows the choices.
				thisGrid.BeginEdit(true);

				// ReSharper disable once RedundantCast
				var cell = thisGrid.EditingControl as ComboBox;

				cell.DroppedDown = true;
			}
		}

		private void HandleEnablingDisbalingOfDbTypeCells()
		{
			if (!dataGridView.Columns.Contains(_DatabaseTypeName) || (dataGridView.CurrentRow?.Cells[_DatabaseTypeName] == null)||IsDestinationLayout)
				return;

			// Only acts on layouts that are not destinations and have a Db Type column.
			dataGridView.CurrentRow.Cells[_DatabaseTypeName].ReadOnly = dataGridView.CurrentRow.Cells[_DataType].Value == null;
		}

		/// <summary>
		/// Attaches the format selection handler to the combo editor of Format cells whose row
		/// already has a data type.
		/// </summary>
		private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			// ReSharper disable once ExpressionIsAlwaysNull
			if (e.Control is DataGridViewComboBoxEditingControl cbEditingControl)
			{
				var currentColumnIndex = dataGridView.CurrentCell.ColumnIndex;
				if (dataGridView.Columns[currentColumnIndex].HeaderText.Equals(_Format))
				{
					if (dataGridView.CurrentRow?.Cells[_DataType].Value != null)
					{
						// The grid reuses its editing control across cells. Removing the handler
						// before adding it keeps it from being attached more than once.
						cbEditingControl.SelectedIndexChanged -= new EventHandler(Format_SelectedIndexChanged);
						cbEditingControl.SelectedIndexChanged += new EventHandler(Format_SelectedIndexChanged);
					}
				}
				if (dataGridView.CurrentRow?.Cells[_DataType].Value == null)
				{
					HandleEnablingDisbalingOfDbTypeCells();
				}
				// Overrides the pale yellow edit background set in CellBeginEdit for the editor
				// itself.
				e.CellStyle.BackColor = Color.White;
			}
		}


		/// <summary>
		/// Format text most recently picked or created. CellEndEdit writes it into the Format cell.
		/// </summary>
		protected string _CurrentFormatValue;

		private void Format_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored while code is changing the cell itself.
			if (!_TextChanged)
			{
				_CurrentFormatValue = (string)dataGridView.CurrentCell.EditedFormattedValue;
				ProcessForNew();
			}
		}

		/// <summary>
		/// Acts only when the user picks the New entry that SetList adds.
		/// </summary>
		protected void ProcessForNew()
		{
			if (_CurrentFormatValue.Equals(Localizable.Strings.NewWithLtGt))
			{
				if (dataGridView.CurrentRow?.Cells[_DataType].Value != null)
				{
					var formNewFormat =
						new FormNewFormat
						{
							StartPosition = FormStartPosition.CenterParent,
							DataType = (DataType)EnumProcessor.GetValueForDescription(typeof(DataType), (string)dataGridView.CurrentRow.Cells[_DataType].Value)
						};
					// On OK, the new format is added and selected in the cell, and _Formats is
					// reloaded from the system file.
					if (formNewFormat.ShowDialog() == DialogResult.OK)
					{
						_CurrentFormatValue = formNewFormat.NewFormat;
						_TextChanged = true;
						SetFormatValue((DataGridViewComboBoxCell)dataGridView.CurrentCell, formNewFormat.DataType, formNewFormat.NewFormat);		
						InitializeFormatsLoading();
						//Moving to next column since in event CurrentCell dose not assign value
						// ReSharper disable once InconsistentNaming
						var col = dataGridView.CurrentCell.ColumnIndex + 1;
						// ReSharper disable once RedundantArgumentDefaultValue
						dataGridView.CurrentCell = dataGridView.CurrentRow.Cells[col];
						_TextChanged = false;
					}
					else
					{
						// Cancelling, or having no data type, leaves the Format cell blank.
						FormatValueEmpty();
					}
				}
				else
				{
					InfoBox.ShowError(this, Localizable.Messages.PleaseSelectTheDataTypeForTheCurrentField.Text);
					FormatValueEmpty();
				}
			}
		}

		/// <summary>
		/// Blanks the current Format cell. _TextChanged keeps the selection handler from reacting
		/// to this write.
		/// </summary>
		protected void FormatValueEmpty()
		{
			_CurrentFormatValue = "";
			_TextChanged = true;
			dataGridView.CurrentCell.Value = "";
			_TextChanged = false;
		}

		protected void SetFormatValue(DataGridViewComboBoxCell cell, DataType
			dataType, string formatValue)
			=> SetFormatValue(cell, null, dataType, formatValue);

		/// <summary>
		/// Adds the format to the cell's choices if needed, selects it, and, when a row array is
		/// given, also stores it at the Format column's position. A null format changes nothing.
		/// </summary>
		protected void SetFormatValue(DataGridViewComboBoxCell cell, object[] rowCells,
			DataType dataType, string formatValue)
		{
			if (formatValue == null)
				return;

			if (!cell.Items.Contains(formatValue))
				cell.Items.Add(formatValue);

			cell.Value = formatValue;

			if (rowCells != null)
				SetValueForRowcell(rowCells, _FormatIndex, formatValue);
		}

		/// <summary>
		/// Restores the row's background after editing. For a Format cell, it writes back the last
		/// chosen format so the cell keeps it after the editor closes.
		/// </summary>
		private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (dataGridView.CurrentRow != null)
				dataGridView.CurrentCell.Style.BackColor = dataGridView.CurrentRow.DefaultCellStyle.BackColor;

			var columnIndex = dataGridView.CurrentCell.ColumnIndex;
			if (dataGridView.Columns[columnIndex].HeaderText.Equals(_Format))
			{
				// ReSharper disable once InconsistentNaming
				var value = dataGridView.Rows[dataGridView.CurrentCell.RowIndex].Cells[_DataType].Value;
				if (value != null)
				{
					var typeKey = (DataType)EnumProcessor.GetValueForDescription(typeof(DataType), (string)value);

					// ReSharper disable once InconsistentNaming
					var cell = (DataGridViewComboBoxCell)dataGridView.CurrentCell;

					SetFormatValue(cell, typeKey, _CurrentFormatValue);
				}
			}
		}

		/// <summary>
		/// Used by bulk editing. When a data type is picked in a parent combo, the dependent combo
		/// is filled with the database types for that data type and its first entry is selected.
		/// </summary>
		public void BulkEdit_OnComboBoxWithDependantValueChanged(object sender, EventArgs e)
		{
			if (sender is ComboBoxWithDependant comboBoxParent && comboBoxParent.DependingChild != null && !string.IsNullOrEmpty(comboBoxParent.SelectedItem.ToString()))
			{
				var comboBoxChild = comboBoxParent.DependingChild;

				var dbDataTypes = GetDbDataTypes((CurrentInstance as DbLayout)?.DbInfo.GetProvider().DataTypes.GetDbDataTypes((DataType)EnumProcessor.GetValueForDescription(typeof(DataType), comboBoxParent.SelectedItem.ToString())));
				comboBoxChild.Items.Clear();

				foreach (var type in dbDataTypes)
				{
					comboBoxChild.Items.Add(type);
				}

				comboBoxChild.SelectedIndex = 0;
			}
		}


		/// <summary>
		/// Rebuilds a row's Format choices for a data type. The value is cleared before the items,
		/// so the cell never holds a value missing from its list. With no format list, the choices
		/// stay empty.
		/// </summary>
		protected void SetList(DataGridViewRow row, DataType dataType)
		{
			// ReSharper disable once InconsistentNaming
			var Item = _Formats.GetDataFormatList(dataType);
			row.Cells[_Format].Value = null;
			((DataGridViewComboBoxCell)row.Cells[_Format]).Items.Clear();
			if (Item == null)
				return;

			((DataGridViewComboBoxCell)row.Cells[_Format]).Items.Add("");
			((DataGridViewComboBoxCell)row.Cells[_Format]).Items.Add(Localizable.Strings.NewWithLtGt);

			// The items are a blank entry (meaning no format), the New entry, then each non-null
			// format. For example, two stored formats give four items.
			foreach (var formatstring in Item)
			{
				if (formatstring != null)
					((DataGridViewComboBoxCell)row.Cells[_Format]).Items.Add(formatstring.ToString());
			}

			// The cell starts with no format.
			row.Cells[_Format].Value = "";
		}


		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// The Clear button text is taken from the localized resources.
			bitmapButtonClear.Text = Localizable.Controls.LayoutFieldsEditor_bitmapButtonClear_Text;
		}

		/// <summary>
		/// Disposes the designer-created components, including the error provider, before the base
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridView = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.bitmapButtonClear = new Selmerel.WindowsControls.BitmapButton();
			this.panelTop = new System.Windows.Forms.Panel();
			this.bitmapButtonUp = new Selmerel.WindowsControls.BitmapButton();
			this.bitmapButtonDown = new Selmerel.WindowsControls.BitmapButton();
			this.panelBottom = new System.Windows.Forms.Panel();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.panelTop.SuspendLayout();
			this.panelBottom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridView.DisplayDeleteCommand = true;
			this.dataGridView.DisplayNullValues = false;
			this.dataGridView.DisplayRowNumbers = false;
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.GridColor = System.Drawing.Color.LightGray;
			this.dataGridView.Location = new System.Drawing.Point(4, 18);
			this.dataGridView.Margin = new System.Windows.Forms.Padding(4, 12, 4, 4);
			this.dataGridView.MRUTag = null;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.dataGridView.RowHeadersWidth = 38;
			this.dataGridView.ShowCellToolTips = false;
			this.dataGridView.Size = new System.Drawing.Size(664, 540);
			this.dataGridView.TabIndex = 1;
			// 
			// bitmapButtonClear
			// 
			this.bitmapButtonClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bitmapButtonClear.AutoSize = true;
			this.bitmapButtonClear.DisabledImage = "";
			this.bitmapButtonClear.Image = "";
			this.bitmapButtonClear.Location = new System.Drawing.Point(522, 1);
			this.bitmapButtonClear.Name = "bitmapButtonClear";
			this.bitmapButtonClear.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.bitmapButtonClear.Size = new System.Drawing.Size(71, 25);
			this.bitmapButtonClear.TabIndex = 7;
			this.bitmapButtonClear.Text = "Clear";
			this.bitmapButtonClear.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.bitmapButtonClear.UseVisualStyleBackColor = true;
			this.bitmapButtonClear.Click += new System.EventHandler(this.bitmapButtonClear_Click);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.bitmapButtonUp);
			this.panelTop.Controls.Add(this.bitmapButtonDown);
			this.panelTop.Controls.Add(this.bitmapButtonClear);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.panelTop.Size = new System.Drawing.Size(664, 30);
			this.panelTop.TabIndex = 5;
			// 
			// bitmapButtonUp
			// 
			this.bitmapButtonUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bitmapButtonUp.AutoSize = true;
			this.bitmapButtonUp.DisabledImage = "Up";
			this.bitmapButtonUp.Image = "Up";
			this.bitmapButtonUp.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.bitmapButtonUp.Location = new System.Drawing.Point(596, 1);
			this.bitmapButtonUp.Name = "bitmapButtonUp";
			this.bitmapButtonUp.Size = new System.Drawing.Size(31, 25);
			this.bitmapButtonUp.TabIndex = 9;
			this.bitmapButtonUp.UseVisualStyleBackColor = true;
			this.bitmapButtonUp.Click += new System.EventHandler(this.bitmapButtonUp_Click);
			// 
			// bitmapButtonDown
			// 
			this.bitmapButtonDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.bitmapButtonDown.AutoSize = true;
			this.bitmapButtonDown.DisabledImage = "Down";
			this.bitmapButtonDown.Image = "Down";
			this.bitmapButtonDown.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.bitmapButtonDown.Location = new System.Drawing.Point(628, 1);
			this.bitmapButtonDown.Name = "bitmapButtonDown";
			this.bitmapButtonDown.Size = new System.Drawing.Size(31, 25);
			this.bitmapButtonDown.TabIndex = 10;
			this.bitmapButtonDown.UseVisualStyleBackColor = true;
			this.bitmapButtonDown.Click += new System.EventHandler(this.bitmapButtonDown_Click);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.dataGridView);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBottom.Location = new System.Drawing.Point(0, 30);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(664, 540);
			this.panelBottom.TabIndex = 6;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// LayoutFieldsEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.BackColor = System.Drawing.Color.Beige;
			this.Controls.Add(this.panelBottom);
			this.Controls.Add(this.panelTop);
			this.helpProvider.SetHelpKeyword(this, "Layout_Attributes_for_Source_and_Destination.htm");
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "LayoutFieldsEditor";
			this.helpProvider.SetShowHelp(this, true);
			this.Size = new System.Drawing.Size(664, 570);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.panelBottom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion



		/// <summary>
		/// Combo column linked to a database provider. A subclass overrides OnValueOfCellChanged to
		/// react when one of its cells changes.
		/// </summary>
		public class SelmerelDataGridViewSelmerelDataTypeColumnBase : SelmerelDataGridViewComboBoxColumn
		{
			public IDbProvider Provider { get; set; }

			public override void OnValueOfCellChanged(object sender, DataGridViewCellEventArgs e)
			{
			}

			/// <summary>
			/// Sets the row's Length cell read-only when the provider's type named in the Db Type
			/// cell does not allow a length. Any failure, such as no provider, an empty cell or an
			/// unknown type name, is swallowed and leaves Length as it was.
			/// </summary>
			protected void LengthEnableDisable(DataGridViewRow currentRow)
			{
				try
				{
					var type = Provider?.DataTypes[currentRow.Cells[_DatabaseTypeName].Value.ToString()];
					currentRow.Cells[_Length].ReadOnly = !type.IsLengthAllowed;
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Data type column. When a row's data type changes, it refreshes that row's Db Type
		/// choices and selection.
		/// </summary>
		public class SelmerelDataGridViewSelmerelDataTypeColumn : SelmerelDataGridViewSelmerelDataTypeColumnBase
		{
			public override void OnValueOfCellChanged(object sender, DataGridViewCellEventArgs e)
			{
				if (Provider == null || sender == null || e == null)
				{
					return;
				}

				var curRow = (sender as SelmerelDataGridView)?.Rows[e.RowIndex];
				// The Db Type cell's items become the distinct provider type names that map to the
				// row's chosen data type.
				var dbDataTypes = GetDbDataTypes(Provider?.DataTypes.GetDbDataTypes((DataType)EnumProcessor.GetValueForDescription(typeof(DataType), curRow.Cells[_DataType].Value.ToString())));
				((DataGridViewComboBoxCell)curRow.Cells[_DatabaseTypeName]).Items.Clear();

				foreach (var type in dbDataTypes)
				{
					((DataGridViewComboBoxCell)curRow.Cells[_DatabaseTypeName]).Items.Add(type);
				}

				// A database field with a known data type but no database type name gets the first
				// offered name as its default.
				if (curRow.Tag is DbLayoutField && (curRow.Tag as DbLayoutField).DataType != DataType.Unknown)
				{
					if ((curRow.Tag as DbLayoutField)?.DbDataTypeName == null)
					{
						(curRow.Tag as DbLayoutField).DbDataTypeName = ((DataGridViewComboBoxCell)curRow.Cells[_DatabaseTypeName]).Items[0] as string;
					}
				}

				 // The field's database type is upper-cased for display and added to the list if
				 // the provider did not offer it. For example, varchar is shown as VARCHAR.
				 var currentDbType = ((curRow.Tag as DbLayoutField)?.DbDataTypeName != null ? (curRow.Tag as DbLayoutField).DbDataTypeName.ToUpper() : string.Empty);
				if (!((DataGridViewComboBoxCell)curRow.Cells[_DatabaseTypeName]).Items.Contains(currentDbType))
				{
					((DataGridViewComboBoxCell)curRow.Cells[_DatabaseTypeName]).Items.Add(currentDbType);
				}
				if (((DataGridViewComboBoxCell)curRow.Cells[_DatabaseTypeName]).Items.Contains(currentDbType))
				{
					// Once a database type is shown, the cell is unlocked and the Length cell is
					// updated for that type.
					curRow.Cells[_DatabaseTypeName].Value = currentDbType;
					curRow.Cells[_DatabaseTypeName].ReadOnly = false;
					LengthEnableDisable(curRow);
				}
			}
		}

		/// <summary>
		/// Db Type column. Changing a row's database type only updates whether its Length cell can
		/// be edited.
		/// </summary>
		public class DataGridViewDBDataTypeColumn : SelmerelDataGridViewSelmerelDataTypeColumnBase
		{
			public override void OnValueOfCellChanged(object sender, DataGridViewCellEventArgs e)
			{
				if (Provider == null || sender == null || e == null)
				{
					return;
				}

				var curRow = (sender as SelmerelDataGridView)?.Rows[e.RowIndex];

				LengthEnableDisable(curRow);
			}
		}
	}
}
