/*
 * A Windows Forms control that sets which table a connection's DatabaseInfo points at: the user
 * either picks an existing table or types or picks a table to create or replace. The choice is
 * written into the shared DbInfo as TableInfo plus the CreateNewTable flag. Setting DbInfo fills
 * both combos and syncs the radio buttons through RefreshView, which runs EnableComboboxes and
 * then SetComboValues. The _ChangeByProgram flag makes the event handlers ignore changes the
 * control makes itself. Two split buttons open data, schema or browser views of the current table,
 * and only the one next to the active option is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class BothOptionsWithDefaultOptions : BaseUserControl, ITableInfoControl, IConnectionControl
	{
		/// <summary>
		/// While true, the radio, combo and table-type handlers return at once, so programmatic
		/// updates do not write back into DbInfo or re-enter EnableComboboxes.
		/// </summary>
		private bool _ChangeByProgram;

		private static readonly string VIEWTABLE = Localizable.Strings.ViewData;

		private static readonly string VIEWSCHEMA = Localizable.Strings.ViewSchema;

		private static readonly string VIEWINBROWSER = Localizable.Strings.ViewInDatabaseBrowser;

		private Selmerel.Core.DatabaseInfo _DbInfo;

		private bool _PickExistingAsTheDefaultItem;

		private Selmerel.Core.TableObjectTypes _TableObjectTypes;

		private IContainer components;

		private GroupBox groupBoxContainer;

		private RadioButton radioButtonUseExisting;

		private RadioButton radioButtonCreateOrReplace;

		private TableComboControl comboBoxCreateOrReplace;

		private TableComboControl comboBoxUseExisting;

		private SplitButton splitButtonCreate;

		private SplitButton splitButton;

		private TableComboControl tableTypeComboControl;

		private Label tableType;

		public Selmerel.Core.TableInfo TableInfo
		{
			get
			{
				return _DbInfo.TableInfo;
			}
			set
			{
				_DbInfo.TableInfo = value;
			}
		}

		public string PickTableText
		{
			get
			{
				return radioButtonUseExisting.Text;
			}
			set
			{
				radioButtonUseExisting.Text = value;
			}
		}

		public string CreateReplaceTableText
		{
			get
			{
				return radioButtonCreateOrReplace.Text;
			}
			set
			{
				radioButtonCreateOrReplace.Text = value;
			}
		}

		public event EventHandler<EventArgs> TableInfoChanged;

        public BothOptionsWithDefaultOptions()
		{
			InitializeComponent();
			AddDelegates();
			ConfigureDropdown();
		}

		/// <summary>
		/// Runs the same setup as the default constructor, then applies the chosen default option.
		/// </summary>
		public BothOptionsWithDefaultOptions(bool pickExistingAsTheDefaultItem)
		{
			InitializeComponent();
			AddDelegates();
			ConfigureDropdown();
			// Setting the radio buttons fires CheckedChanged, and without the flag
			// EnableComboboxes would run while _DbInfo is still null.
			_ChangeByProgram = true;
			PickExistingAsTheDefaultItem = pickExistingAsTheDefaultItem;
			_ChangeByProgram = false;
		}

		/// <summary>
		/// Runs the same parsing as focus loss, so a typed name reaches TableInfo even if the combo
		/// never loses focus.
		/// </summary>
		public void FinalizeTableName()
		{
			comboBoxCreateOrReplace_TextChanged(this, null);
		}

		/// <summary>
		/// Both split buttons share the same three items and handlers, and a plain click on either
		/// shows table data.
		/// </summary>
		private void ConfigureDropdown()
		{
			splitButton.TextItems = new List<string>
			{
				VIEWTABLE, VIEWSCHEMA, VIEWINBROWSER
			};
			splitButton.SplitButtonItemClick += splitButton_SplitButtonItemClick;
			splitButton.ButtonClick += splitButton_ButtonClick;
			splitButton.Image = WinFormsIconManager.GetImage(Localizable.Images.PreviewDataField16);
			splitButtonCreate.TextItems = new List<string>
			{
				VIEWTABLE, VIEWSCHEMA, VIEWINBROWSER
			};
			splitButtonCreate.SplitButtonItemClick += splitButton_SplitButtonItemClick;
			splitButtonCreate.ButtonClick += splitButton_ButtonClick;
			splitButtonCreate.Image = WinFormsIconManager.GetImage(Localizable.Images.PreviewDataField16);
		}

		private void splitButton_ButtonClick(object sender, EventArgs e)
		{
			JaldaLinContext.DataViewer.ShowTableData(DbInfo, TableInfo);
		}

		/// <summary>
		/// Matches the clicked item by comparing it with the localized strings placed in TextItems.
		/// </summary>
		private void splitButton_SplitButtonItemClick(object sender, string itemselected)
		{
			if (itemselected == VIEWTABLE)
			{
				JaldaLinContext.DataViewer.ShowTableData(DbInfo, TableInfo);
			}
			else if (itemselected == VIEWSCHEMA)
			{
				JaldaLinContext.DataViewer.ShowTableSchema(DbInfo, TableInfo);
			}
			else if (itemselected == VIEWINBROWSER)
			{
				JaldaLinContext.DataViewer.ShowTableInDbBrowser(DbInfo, TableInfo);
			}
		}

		private void RefreshView()
		{
			// Until a DbInfo is assigned there is nothing to show, so the widgets keep their
			// designer state.
			if (_DbInfo == null)
			{
				return;
			}
			_ChangeByProgram = true;
			radioButtonCreateOrReplace.Checked = _DbInfo.CreateNewTable;
			radioButtonUseExisting.Checked = !_DbInfo.CreateNewTable;
			// The create combo loads the table list for TableObjectTypes, and if a list comes back
			// it is reused for the existing-table combo, so both show the same tables.
			TableInfoList tableInfoList2 = comboBoxCreateOrReplace.FillTableNames(TableObjectTypes, Selmerel.Core.DataModelEntityType.All);
			if (tableInfoList2 != null)
			{
				comboBoxUseExisting.FillTableNames(tableInfoList2);
			}
			EnableComboboxes();
			_ChangeByProgram = false;
		}

		/// <summary>
		/// Hides both split buttons, then shows the one for the current mode and restores the
		/// selection or typed name; reads TableInfo.SchemaTableName, so TableInfo must be set.
		/// </summary>
		private void SetComboValues()
		{
			splitButton.Visible = (splitButtonCreate.Visible = false);
			if (_DbInfo.CreateNewTable)
			{
				// A table found in the list is selected; otherwise its name is put in as typed
				// text for a new table.
				if (comboBoxCreateOrReplace.Items.Contains(_DbInfo.TableInfo))
				{
					comboBoxCreateOrReplace.SelectTable(_DbInfo.TableInfo.SchemaTableName);
				}
				else
				{
					comboBoxCreateOrReplace.Text = _DbInfo.TableInfo.SchemaTableName;
				}
				splitButtonCreate.Visible = true;
			}
			else
			{
				if (_DbInfo.TableInfo.SchemaTableName != null)
				{
					comboBoxUseExisting.SelectTable(_DbInfo.TableInfo.SchemaTableName);
				}
				splitButton.Visible = true;
			}
		}

		private void RaiseTableInfoChangedEvent()
		{
			if (TableInfoChanged != null)
			{
				TableInfoChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Changing Checked here fires the CheckedChanged handlers unless _ChangeByProgram is set.
		/// </summary>
		public bool PickExistingAsTheDefaultItem
		{
			get
			{
				return _PickExistingAsTheDefaultItem;
			}
			set
			{
				_PickExistingAsTheDefaultItem = value;
				radioButtonUseExisting.Checked = value;
				radioButtonCreateOrReplace.Checked = !value;
			}
		}

		[Browsable(false)]
		public Selmerel.Core.DatabaseInfo DbInfo
		{
			get
			{
				return _DbInfo;
			}
			set
			{
				// Only a different reference triggers work; the combos get the new DbInfo before
				// RefreshView fills them.
				if (_DbInfo != value)
				{
					_DbInfo = value;
					comboBoxUseExisting.DbInfo = value;
					comboBoxCreateOrReplace.DbInfo = value;
					RefreshView();
				}
			}
		}

		public Selmerel.Core.TableObjectTypes TableObjectTypes
		{
			get
			{
				return _TableObjectTypes;
			}
			set
			{
				_TableObjectTypes = value;
			}
		}

		private void AddDelegates()
		{
			// The create combo's name handler is bound to LostFocus, so typed text is parsed when
			// the user leaves the box, not on each keystroke.
			comboBoxUseExisting.SelectedIndexChanged += comboBoxUseExisting_SelectedIndexChanged;
			comboBoxCreateOrReplace.SelectedIndexChanged += comboBoxCreateOrReplace_SelectedIndexChanged;
			comboBoxCreateOrReplace.LostFocus += comboBoxCreateOrReplace_TextChanged;
			radioButtonCreateOrReplace.CheckedChanged += radioButtonCreateOrReplace_CheckedChanged;
			radioButtonUseExisting.CheckedChanged += RadioButtonUseExisting_CheckedChanged;
			tableTypeComboControl.SelectedIndexChanged += TableTypeComboControl_SelectedIndexChanged;
		}

        private void TableTypeComboControl_SelectedIndexChanged(object sender, EventArgs e)
        {
			if (_ChangeByProgram)
			{
				return;
			}
			if(TableInfo != null)
            {
				// Turns the shown description back into its ColumnarTableTypes value through
				// EnumProcessor.
				_DbInfo.TableInfo.ColumnarTableType = (ColumnarTableTypes)EnumProcessor.GetValueForDescription(typeof(ColumnarTableTypes), tableTypeComboControl.SelectedItem.ToString());
			}
			
		}

        private void RadioButtonUseExisting_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ChangeByProgram)
			{
				EnableComboboxes();
			}
		}

		private void radioButtonCreateOrReplace_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ChangeByProgram)
			{
				EnableComboboxes();
			}
		}

		/// <summary>
		/// Writes the radio state into DbInfo.CreateNewTable first, then enables the active combo
		/// and clears the other one's selection.
		/// </summary>
		private void EnableComboboxes()
		{
			_DbInfo.CreateNewTable = radioButtonCreateOrReplace.Checked;
			if (radioButtonCreateOrReplace.Checked)
			{
				comboBoxCreateOrReplace.Enabled = true;
				comboBoxUseExisting.SelectedIndex = -1;
				comboBoxUseExisting.Enabled = false;
				tableTypeComboControl.Enabled = true;
				if (_DbInfo != null && !_DbInfo.CreateNewTable && !comboBoxUseExisting.Items.Contains(_DbInfo.TableInfo))
				{
					_DbInfo.TableInfo = new Selmerel.Core.TableInfo();
				}
			}
			else
			{
				comboBoxUseExisting.Enabled = true;
				comboBoxCreateOrReplace.SelectedIndex = -1;
				// Clearing the text as well as the index removes a typed name that matches no list
				// item.
				comboBoxCreateOrReplace.Text = string.Empty;
				comboBoxCreateOrReplace.Enabled = false;
				tableTypeComboControl.Enabled = false;
			}
			// The table-type row appears only for providers that report SupportsTableTypes, and it
			// is filled from the current TableInfo.
			if (_DbInfo.GetProvider().SupportsTableTypes)
			{
				tableType.Visible = true;
				tableTypeComboControl.Visible = true;
				tableTypeComboControl.FillTableTypes(_DbInfo.TableInfo);
			}
			SetComboValues();
		}

		private void comboBoxCreateOrReplace_TextChanged(object sender, EventArgs e)
		{
			// Skips programmatic changes, a missing DbInfo, and text that already equals the
			// current full table name.
			if (_ChangeByProgram || _DbInfo == null || _DbInfo.FullTableName == comboBoxCreateOrReplace.Text)
			{
				return;
			}
			if (comboBoxCreateOrReplace.SelectedIndex <= 0)
			{
				// A fresh TableInfo is made when the current one is null or is an object from
				// either list, so typing a name does not rename a listed table.
				if (_DbInfo.TableInfo == null || comboBoxCreateOrReplace.Items.Contains(_DbInfo.TableInfo) || comboBoxUseExisting.Items.Contains(_DbInfo.TableInfo))
				{
					_DbInfo.TableInfo = new Selmerel.Core.TableInfo();
				}
				PopulateTableInfoWithFullTableName(comboBoxCreateOrReplace.Text);
				_DbInfo.CreateNewTable = true;
				splitButtonCreate.Visible = true;
				splitButton.Visible = false;
				if (_DbInfo.GetProvider().SupportsTableTypes)
				{
					// A newly typed table takes the type currently shown in the table-type combo.
					_DbInfo.TableInfo.ColumnarTableType = (ColumnarTableTypes)EnumProcessor.GetValueForDescription(typeof(ColumnarTableTypes), tableTypeComboControl.SelectedItem.ToString());
				}
			}
		}

		private void comboBoxCreateOrReplace_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ChangeByProgram)
			{
				return;
			}
			// A negative SelectedIndex means nothing is chosen, which happens after
			// EnableComboboxes clears the list.
			if (comboBoxCreateOrReplace.SelectedIndex >= 0 && _DbInfo != null)
			{
				var tableInfo = comboBoxCreateOrReplace.SelectedItem as Selmerel.Core.TableInfo;
				_DbInfo.TableInfo = tableInfo;
				_DbInfo.CreateNewTable = true;
				RaiseTableInfoChangedEvent();
				splitButtonCreate.Visible = true;
				splitButton.Visible = false;
				if (_DbInfo.GetProvider().SupportsTableTypes)
				{
					// Shows the picked table's type in the table-type combo by turning the enum
					// into its description.
					tableTypeComboControl.SelectedItem = EnumProcessor.GetDescription(typeof(ColumnarTableTypes), _DbInfo.TableInfo.ColumnarTableType);
				}
			}
		}

		private void comboBoxUseExisting_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ChangeByProgram)
			{
				return;
			}
			if (comboBoxUseExisting.SelectedIndex >= 0 && _DbInfo != null)
			{
				var tableInfo = comboBoxUseExisting.SelectedItem as Selmerel.Core.TableInfo;
				_DbInfo.TableInfo = tableInfo;
				_DbInfo.CreateNewTable = false;
				RaiseTableInfoChangedEvent();
				splitButton.Visible = true;
				splitButtonCreate.Visible = false;
			}
		}

		/// <summary>
		/// Splits at the first dot: "sales.orders" gives Schema "sales" and Name "orders", and
		/// "dbo.my.table" gives Schema "dbo" and Name "my.table".
		/// </summary>
		private void PopulateTableInfoWithFullTableName(string fullTableName)
		{
			if (fullTableName.Contains("."))
			{
				_DbInfo.TableInfo.Name = fullTableName.Substring(fullTableName.IndexOf(".", JaldaLinContext.CaseSensitiveStringComparison) + 1);
				_DbInfo.TableInfo.Schema = fullTableName.Substring(0, fullTableName.IndexOf(".", JaldaLinContext.CaseSensitiveStringComparison));
				return;
			}
			// Without a dot the whole text is the name, and the schema comes from DbInfo.Schema,
			// or is empty if that is blank.
			_DbInfo.TableInfo.Name = fullTableName;
			if (!string.IsNullOrEmpty(DbInfo.Schema))
			{
				_DbInfo.TableInfo.Schema = DbInfo.Schema;
			}
			else
			{
				_DbInfo.TableInfo.Schema = string.Empty;
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			radioButtonUseExisting.Text = Localizable.Controls.BothOptionsWithDefaultOptions_radioButtonUseExisting_Text;
			radioButtonCreateOrReplace.Text = Localizable.Controls.BothOptionsWithDefaultOptions_radioButtonCreateOrReplace_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxContainer = new System.Windows.Forms.GroupBox();
			this.tableType = new System.Windows.Forms.Label();
			this.tableTypeComboControl = new Selmerel.WindowsControls.TableComboControl();
			this.splitButtonCreate = new Selmerel.WindowsControls.SplitButton(this.components);
			this.splitButton = new Selmerel.WindowsControls.SplitButton(this.components);
			this.radioButtonUseExisting = new System.Windows.Forms.RadioButton();
			this.radioButtonCreateOrReplace = new System.Windows.Forms.RadioButton();
			this.comboBoxCreateOrReplace = new Selmerel.WindowsControls.TableComboControl();
			this.comboBoxUseExisting = new Selmerel.WindowsControls.TableComboControl();
			this.groupBoxContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxContainer
			// 
			this.groupBoxContainer.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxContainer.Controls.Add(this.tableType);
			this.groupBoxContainer.Controls.Add(this.tableTypeComboControl);
			this.groupBoxContainer.Controls.Add(this.splitButtonCreate);
			this.groupBoxContainer.Controls.Add(this.splitButton);
			this.groupBoxContainer.Controls.Add(this.radioButtonUseExisting);
			this.groupBoxContainer.Controls.Add(this.radioButtonCreateOrReplace);
			this.groupBoxContainer.Controls.Add(this.comboBoxCreateOrReplace);
			this.groupBoxContainer.Controls.Add(this.comboBoxUseExisting);
			this.groupBoxContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxContainer.Location = new System.Drawing.Point(0, 0);
			this.groupBoxContainer.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxContainer.Name = "groupBoxContainer";
			this.groupBoxContainer.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxContainer.Size = new System.Drawing.Size(648, 127);
			this.groupBoxContainer.TabIndex = 0;
			this.groupBoxContainer.TabStop = false;
			// 
			// tableType
			// 
			this.tableType.AutoSize = true;
			this.tableType.Location = new System.Drawing.Point(7, 79);
			this.tableType.Name = "tableType";
			this.tableType.Size = new System.Drawing.Size(88, 17);
			this.tableType.TabIndex = 7;
			this.tableType.Text = "Table Type :";
			this.tableType.Visible = false;
			// 
			// tableTypeComboControl
			// 
			this.tableTypeComboControl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.tableTypeComboControl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.tableTypeComboControl.BackColor = System.Drawing.SystemColors.Window;
			this.tableTypeComboControl.DbInfo = null;
			this.tableTypeComboControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tableTypeComboControl.DropDownStyleOption = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tableTypeComboControl.FormattingEnabled = true;
			this.tableTypeComboControl.Location = new System.Drawing.Point(147, 77);
			this.tableTypeComboControl.Margin = new System.Windows.Forms.Padding(4);
			this.tableTypeComboControl.Name = "tableTypeComboControl";
			this.tableTypeComboControl.Size = new System.Drawing.Size(403, 24);
			this.tableTypeComboControl.Sorted = true;
			this.tableTypeComboControl.TabIndex = 6;
			this.tableTypeComboControl.Visible = false;
			// 
			// splitButtonCreate
			// 
			this.splitButtonCreate.AllowSkinning = true;
			this.splitButtonCreate.ApplyControlFormatting = false;
			this.splitButtonCreate.AutoScroll = true;
			this.splitButtonCreate.BackColor = System.Drawing.SystemColors.Window;
			this.splitButtonCreate.Location = new System.Drawing.Point(559, 46);
			this.splitButtonCreate.Margin = new System.Windows.Forms.Padding(5);
			this.splitButtonCreate.Name = "splitButtonCreate";
			this.splitButtonCreate.Size = new System.Drawing.Size(48, 26);
			this.splitButtonCreate.TabIndex = 5;
			// 
			// splitButton
			// 
			this.splitButton.AllowSkinning = true;
			this.splitButton.ApplyControlFormatting = false;
			this.splitButton.AutoScroll = true;
			this.splitButton.BackColor = System.Drawing.SystemColors.Window;
			this.splitButton.Location = new System.Drawing.Point(559, 14);
			this.splitButton.Margin = new System.Windows.Forms.Padding(5);
			this.splitButton.Name = "splitButton";
			this.splitButton.Size = new System.Drawing.Size(48, 26);
			this.splitButton.TabIndex = 2;
			// 
			// radioButtonUseExisting
			// 
			this.radioButtonUseExisting.AutoSize = true;
			this.radioButtonUseExisting.BackColor = System.Drawing.SystemColors.Window;
			this.radioButtonUseExisting.Location = new System.Drawing.Point(8, 16);
			this.radioButtonUseExisting.Margin = new System.Windows.Forms.Padding(4);
			this.radioButtonUseExisting.Name = "radioButtonUseExisting";
			this.radioButtonUseExisting.Size = new System.Drawing.Size(103, 21);
			this.radioButtonUseExisting.TabIndex = 0;
			this.radioButtonUseExisting.TabStop = true;
			this.radioButtonUseExisting.Text = "Pick Table :";
			this.radioButtonUseExisting.UseVisualStyleBackColor = false;
			// 
			// radioButtonCreateOrReplace
			// 
			this.radioButtonCreateOrReplace.AutoSize = true;
			this.radioButtonCreateOrReplace.BackColor = System.Drawing.SystemColors.Window;
			this.radioButtonCreateOrReplace.Location = new System.Drawing.Point(8, 48);
			this.radioButtonCreateOrReplace.Margin = new System.Windows.Forms.Padding(4);
			this.radioButtonCreateOrReplace.Name = "radioButtonCreateOrReplace";
			this.radioButtonCreateOrReplace.Size = new System.Drawing.Size(131, 21);
			this.radioButtonCreateOrReplace.TabIndex = 3;
			this.radioButtonCreateOrReplace.TabStop = true;
			this.radioButtonCreateOrReplace.Text = "Create/Replace:";
			this.radioButtonCreateOrReplace.UseVisualStyleBackColor = false;
			// 
			// comboBoxCreateOrReplace
			// 
			this.comboBoxCreateOrReplace.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboBoxCreateOrReplace.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBoxCreateOrReplace.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxCreateOrReplace.DbInfo = null;
			this.comboBoxCreateOrReplace.DropDownStyleOption = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.comboBoxCreateOrReplace.FormattingEnabled = true;
			this.comboBoxCreateOrReplace.Location = new System.Drawing.Point(147, 46);
			this.comboBoxCreateOrReplace.Margin = new System.Windows.Forms.Padding(4);
			this.comboBoxCreateOrReplace.Name = "comboBoxCreateOrReplace";
			this.comboBoxCreateOrReplace.Size = new System.Drawing.Size(403, 24);
			this.comboBoxCreateOrReplace.Sorted = true;
			this.comboBoxCreateOrReplace.TabIndex = 4;
			// 
			// comboBoxUseExisting
			// 
			this.comboBoxUseExisting.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.comboBoxUseExisting.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBoxUseExisting.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxUseExisting.DbInfo = null;
			this.comboBoxUseExisting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUseExisting.DropDownStyleOption = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxUseExisting.FormattingEnabled = true;
			this.comboBoxUseExisting.Location = new System.Drawing.Point(147, 14);
			this.comboBoxUseExisting.Margin = new System.Windows.Forms.Padding(4);
			this.comboBoxUseExisting.Name = "comboBoxUseExisting";
			this.comboBoxUseExisting.Size = new System.Drawing.Size(403, 24);
			this.comboBoxUseExisting.Sorted = true;
			this.comboBoxUseExisting.TabIndex = 1;
			// 
			// BothOptionsWithDefaultOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxContainer);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "BothOptionsWithDefaultOptions";
			this.Size = new System.Drawing.Size(648, 127);
			this.groupBoxContainer.ResumeLayout(false);
			this.groupBoxContainer.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
