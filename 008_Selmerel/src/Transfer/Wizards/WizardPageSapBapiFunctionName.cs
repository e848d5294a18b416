/*
 * Lets the user pick an SAP BAPI function for a SAP BAPI data source and set how each of its
 * parameters is used. Choosing a name in the function dropdown, by selection, by Enter, or by
 * leaving the box with changed text, uppercases the name, stores it on the source, loads the
 * function and rebuilds the grid with one row per parameter. Grid edits are committed at once and
 * written back, by column position, into the matching entry of SapSource.Properties.Parameters.
 * Picking a parent table in a row refreshes that row's parent field list from the table's metadata
 * and clears the stored parent field. Moving on needs a function name and a load that succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Sap.Ado.Net;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "SAP BAPI Function", Tooltip = "Select SAP BAPI Function.", ImageName = "DatabaseConnectionPage")]
	public class WizardPageSapBapiFunctionName : WizardPageBase
	{
		protected DatabaseInfo _OriginalDbInfo;

		/// <summary>
		/// Column positions in the grid. They must match the order in which CreateDataGridView adds
		/// columns; AddRowToDataGridView also writes cells 0 to 3 by literal index, relying on the
		/// same order.
		/// </summary>
		private const int NameIndex = 0;
		private const int DirectionIndex = 1;
		private const int InputParamRoleIndex = 2;
		private const int OutputParamRoleIndex = 3;
		private const int ParentTableParameterNameIndex = 4;
		private const int ParentFieldNameIndex = 5;
		private const int ChildFieldNameIndex = 6;
		private const int CardinalityIndex = 7;

		private IContainer components;
		private DataGridView gvProperties;
		private Panel panel2;
		private Label lblFunctionName;
		private ComboBox ddlFunctionName;
		private TableLayoutPanel tableLayoutPanel1;
		private Label lblFunctionType;
		private ComboBox ddlFunctionType;

		/// <summary>
		/// Handlers are attached before the function type list is bound, so binding already raises
		/// ddlFunctionType_SelectedIndexChanged, which returns early while no source or function is
		/// set.
		/// </summary>
		public WizardPageSapBapiFunctionName()
		{
			InitializeComponent();

			ddlFunctionName.KeyUp += ddlFunctionName_KeyUp;
			ddlFunctionName.LostFocus += ddlFunctionName_LostFocus;
			ddlFunctionName.SelectedIndexChanged += ddlFunctionName_SelectedIndexChanged;
			gvProperties.CellEnter += gvProperties_CellEnter;
			ddlFunctionType.SelectedIndexChanged += ddlFunctionType_SelectedIndexChanged;

			BindFunctionTypeDropdown();
		}

		/// <summary>
		/// Hard cast of the page's item data; yields null when ItemData is null, which the focus
		/// and type handlers check for.
		/// </summary>
		private DataflowItemDataSourceSapBapi SapSource => (DataflowItemDataSourceSapBapi)ItemData;

		/// <summary>
		/// Each time this is read it may show an error box and it reloads the function, so a
		/// function that was loaded earlier must still load now for the page to advance.
		/// </summary>
		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
				{
					return false;
				}

				if (string.IsNullOrWhiteSpace(SapSource.BapiFunctionName))
				{
					InfoBox.ShowError(Localizable.Messages.BAPIFunctionMustBeSelected.Text);
					return false;
				}

				return LoadFunction();
			}
		}

		/// <summary>
		/// Returns false after showing the error when loading throws a TransferException; any other
		/// exception type is not caught here.
		/// </summary>
		private bool LoadFunction()
		{
			try
			{
				SapSource.LoadFunction(true);
			}
			catch (TransferException taxEx)
			{
				InfoBox.ShowError(taxEx);
				return false;
			}

			return true;

		}
		/// <summary>
		/// The name list is rebuilt each time the page's action changes, which also clears the
		/// current selection. Selecting the stored name then triggers the full load and grid
		/// rebuild.
		/// </summary>
		protected override void OnActionChanged()
		{
			try
			{
				var source = (DataflowItemDataSourceSapBapi)ItemData;

				ddlFunctionName.Items.Clear();

				// load all the existing functions in our source onto the dropdown.
				ddlFunctionName.Items.AddRange(source.GetFunctionNames().Cast<object>().ToArray());

				ReloadFunctionParametersOnActionChanged(source.BapiFunctionName);

				// Runs even when the stored name was not in the list, so the name still shows in
				// the box while the grid stays as it was.
				ddlFunctionName.Text = source.BapiFunctionName;
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		/// <summary>
		/// reloads properties when the action is changed from the buttons.
		/// </summary>
		private void ReloadFunctionParametersOnActionChanged(string functionName)
		{
			// Setting SelectedIndex raises ddlFunctionName_SelectedIndexChanged, which does the
			// actual loading; an empty or unknown name changes nothing.
			if (!string.IsNullOrWhiteSpace(functionName))
			{
				// find the function name from the list - if found, select it.
				int functionNameIndex = ddlFunctionName.FindStringExact(functionName);
				if (functionNameIndex < 0)
				{
					return;
				}
				ddlFunctionName.SelectedIndex = functionNameIndex;
			}
		}

		/// <summary>
		/// Rows are cleared before columns so that no row is left behind when its cells' columns
		/// are removed.
		/// </summary>
		private void ClearDataGridView(DataGridView gv)
		{
			gv.Rows.Clear();
			gv.Columns.Clear();
			gv.Refresh();
		}

		/// <summary>
		/// Add the columns to datagridview.
		/// </summary>
		private void CreateDataGridView(DataGridView gv)
		{
			// Rows come only from the function's parameters, so the blank new-row line is turned
			// off.
			gv.AutoGenerateColumns = false;
			gv.AllowUserToAddRows = false;
			gv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
			gv.CellValueChanged += gv_CellValueChanged;

			gv.Columns.Add(CreateDataGridViewColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_Name_Text, typeof(string)));

			// Enum columns use the enum values as their data source and value type, so cells hold
			// enum values and can be assigned straight from a parameter's properties.
			gv.Columns.Add(CreateEnumComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_Direction_Text, Localizable.Strings.Direction, typeof(SapParamDirection), false));

			gv.Columns.Add(CreateEnumComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_InputRole_Text,
				Localizable.Strings.InputRole, typeof(SapFuncInputParamRole), false));

			gv.Columns.Add(CreateEnumComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_OutputRole_Text,
				Localizable.Strings.OutputRole, typeof(SapFuncOutputParamRole), false));

			gv.Columns.Add(CreateStringComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_ParentTable_Text,
				Localizable.Strings.ParentTable, false));

			gv.Columns.Add(CreateStringComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_ParentTableField_Text,
				Localizable.Strings.ParentTableField, false));

			gv.Columns.Add(CreateStringComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_ChildTableField_Text,
				Localizable.Strings.ChildTableField, false));

			gv.Columns.Add(CreateEnumComboBoxColumn(
				Localizable.Controls.WizardPageSapBapiFunctionName_gvProperties_Cardinality_Text,
				Localizable.Strings.Cardinality, typeof(RelationshipCardinality), false));
		}

		/// <summary>
		/// A change of parent table unlocks the parent field, child field and cardinality cells
		/// that AddRowToDataGridView locked, before the new value is stored.
		/// </summary>
		private void UpdateProperties(int rowIndex, int columnIndex, object value)
		{
			if (columnIndex == ParentTableParameterNameIndex)
			{
				UpdateDataGridViewReadOnlyColumns(rowIndex);
			}

			UpdateWritableColumnValues(rowIndex, columnIndex, value.ToString());
		}

		private void UpdateDataGridViewReadOnlyColumns(int rowIndex, bool readOnly = false)
		{
			gvProperties.Rows[rowIndex].Cells[ParentFieldNameIndex].ReadOnly = readOnly;
			gvProperties.Rows[rowIndex].Cells[ChildFieldNameIndex].ReadOnly = readOnly;
			gvProperties.Rows[rowIndex].Cells[CardinalityIndex].ReadOnly = readOnly;
		}

		/// <summary>
		/// Only these six columns map to parameter fields; edits to the name or direction cells are
		/// not written anywhere. The parameter is found by the name in cell 0, and the change is
		/// dropped if no parameter has that name.
		/// </summary>
		private void UpdateWritableColumnValues(int rowIndex, int columnIndex, string value)
		{
			if (columnIndex == ParentTableParameterNameIndex || columnIndex == ParentFieldNameIndex || columnIndex == ChildFieldNameIndex
				|| columnIndex == CardinalityIndex || columnIndex == InputParamRoleIndex || columnIndex == OutputParamRoleIndex)
			{
				string paramName = gvProperties.Rows[rowIndex].Cells[0].Value.ToString();

				var param = SapSource.Properties.Parameters.FirstOrDefault(x => x.Name == paramName);
				if (param == null)
				{
					return;
				}

				switch (columnIndex)
				{
					case ParentTableParameterNameIndex:
						param.ParentTableParameterName = value;
						break;
					case ParentFieldNameIndex:
						param.ParentFieldName = value;
						break;
					case ChildFieldNameIndex:
						param.ChildFieldName = value;
						break;
					// The value arrives as the enum's name; if TryParse fails, the enum's default
					// value is stored.
					case CardinalityIndex:
						Enum.TryParse(value, out RelationshipCardinality relationshipCardinality);
						param.Cardinality = relationshipCardinality;
						break;
					case InputParamRoleIndex:
						Enum.TryParse(value, out SapFuncInputParamRole role);
						param.InputParamRole = role;
						break;
					case OutputParamRoleIndex:
						Enum.TryParse(value, out SapFuncOutputParamRole paramRole);
						param.OutputParamRole = paramRole;
						break;
				}
			}
		}

		private void SetupDataGridView()
		{
			CreateDataGridView(gvProperties);
		}

		/// <summary>
		/// Each row starts with parent field, child field and cardinality locked. Only table or
		/// structure parameters get a parent table list, made of the other table or structure
		/// parameters, and a child field list made of their own table columns. A row whose
		/// parameter has a parent table set unlocks again when the parent table cell is filled,
		/// because that raises the grid's value-changed handling.
		/// </summary>
		private void AddRowToDataGridView(SapFuncParamProperties param)
		{
			int index = gvProperties.Rows.Add();

			gvProperties.Rows[index].Cells[0].Value = param.Name;
			gvProperties.Rows[index].Cells[1].Value = param.Direction;

			gvProperties.Rows[index].Cells[2].Value = param.InputParamRole;
			gvProperties.Rows[index].Cells[3].Value = param.OutputParamRole;

			var tableNameCell = (DataGridViewComboBoxCell)gvProperties.Rows[index].Cells[ParentTableParameterNameIndex];
			var parentFieldNameCell = (DataGridViewComboBoxCell)gvProperties.Rows[index].Cells[ParentFieldNameIndex];

			tableNameCell.Items.Remove(param.Name);
			UpdateDataGridViewReadOnlyColumns(index, true);

			var childFieldNameCell = (DataGridViewComboBoxCell)gvProperties.Rows[index].Cells[ChildFieldNameIndex];
			var cardinalityCell = (DataGridViewComboBoxCell)gvProperties.Rows[index].Cells[CardinalityIndex];

			if (param.DataFormat == SapDataFormat.Table || param.DataFormat == SapDataFormat.Structure)
			{
				// retrieve the list of strings.
				var tableParameterNameStrings = GetParentTableParameterNameList(param);

				tableNameCell.DataSource = tableParameterNameStrings.ToList();

				// retrieve the list of child fields.
				var childTableFieldStrings = GetTableFieldNameList(param.Name);

				childFieldNameCell.DataSource = childTableFieldStrings;

				// With no other table or structure parameter to pick as a parent, the parent table
				// cell is locked.
				if (tableParameterNameStrings.Length == 0)
				{
					tableNameCell.ReadOnly = true;
				}
				else
				{
					tableNameCell.ReadOnly = false;

					// Read first: setting the table cell clears the parent field cell and, through
					// gv_CellValueChanged, param.ParentFieldName.
					var parentFieldName = param.ParentFieldName;
					tableNameCell.Value = param.ParentTableParameterName;
					parentFieldNameCell.Value = parentFieldName;
					childFieldNameCell.Value = param.ChildFieldName;

					// Cardinality is shown only when a parent table has been chosen.
					if (param.ParentTableParameterName != null)
					{
						cardinalityCell.Value = param.Cardinality;
					}
				}
			}
			else
			{
				tableNameCell.ReadOnly = true;
			}
		}

		/// <summary>
		/// Example: with table parameters A and B and an import field C, the list for A is just B.
		/// </summary>
		private string[] GetParentTableParameterNameList(SapFuncParamProperties param)
		{
			return SapSource.Properties.Parameters
				.Where(x => x.Name != param.Name && (x.DataFormat == SapDataFormat.Table || x.DataFormat == SapDataFormat.Structure))
				.Select(y => y.Name)
				.ToArray();
		}

		/// <summary>
		/// Create a datagridviewcolumn.
		/// </summary>
		/// <param name="header">Header string.</param>
		/// <param name="type">Data type</param>
		/// <param name="readOnly">Indicates whether the column is readonly or not</param>
		private DataGridViewTextBoxColumn CreateDataGridViewColumn(string header, Type type, bool readOnly = true)
		{
			var column = new DataGridViewTextBoxColumn
			{
				HeaderText = header,
				ReadOnly = readOnly,
				ValueType = type
			};

			return column;
		}

		private DataGridViewComboBoxColumn CreateEnumComboBoxColumn(string header, string name, Type type, bool readOnly = true)
		{
			var column = new DataGridViewComboBoxColumn
			{
				HeaderText = header,
				Name = name,
				DataSource = Enum.GetValues(type),
				ValueType = type,
				ReadOnly = readOnly,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
			};

			return column;
		}

		private DataGridViewComboBoxColumn CreateStringComboBoxColumn(string header, string name, bool readOnly = true)
		{
			var column = new DataGridViewComboBoxColumn
			{
				HeaderText = header,
				Name = name,
				ReadOnly = readOnly,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
			};

			return column;
		}

		private void BindFunctionTypeDropdown()
		{
			ddlFunctionType.DataSource = Enum.GetValues(typeof(SapFuncType));
		}

		/// <summary>
		/// Looks the parameter up in the loaded function's metadata rather than in the saved
		/// properties, and returns null when no parameter has that name, such as a null or empty
		/// parent table choice.
		/// </summary>
		private string[] GetTableFieldNameList(object value)
		{
			var param = SapSource.BapiFunction.Parameters.FirstOrDefault(x => x.Name == value.ToString());
			if (param == null)
			{
				return null;
			}

			return param.TableMetadata.Columns.Select(column => column.Name).ToArray();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			lblFunctionName.Text = Localizable.Controls.WizardPageSapBapiFunctionName_lblFunctionName_Text;
			lblFunctionType.Text = Localizable.Controls.WizardPageSapBapiFunctionName_lblFunctionType_Text;
		}

		/// <summary>
		/// Reloads only when the uppercased text differs from the stored name, so tabbing away
		/// without a change keeps the current grid and edits.
		/// </summary>
		private void ddlFunctionName_LostFocus(object sender, EventArgs e)
		{
			if (SapSource == null)
			{
				return;
			}

			if (SapSource.BapiFunctionName == ddlFunctionName.Text.ToUpper())
			{
				return;
			}

			ddlFunctionName_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Entering a combo box cell starts editing and drops the list open at once, so one click
		/// shows the choices.
		/// </summary>
		private void gvProperties_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			var isEnteredCellValid = e.RowIndex != -1 && !(e.ColumnIndex == -1);
			var gv = (DataGridView)sender;

			if (gv.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn && isEnteredCellValid)
			{
				gv.BeginEdit(true);
				var combobox = (ComboBox)gv.EditingControl;
				if (combobox != null)
				{
					combobox.DroppedDown = true;
				}
			}
		}

		/// <summary>
		/// Only Enter reloads, and only when the uppercased text differs from the stored name.
		/// </summary>
		private void ddlFunctionName_KeyUp(object sender, KeyEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			if (SapSource.BapiFunctionName == ddlFunctionName.Text.ToUpper())
			{
				return;
			}

			if (e.KeyCode == Keys.Return)
			{
				ddlFunctionName_SelectedIndexChanged(sender, e);
			}
		}

		private void ddlFunctionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SapSource == null || SapSource.BapiFunction == null)
			{
				return;
			}

			// The combo holds enum values, so their names parse back to the same value; setting
			// SelectedItem in ddlFunctionName_SelectedIndexChanged writes the function's own type
			// back unchanged.
			Enum.TryParse(ddlFunctionType.SelectedItem.ToString(), out SapFuncType apiType);
			SapSource.BapiFunction.FunctionType = apiType;
		}

		/// <summary>
		/// Order matters here: the grid is cleared before the name changes so that no old rows are
		/// shown for the new function, and the load must succeed before rows are built. Existing
		/// Properties are reused so their saved settings are shown; a new set is built from the
		/// loaded function only when none exists.
		/// </summary>
		private void ddlFunctionName_SelectedIndexChanged(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;

			ClearDataGridView(gvProperties);
			// The name is stored in upper case, for example "bapi_x" becomes "BAPI_X", which the
			// focus and key handlers compare against.
			SapSource.BapiFunctionName = ddlFunctionName.Text.ToUpper();

			try
			{
				SapSource.LoadFunction(true);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
				return;
			}

			if (SapSource.BapiFunction == null)
			{
				return;
			}

			var props = SapSource.Properties;
			if (props == null)
			{
				// no properties, create a new one and store the function.
				props = SapSource.Properties = new SapFuncProperties(SapSource.BapiFunction);
			}

			ddlFunctionType.SelectedItem = SapSource.BapiFunction.FunctionType;

			SetupDataGridView(); // initialize the datagridview.

			foreach (SapFuncParamProperties param in props.Parameters)
			{
				AddRowToDataGridView(param);
			}

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Added by CreateDataGridView and runs after gvProperties_CellValueChanged, which was
		/// attached first. A null value is stored only for the parent field, which is how clearing
		/// that cell after a parent table change also clears the parameter's ParentFieldName.
		/// </summary>
		private void gv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			var value = gvProperties.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

			if (value == null)
			{
				if (e.ColumnIndex == ParentFieldNameIndex)
				{
					UpdateWritableColumnValues(e.RowIndex, e.ColumnIndex, null);
				}
				return;
			}

			UpdateProperties(e.RowIndex, e.ColumnIndex, value);
		}

		/// <summary>
		/// When the parent table changes, the parent field cell is emptied first, which raises this
		/// event again for that column, and then gets the new table's field names. If the table is
		/// not found in the function's metadata the cell is locked.
		/// </summary>
		private void gvProperties_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == ParentTableParameterNameIndex && e.RowIndex >= 0)
			{
				var value = gvProperties.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

				var parentFieldNameCell = (DataGridViewComboBoxCell)gvProperties.Rows[e.RowIndex].Cells[ParentFieldNameIndex];

				// reset
				parentFieldNameCell.Value = null;

				var tableFieldNameList = GetTableFieldNameList(value);

				parentFieldNameCell.DataSource = tableFieldNameList;
				if (tableFieldNameList == null)
				{
					parentFieldNameCell.ReadOnly = true;
				}
			}
		}

		/// <summary>
		/// Combo box edits are committed as soon as the cell is dirty, so CellValueChanged fires on
		/// each pick instead of only when the cell is left.
		/// </summary>
		private void gvProperties_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (gvProperties.IsCurrentCellDirty)
			{
				gvProperties.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Puts the 100-pixel header panel with both dropdowns in row 0 above the grid in row 1,
		/// and attaches the two grid events that the parent table refresh and immediate commit rely
		/// on.
		/// </summary>
		private void InitializeComponent()
		{
			this.gvProperties = new System.Windows.Forms.DataGridView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lblFunctionType = new System.Windows.Forms.Label();
			this.ddlFunctionType = new System.Windows.Forms.ComboBox();
			this.lblFunctionName = new System.Windows.Forms.Label();
			this.ddlFunctionName = new System.Windows.Forms.ComboBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.gvProperties)).BeginInit();
			this.panel2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gvProperties
			// 
			this.gvProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gvProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gvProperties.Location = new System.Drawing.Point(3, 103);
			this.gvProperties.Name = "gvProperties";
			this.gvProperties.RowTemplate.Height = 24;
			this.gvProperties.Size = new System.Drawing.Size(762, 409);
			this.gvProperties.TabIndex = 3;
			this.gvProperties.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvProperties_CellValueChanged);
			this.gvProperties.CurrentCellDirtyStateChanged += new System.EventHandler(this.gvProperties_CurrentCellDirtyStateChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.lblFunctionType);
			this.panel2.Controls.Add(this.ddlFunctionType);
			this.panel2.Controls.Add(this.lblFunctionName);
			this.panel2.Controls.Add(this.ddlFunctionName);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(3, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(762, 94);
			this.panel2.TabIndex = 4;
			// 
			// lblFunctionType
			// 
			this.lblFunctionType.AutoEllipsis = true;
			this.lblFunctionType.Location = new System.Drawing.Point(32, 49);
			this.lblFunctionType.Name = "lblFunctionType";
			this.lblFunctionType.Size = new System.Drawing.Size(144, 17);
			this.lblFunctionType.TabIndex = 5;
			this.lblFunctionType.Text = "Function Type:";
			// 
			// ddlFunctionType
			// 
			this.ddlFunctionType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.ddlFunctionType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.ddlFunctionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ddlFunctionType.FormattingEnabled = true;
			this.ddlFunctionType.Location = new System.Drawing.Point(182, 46);
			this.ddlFunctionType.Name = "ddlFunctionType";
			this.ddlFunctionType.Size = new System.Drawing.Size(327, 24);
			this.ddlFunctionType.TabIndex = 4;
			// 
			// lblFunctionName
			// 
			this.lblFunctionName.AutoEllipsis = true;
			this.lblFunctionName.Location = new System.Drawing.Point(32, 19);
			this.lblFunctionName.Name = "lblFunctionName";
			this.lblFunctionName.Size = new System.Drawing.Size(144, 17);
			this.lblFunctionName.TabIndex = 3;
			this.lblFunctionName.Text = "Function:";
			// 
			// ddlFunctionName
			// 
			this.ddlFunctionName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.ddlFunctionName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.ddlFunctionName.FormattingEnabled = true;
			this.ddlFunctionName.Location = new System.Drawing.Point(182, 16);
			this.ddlFunctionName.Name = "ddlFunctionName";
			this.ddlFunctionName.Size = new System.Drawing.Size(327, 24);
			this.ddlFunctionName.TabIndex = 2;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.gvProperties, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(768, 471);
			this.tableLayoutPanel1.TabIndex = 5;
			// 
			// WizardPageSapBapiFunctionName
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "WizardPageSapBapiFunctionName";
			this.Size = new System.Drawing.Size(768, 471);
			((System.ComponentModel.ISupportInitialize)(this.gvProperties)).EndInit();
			this.panel2.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
