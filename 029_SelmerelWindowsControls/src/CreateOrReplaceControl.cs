/*
 * A single-option control that only creates or replaces a table: a combo takes a typed or picked
 * name and writes it into the shared DbInfo.TableInfo. Every edit or selection raises
 * TableInfoChanged at once. Setting DbInfo refills the list and calls RefreshView, which pushes
 * TableInfo back into the combo while _ChangeByProgram holds the handlers off. The view button
 * shows the current table's data.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class CreateOrReplaceControl : BaseUserControl, ITableInfoControl, IConnectionControl
	{
		private bool _ChangeByProgram;

		private Selmerel.Core.DatabaseInfo _DbInfo;

		private Selmerel.Core.TableObjectTypes _TableObjectTypes;

		private System.ComponentModel.IContainer components;

		private Label labelCreateOrReplace;

		private TableComboControl comboBoxCreateOrReplace;

		private BitmapButton bitmapButtonView;

        private Panel panel1;

		[System.ComponentModel.Browsable(false)]
		public Selmerel.Core.DatabaseInfo DbInfo
		{
			get
			{
				return _DbInfo;
			}
			// There is no equality check here, so every assignment reloads the table list and
			// refreshes the combo.
			set
			{
				_DbInfo = value;
				comboBoxCreateOrReplace.DbInfo = value;
				comboBoxCreateOrReplace.FillTableNames(TableObjectTypes, Selmerel.Core.DataModelEntityType.All);
				RefreshView();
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

		/// <summary>
		/// This control has no pick-existing option, so the getter returns empty and the setter
		/// ignores its value.
		/// </summary>
		public string PickTableText
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		public string CreateReplaceTableText
		{
			get
			{
				return labelCreateOrReplace.Text;
			}
			set
			{
				labelCreateOrReplace.Text = value;
			}
		}

		public event EventHandler<EventArgs> TableInfoChanged;

		public CreateOrReplaceControl()
		{
			InitializeComponent();
			AddDelegates();
		}

		/// <summary>
		/// Nothing to do here, because names are parsed on every text change.
		/// </summary>
		public void FinalizeTableName()
		{
		}

		private void AddDelegates()
		{
			comboBoxCreateOrReplace.SelectedIndexChanged += comboBoxCreateOrReplace_SelectedIndexChanged;
			// Bound to TextChanged, so TableInfo follows each keystroke.
			comboBoxCreateOrReplace.TextChanged += comboBoxCreateOrReplace_TextChanged;
		}

		private void comboBoxCreateOrReplace_TextChanged(object sender, EventArgs e)
		{
			if (_ChangeByProgram)
			{
				return;
			}
			// A negative index means free text rather than a list item; a fresh TableInfo is made
			// if the current one is null or comes from the list, so listed tables are not renamed.
			if (comboBoxCreateOrReplace.SelectedIndex < 0)
			{
				if (_DbInfo.TableInfo == null || comboBoxCreateOrReplace.Items.Contains(_DbInfo.TableInfo))
				{
					_DbInfo.TableInfo = new Selmerel.Core.TableInfo();
				}
				PopulateTableInfoWithFullTableName(comboBoxCreateOrReplace.Text);
				RaiseTableInfoChangedEvent();
			}
		}

		/// <summary>
		/// Splits at the first dot; unlike the two-option control, a name without a dot gets an
		/// empty schema rather than DbInfo's schema.
		/// </summary>
		private void PopulateTableInfoWithFullTableName(string fullTableName)
		{
			if (fullTableName.Contains("."))
			{
				_DbInfo.TableInfo.Name = fullTableName.Substring(fullTableName.IndexOf(".", JaldaLinContext.CaseSensitiveStringComparison) + 1);
				_DbInfo.TableInfo.Schema = fullTableName.Substring(0, fullTableName.IndexOf(".", JaldaLinContext.CaseSensitiveStringComparison));
			}
			else
			{
                _DbInfo.TableInfo.Schema = string.Empty;
                _DbInfo.TableInfo.Name = fullTableName;
			}
		}

		private void comboBoxCreateOrReplace_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ChangeByProgram)
			{
				return;
			}
			if (comboBoxCreateOrReplace.SelectedIndex >= 0)
			{
				var tableInfo = comboBoxCreateOrReplace.SelectedItem as Selmerel.Core.TableInfo;
				_DbInfo.TableInfo = tableInfo;
				RaiseTableInfoChangedEvent();
			}
		}

		/// <summary>
		/// Selects the list item equal to TableInfo; if none matches, the table's FullName, or an
		/// empty string for a null table, is shown as text, with handlers held off so this does not
		/// rewrite TableInfo.
		/// </summary>
		public void RefreshView()
		{
			_ChangeByProgram = true;
			comboBoxCreateOrReplace.SelectedItem = _DbInfo.TableInfo;
			if (comboBoxCreateOrReplace.SelectedItem == null)
			{
				comboBoxCreateOrReplace.Text = _DbInfo.TableInfo == null ? string.Empty : _DbInfo.TableInfo.FullName;
			}
			_ChangeByProgram = false;
		}

		private void RaiseTableInfoChangedEvent()
		{
			if (TableInfoChanged != null)
			{
				TableInfoChanged(this, EventArgs.Empty);
			}
		}

		private void bitmapButtonView_Click(object sender, EventArgs e)
		{
			JaldaLinContext.DataViewer.ShowTableData(DbInfo, TableInfo);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelCreateOrReplace.Text = Localizable.Controls.CreateOrReplaceControl_labelCreateOrReplace_Text;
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
			this.labelCreateOrReplace = new System.Windows.Forms.Label();
			this.comboBoxCreateOrReplace = new Selmerel.WindowsControls.TableComboControl();
			this.bitmapButtonView = new Selmerel.WindowsControls.BitmapButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// labelCreateOrReplace
			// 
			this.labelCreateOrReplace.BackColor = System.Drawing.SystemColors.Window;
			this.labelCreateOrReplace.Location = new System.Drawing.Point(3, 10);
			this.labelCreateOrReplace.Name = "labelCreateOrReplace";
			this.labelCreateOrReplace.Size = new System.Drawing.Size(109, 17);
			this.labelCreateOrReplace.TabIndex = 0;
			this.labelCreateOrReplace.Text = "Create/replace :";
			// 
			// comboBoxCreateOrReplace
			// 
			this.comboBoxCreateOrReplace.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.comboBoxCreateOrReplace.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBoxCreateOrReplace.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxCreateOrReplace.DbInfo = null;
			this.comboBoxCreateOrReplace.DropDownStyleOption = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.comboBoxCreateOrReplace.FormattingEnabled = true;
			this.comboBoxCreateOrReplace.Location = new System.Drawing.Point(118, 7);
			this.comboBoxCreateOrReplace.Name = "comboBoxCreateOrReplace";
			this.comboBoxCreateOrReplace.Size = new System.Drawing.Size(294, 21);
			this.comboBoxCreateOrReplace.Sorted = true;
			this.comboBoxCreateOrReplace.TabIndex = 1;
			// 
			// bitmapButtonView
			// 
			this.bitmapButtonView.BackColor = System.Drawing.SystemColors.Window;
			this.bitmapButtonView.DisabledImage = "PreviewDataField16";
			this.bitmapButtonView.Image = "PreviewDataField16";
			this.bitmapButtonView.Location = new System.Drawing.Point(415, 5);
			this.bitmapButtonView.Name = "bitmapButtonView";
			this.bitmapButtonView.Size = new System.Drawing.Size(26, 23);
			this.bitmapButtonView.TabIndex = 8;
			this.bitmapButtonView.UseVisualStyleBackColor = false;
			this.bitmapButtonView.Click += new System.EventHandler(this.bitmapButtonView_Click);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(460, 35);
			this.panel1.TabIndex = 9;
			// 
			// CreateOrReplaceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.panel1.Controls.Add(this.bitmapButtonView);
			this.panel1.Controls.Add(this.comboBoxCreateOrReplace);
			this.panel1.Controls.Add(this.labelCreateOrReplace);
			this.Controls.Add(this.panel1);
			this.Name = "CreateOrReplaceControl";
			this.Size = new System.Drawing.Size(460, 35);
			this.ResumeLayout(false);
		}
	}
}
