/*
 * Edits one field of a text report layout. RefreshView copies the field into the controls: the
 * formula for calculated fields, otherwise data type, composite type, null handling, default
 * value, format and length. It sets _ModifiedByRefresh while doing so, so the change handlers
 * ignore those writes. Each user change clones the field through XML serialization, sets the one
 * changed property on the clone, and passes it to RaiseFieldChanged, which sends the new and old
 * field to the report's EditField. Name and default value are buffered on each keystroke and only
 * applied when their box loses focus; renames go through the viewer's RenameItem instead of
 * EditField.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using LocalizableControls = Selmerel.Localization.Localizable.Controls;

namespace Selmerel.TransferControls.TextReport
{
	internal class TopControlField : BaseControl
	{
		/// <summary>
		/// Lazily loaded cache for the Formats property; it is reset to null after a new format is
		/// created so the list reloads from the file.
		/// </summary>
		private Formats _Formats;
		/// <summary>
		/// True while code, not the user, writes to the controls; every change handler checks it so
		/// programmatic updates are not sent back as edits.
		/// </summary>
		private bool _ModifiedByRefresh;

		private EnumComboBox comboBoxDataType;

		private ComboBox comboBoxFormats;

		private EnumComboBox comboBoxValueIfNull;

		private EnumComboBox enumComboBoxComposite;

		private ExpressionBox expressionBox1;

		private GroupBox groupBoxFormula;

		private Label labelComposite;

		private Label labelDataType;

		private Label labelDefaultValue;

		private Label labelFieldLength;

		private Label labelFormat;

		private Label labelName;

		private Label labelValurIfNullType;

		private NumericUpDown numericUpDownFieldLength;

		private Panel PanelExpression;

		private Panel panelRegularFieldProps;

		private Panel panelTop;

		private TextBox textBoxDefaultValue;

		private TextBox textBoxName;
		/// <summary>
		/// Default value typed so far, applied only when the box loses focus and it differs from
		/// the field's value.
		/// </summary>
		private string _DefaultValue = "";

		/// <summary>
		/// Name typed so far, compared with Field.Name on lost focus to decide whether a rename is
		/// needed.
		/// </summary>
		private string _Name = "";

		public TopControlField()
		{
			InitializeComponent();
			textBoxName.LostFocus += textBoxName_LostFocus;
			numericUpDownFieldLength.ValueChanged += numericUpDownFieldLength_ValueChanged;
			numericUpDownFieldLength.TextChanged += numericUpDownFieldLength_TextChanged;
			comboBoxValueIfNull.SelectedIndexChanged += comboBoxValueIfNull_SelectedIndexChanged;
			comboBoxDataType.SelectedIndexChanged += comboBoxDataType_SelectedIndexChanged;
			textBoxName.TextChanged += textBoxName_TextChanged;
			textBoxDefaultValue.TextChanged += textBoxDefaultValue_TextChanged;
			textBoxDefaultValue.LostFocus += textBoxDefaultValue_LostFocus;
			expressionBox1.ExpressionChanged += expressionBox1_ExpressionChanged;
			expressionBox1.LostFocus += ExpressionBox1_LostFocus;
			enumComboBoxComposite.SelectedIndexChanged += enumComboBoxComposite_SelectedIndexChanged;
			comboBoxFormats.SelectedIndexChanged += comboBoxFormats_SelectedIndexChanged;
		}

		/// <summary>
		/// The instance held by BaseControl, or null if it is not a ReportLayoutField.
		/// </summary>
		private ReportLayoutField Field
		{
			get
			{
				return base.CurrentInstance as ReportLayoutField;
			}
		}

		public BaseViewer ReportMiningControl { get; set; }

		public ReportLayout CurrentLayout { get; set; }

		/// <summary>
		/// If the "Formats" file does not exist, this stays null and is checked again on the next
		/// call. If loading throws CPObjectPersistenceException, an empty Formats is cached
		/// instead.
		/// </summary>
		private Formats Formats
		{
			get
			{
				if (_Formats == null)
				{
					FormatsPersister formatsPersister = new FormatsPersister();
					if (FilePath.FileExists(UserOptions.Instance.GetSystemFilePath("Formats"), null))
					{
						try
						{
							_Formats = formatsPersister.LoadXmlFromFile(UserOptions.Instance.GetSystemFilePath("Formats"));
						}
						catch (CPObjectPersistenceException)
						{
							_Formats = new Formats();
						}
					}
				}
				return _Formats;
			}
		}

		/// <summary>
		/// The flag is set first so that every assignment below skips the change handlers. Only one
		/// of the two panels is shown, depending on IsCalculated.
		/// </summary>
		protected override void RefreshView()
		{
			_ModifiedByRefresh = true;
			textBoxName.Text = Field.Name;
			_Name = Field.Name;
			if (Field.IsCalculated)
			{
				panelRegularFieldProps.Visible = false;
				PanelExpression.Visible = true;
				expressionBox1.Interpreter = CurrentLayout.GetInterpreter();
				expressionBox1.Text = Field.Expression;
				expressionBox1.ReturnType = Field.DataType.GetSystemType();
			}
			else
			{
				panelRegularFieldProps.Visible = true;
				PanelExpression.Visible = false;
				_DefaultValue = Field.DefaultValue;
				FillDataTypeCombo();
				comboBoxDataType.CurrentEnumValue = Field.DataType;
				enumComboBoxComposite.EnumType = typeof(CompositeDataType);
				enumComboBoxComposite.CurrentEnumValue = Field.CompositeType;
				comboBoxValueIfNull.EnumType = typeof(FieldValueIfNullType);
				comboBoxValueIfNull.CurrentEnumValue = Field.ValueIfNull;
				// Enabling is decided before filling, because the list is only rebuilt for String
				// fields.
				HandleEnablingOfFormats();
				if (comboBoxFormats.Enabled)
				{
					FillFormats();
				}
				textBoxDefaultValue.Text = Field.DefaultValue;
				HandleEnablingOfDefaultValue(Field.ValueIfNull);
				comboBoxFormats.SelectedItem = Field.Format;
				numericUpDownFieldLength.Value = Field.Length;
			}
			_ModifiedByRefresh = false;
		}

		private void HandleEnablingOfFormats()
		{
			// For example, a Decimal or Date field leaves the format combo disabled.
			comboBoxFormats.Enabled = Field.DataType == DataType.String;
		}

		private void HandleEnablingOfDefaultValue(FieldValueIfNullType valueIfNull)
		{
			// The default-value box and its label are shown only for ApplySpecifiedDefault and
			// hidden for every other choice.
			textBoxDefaultValue.Visible = (labelDefaultValue.Visible = valueIfNull == FieldValueIfNullType.ApplySpecifiedDefault);
		}

		/// <summary>
		/// Limits the data-type combo to these five DataType values.
		/// </summary>
		private void FillDataTypeCombo()
		{
			List<object> list = new List<object>
			{
				DataType.Boolean,
				DataType.String,
				DataType.Date,
				DataType.Decimal,
				DataType.Integer
			};
			comboBoxDataType.EnumType = typeof(DataType);
			comboBoxDataType.EnumFilter = list;
		}

		/// <summary>
		/// Builds the list as an empty entry (no format), then the "new" entry, then the non-null
		/// formats for the field's type. When Formats is null, the list stays completely empty,
		/// with no "new" entry.
		/// </summary>
		private void FillFormats()
		{
			List<string> dataFormatList = Formats?.GetDataFormatList(Field.DataType);
			comboBoxFormats.Items.Clear();
			if (dataFormatList == null)
			{
				return;
			}
			comboBoxFormats.Items.Add(string.Empty);
			comboBoxFormats.Items.Add(Strings.NewWithLtGt);
			foreach (object item in from format in dataFormatList.Cast<object>()
				where format != null
				select format)
			{
				comboBoxFormats.Items.Add(item.ToString());
			}
		}

		/// <summary>
		/// Selecting an item below is not guarded by the flag, so it re-enters
		/// comboBoxFormats_SelectedIndexChanged, which stores the new format, or the empty one
		/// after a cancel, on the field.
		/// </summary>
		protected void ProcessForNew()
		{
			if (comboBoxFormats.SelectedItem.Equals(Strings.NewWithLtGt))
			{
				FormNewFormat formNewFormat = new FormNewFormat
				{
					StartPosition = FormStartPosition.CenterParent,
					DataType = Field.DataType
				};
				if (formNewFormat.ShowDialog() == DialogResult.OK)
				{
					// Clearing the cache makes FillFormats reload the file, so the format just
					// created appears in the list.
					_Formats = null;
					FillFormats();
					comboBoxFormats.SelectedItem = formNewFormat.NewFormat;
				}
				else
				{
					comboBoxFormats.SelectedItem = string.Empty;
				}
			}
		}

		private void textBoxName_TextChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				_Name = textBoxName.Text;
			}
		}

		/// <summary>
		/// The formula is written straight onto Field on each change. It is sent through EditField
		/// only when the box loses focus.
		/// </summary>
		private void expressionBox1_ExpressionChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				Field.Expression = expressionBox1.Text;
			}
		}

		private void ExpressionBox1_LostFocus(object sender, System.EventArgs e)
		{
			ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
			reportLayoutField.Layout = Field.Layout;
			RaiseFieldChanged(reportLayoutField);
		}

		/// <summary>
		/// Runs only when the typed name differs from the field's name. On a TransferException, the
		/// error is shown and both the box and the buffer revert to the current name.
		/// </summary>
		private void textBoxName_LostFocus(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh || Field.Name == _Name)
			{
				return;
			}
			try
			{
				_ModifiedByRefresh = true;
				// The path is the current layout's position within the report's layout meta, plus
				// the field's old name.
				ObjectPath path = new ObjectPath(ObjectPath.GetPathForObject(ReportMiningControl.Report.ReportLayout.Meta, CurrentLayout.Meta), Field.Name);
				ReportMiningControl.RenameItem(path, _Name);
			}
			catch (TransferException exception)
			{
				InfoBox.ShowError(this, exception);
				textBoxName.Text = Field.Name;
				_Name = Field.Name;
				_ModifiedByRefresh = false;
				return;
			}
			// Reassigning CurrentInstance redisplays the renamed field; the flag keeps the
			// resulting control writes from counting as edits.
			_ModifiedByRefresh = true;
			base.CurrentInstance = Field;
			_ModifiedByRefresh = false;
		}

		private void textBoxDefaultValue_TextChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				_DefaultValue = textBoxDefaultValue.Text;
			}
		}

		private void textBoxDefaultValue_LostFocus(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh && !(Field.DefaultValue == _DefaultValue))
			{
				ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
				reportLayoutField.DefaultValue = _DefaultValue;
				RaiseFieldChanged(reportLayoutField);
			}
		}

		/// <summary>
		/// On a TransferException, the error is shown, but the controls keep the rejected value
		/// until the next refresh.
		/// </summary>
		private void RaiseFieldChanged(ReportLayoutField newField)
		{
			try
			{
				_ = new ObjectPath(ObjectPath.GetPathForObject(ReportMiningControl.Report.ReportLayout.Meta, CurrentLayout.Meta), Field.Name);
				ReportMiningControl.Report.EditField(CurrentLayout, newField, Field);
			}
			catch (TransferException exception)
			{
				InfoBox.ShowError(this, exception);
			}
		}

		private void comboBoxValueIfNull_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
				// The enum value is cast straight from the combo into the clone.
				reportLayoutField.ValueIfNull = (FieldValueIfNullType)comboBoxValueIfNull.CurrentEnumValue;
				// Visibility follows the value just chosen, which so far is only on the clone.
				HandleEnablingOfDefaultValue(reportLayoutField.ValueIfNull);
				RaiseFieldChanged(reportLayoutField);
			}
		}

		/// <summary>
		/// Length is read from Value and cast to int. Value stays within 0 to 10000, the range set
		/// in InitializeComponent. The viewer is refreshed before the edit is sent.
		/// </summary>
		private void numericUpDownFieldLength_TextChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
			reportLayoutField.Length = (int)numericUpDownFieldLength.Value;
			RefreshViewer();
			RaiseFieldChanged(reportLayoutField);
		}

		private void RefreshViewer()
		{
			ReportMiningControl.RefreshViewer();
		}

		private void numericUpDownFieldLength_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
				reportLayoutField.Length = (int)numericUpDownFieldLength.Value;
				RefreshViewer();
				RaiseFieldChanged(reportLayoutField);
			}
		}

		/// <summary>
		/// The formula's return type and the format list are updated before the edit is sent.
		/// </summary>
		private void comboBoxDataType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
				reportLayoutField.DataType = (DataType)comboBoxDataType.CurrentEnumValue;
				expressionBox1.ReturnType = reportLayoutField.DataType.GetSystemType();
				HandleEnablingOfFormats();
				if (comboBoxFormats.Enabled)
				{
					FillFormats();
				}
				RaiseFieldChanged(reportLayoutField);
			}
		}

		private void enumComboBoxComposite_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
				reportLayoutField.CompositeType = (CompositeDataType)enumComboBoxComposite.CurrentEnumValue;
				RaiseFieldChanged(reportLayoutField);
			}
		}

		/// <summary>
		/// Choosing the "new" entry opens the dialog instead of storing anything. Any other choice,
		/// including the empty entry, becomes the field's Format.
		/// </summary>
		private void comboBoxFormats_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			if (comboBoxFormats.SelectedItem.ToString() == Strings.NewWithLtGt)
			{
				ProcessForNew();
				return;
			}
			ReportLayoutField reportLayoutField = Field.CloneWithXmlSerialization();
			reportLayoutField.Format = comboBoxFormats.SelectedItem.ToString();
			RaiseFieldChanged(reportLayoutField);
		}

		/// <summary>
		/// Lays out three panels docked to the top: the name row, the regular field properties, and
		/// the formula group.
		/// </summary>
		private void InitializeComponent()
		{
			textBoxName = new System.Windows.Forms.TextBox();
			labelName = new System.Windows.Forms.Label();
			labelDataType = new System.Windows.Forms.Label();
			comboBoxDataType = new Selmerel.WindowsControls.EnumComboBox();
			labelFormat = new System.Windows.Forms.Label();
			labelValurIfNullType = new System.Windows.Forms.Label();
			textBoxDefaultValue = new System.Windows.Forms.TextBox();
			labelDefaultValue = new System.Windows.Forms.Label();
			comboBoxValueIfNull = new Selmerel.WindowsControls.EnumComboBox();
			labelFieldLength = new System.Windows.Forms.Label();
			numericUpDownFieldLength = new System.Windows.Forms.NumericUpDown();
			comboBoxFormats = new System.Windows.Forms.ComboBox();
			panelRegularFieldProps = new System.Windows.Forms.Panel();
			labelComposite = new System.Windows.Forms.Label();
			enumComboBoxComposite = new Selmerel.WindowsControls.EnumComboBox();
			panelTop = new System.Windows.Forms.Panel();
			PanelExpression = new System.Windows.Forms.Panel();
			groupBoxFormula = new System.Windows.Forms.GroupBox();
			expressionBox1 = new Selmerel.WindowsControls.ExpressionBox();
			((System.ComponentModel.ISupportInitialize)numericUpDownFieldLength).BeginInit();
			panelRegularFieldProps.SuspendLayout();
			panelTop.SuspendLayout();
			PanelExpression.SuspendLayout();
			groupBoxFormula.SuspendLayout();
			SuspendLayout();
			textBoxName.BackColor = System.Drawing.SystemColors.Window;
			textBoxName.Location = new System.Drawing.Point(187, 9);
			textBoxName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			textBoxName.Name = "textBoxName";
			textBoxName.Size = new System.Drawing.Size(267, 22);
			textBoxName.TabIndex = 0;
			labelName.AutoEllipsis = true;
			labelName.BackColor = System.Drawing.SystemColors.Window;
			labelName.Location = new System.Drawing.Point(4, 12);
			labelName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelName.Name = "labelName";
			labelName.Size = new System.Drawing.Size(175, 21);
			labelName.TabIndex = 13;
			labelName.Text = "Field Name : ";
			labelDataType.AutoEllipsis = true;
			labelDataType.BackColor = System.Drawing.SystemColors.Window;
			labelDataType.Location = new System.Drawing.Point(4, 7);
			labelDataType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelDataType.Name = "labelDataType";
			labelDataType.Size = new System.Drawing.Size(175, 21);
			labelDataType.TabIndex = 15;
			labelDataType.Text = "Data Type:";
			comboBoxDataType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			comboBoxDataType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			comboBoxDataType.BackColor = System.Drawing.SystemColors.Window;
			comboBoxDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxDataType.FormattingEnabled = true;
			comboBoxDataType.Location = new System.Drawing.Point(187, 2);
			comboBoxDataType.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			comboBoxDataType.Name = "comboBoxDataType";
			comboBoxDataType.Size = new System.Drawing.Size(200, 24);
			comboBoxDataType.TabIndex = 2;
			labelFormat.AutoEllipsis = true;
			labelFormat.BackColor = System.Drawing.SystemColors.Window;
			labelFormat.Location = new System.Drawing.Point(400, 7);
			labelFormat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelFormat.Name = "labelFormat";
			labelFormat.Size = new System.Drawing.Size(163, 21);
			labelFormat.TabIndex = 17;
			labelFormat.Text = "Format:";
			labelValurIfNullType.AutoEllipsis = true;
			labelValurIfNullType.BackColor = System.Drawing.SystemColors.Window;
			labelValurIfNullType.Location = new System.Drawing.Point(400, 42);
			labelValurIfNullType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelValurIfNullType.Name = "labelValurIfNullType";
			labelValurIfNullType.Size = new System.Drawing.Size(163, 21);
			labelValurIfNullType.TabIndex = 19;
			labelValurIfNullType.Text = "Value If Null:";
			textBoxDefaultValue.BackColor = System.Drawing.SystemColors.Window;
			textBoxDefaultValue.Location = new System.Drawing.Point(977, 39);
			textBoxDefaultValue.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			textBoxDefaultValue.Name = "textBoxDefaultValue";
			textBoxDefaultValue.Size = new System.Drawing.Size(200, 22);
			textBoxDefaultValue.TabIndex = 5;
			labelDefaultValue.AutoEllipsis = true;
			labelDefaultValue.BackColor = System.Drawing.SystemColors.Window;
			labelDefaultValue.Location = new System.Drawing.Point(795, 42);
			labelDefaultValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelDefaultValue.Name = "labelDefaultValue";
			labelDefaultValue.Size = new System.Drawing.Size(174, 21);
			labelDefaultValue.TabIndex = 21;
			labelDefaultValue.Text = "Default Value:";
			comboBoxValueIfNull.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			comboBoxValueIfNull.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			comboBoxValueIfNull.BackColor = System.Drawing.SystemColors.Window;
			comboBoxValueIfNull.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxValueIfNull.FormattingEnabled = true;
			comboBoxValueIfNull.Location = new System.Drawing.Point(571, 37);
			comboBoxValueIfNull.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			comboBoxValueIfNull.Name = "comboBoxValueIfNull";
			comboBoxValueIfNull.Size = new System.Drawing.Size(200, 24);
			comboBoxValueIfNull.TabIndex = 4;
			labelFieldLength.AutoEllipsis = true;
			labelFieldLength.BackColor = System.Drawing.SystemColors.Window;
			labelFieldLength.Location = new System.Drawing.Point(792, 7);
			labelFieldLength.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelFieldLength.Name = "labelFieldLength";
			labelFieldLength.Size = new System.Drawing.Size(177, 21);
			labelFieldLength.TabIndex = 25;
			labelFieldLength.Text = "Field Length : ";
			numericUpDownFieldLength.BackColor = System.Drawing.SystemColors.Window;
			numericUpDownFieldLength.Location = new System.Drawing.Point(977, 5);
			numericUpDownFieldLength.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			numericUpDownFieldLength.Maximum = new decimal(new int[4] {
				10000,
				0,
				0,
				0
			});
			numericUpDownFieldLength.Name = "numericUpDownFieldLength";
			numericUpDownFieldLength.Size = new System.Drawing.Size(108, 22);
			numericUpDownFieldLength.TabIndex = 26;
			comboBoxFormats.BackColor = System.Drawing.SystemColors.Window;
			comboBoxFormats.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboBoxFormats.FormattingEnabled = true;
			comboBoxFormats.Location = new System.Drawing.Point(571, 4);
			comboBoxFormats.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			comboBoxFormats.Name = "comboBoxFormats";
			comboBoxFormats.Size = new System.Drawing.Size(200, 24);
			comboBoxFormats.TabIndex = 27;
			panelRegularFieldProps.BackColor = System.Drawing.SystemColors.Window;
			panelRegularFieldProps.Controls.Add(labelComposite);
			panelRegularFieldProps.Controls.Add(enumComboBoxComposite);
			panelRegularFieldProps.Controls.Add(labelDataType);
			panelRegularFieldProps.Controls.Add(numericUpDownFieldLength);
			panelRegularFieldProps.Controls.Add(comboBoxFormats);
			panelRegularFieldProps.Controls.Add(labelFieldLength);
			panelRegularFieldProps.Controls.Add(comboBoxDataType);
			panelRegularFieldProps.Controls.Add(labelFormat);
			panelRegularFieldProps.Controls.Add(labelValurIfNullType);
			panelRegularFieldProps.Controls.Add(comboBoxValueIfNull);
			panelRegularFieldProps.Controls.Add(labelDefaultValue);
			panelRegularFieldProps.Controls.Add(textBoxDefaultValue);
			panelRegularFieldProps.Dock = System.Windows.Forms.DockStyle.Top;
			panelRegularFieldProps.Location = new System.Drawing.Point(0, 39);
			panelRegularFieldProps.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			panelRegularFieldProps.Name = "panelRegularFieldProps";
			panelRegularFieldProps.Size = new System.Drawing.Size(1251, 69);
			panelRegularFieldProps.TabIndex = 28;
			labelComposite.AutoEllipsis = true;
			labelComposite.BackColor = System.Drawing.SystemColors.Window;
			labelComposite.Location = new System.Drawing.Point(4, 41);
			labelComposite.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			labelComposite.Name = "labelComposite";
			labelComposite.Size = new System.Drawing.Size(175, 21);
			labelComposite.TabIndex = 29;
			labelComposite.Text = "Composite Type:";
			enumComboBoxComposite.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			enumComboBoxComposite.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			enumComboBoxComposite.BackColor = System.Drawing.SystemColors.Window;
			enumComboBoxComposite.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			enumComboBoxComposite.FormattingEnabled = true;
			enumComboBoxComposite.Location = new System.Drawing.Point(187, 34);
			enumComboBoxComposite.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			enumComboBoxComposite.Name = "enumComboBoxComposite";
			enumComboBoxComposite.Size = new System.Drawing.Size(200, 24);
			enumComboBoxComposite.TabIndex = 28;
			panelTop.BackColor = System.Drawing.SystemColors.Window;
			panelTop.Controls.Add(labelName);
			panelTop.Controls.Add(textBoxName);
			panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			panelTop.Location = new System.Drawing.Point(0, 0);
			panelTop.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			panelTop.Name = "panelTop";
			panelTop.Size = new System.Drawing.Size(1251, 39);
			panelTop.TabIndex = 29;
			PanelExpression.BackColor = System.Drawing.SystemColors.Window;
			PanelExpression.Controls.Add(groupBoxFormula);
			PanelExpression.Dock = System.Windows.Forms.DockStyle.Top;
			PanelExpression.Location = new System.Drawing.Point(0, 108);
			PanelExpression.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			PanelExpression.Name = "PanelExpression";
			PanelExpression.Size = new System.Drawing.Size(1251, 69);
			PanelExpression.TabIndex = 30;
			groupBoxFormula.BackColor = System.Drawing.SystemColors.Window;
			groupBoxFormula.Controls.Add(expressionBox1);
			groupBoxFormula.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBoxFormula.Location = new System.Drawing.Point(0, 0);
			groupBoxFormula.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			groupBoxFormula.Name = "groupBoxFormula";
			groupBoxFormula.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			groupBoxFormula.Size = new System.Drawing.Size(1251, 69);
			groupBoxFormula.TabIndex = 1;
			groupBoxFormula.TabStop = false;
			groupBoxFormula.Text = "Formula";
			expressionBox1.AllowEmptyExpression = false;
			expressionBox1.AllowSkinning = true;
			expressionBox1.ApplyControlFormatting = false;
			expressionBox1.BackColor = System.Drawing.SystemColors.Window;
			expressionBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			expressionBox1.IncludeAggregateFunctions = false;
			expressionBox1.IsBoolean = false;
			expressionBox1.Location = new System.Drawing.Point(4, 19);
			expressionBox1.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			expressionBox1.MultiLine = true;
			expressionBox1.Name = "expressionBox1";
			expressionBox1.ReturnType = null;
			expressionBox1.ShowChildNodes = true;
			expressionBox1.Size = new System.Drawing.Size(1243, 46);
			expressionBox1.TabIndex = 0;
			AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			base.Controls.Add(PanelExpression);
			base.Controls.Add(panelRegularFieldProps);
			base.Controls.Add(panelTop);
			base.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			base.Name = "TopControlField";
			base.Size = new System.Drawing.Size(1251, 187);
			((System.ComponentModel.ISupportInitialize)numericUpDownFieldLength).EndInit();
			panelRegularFieldProps.ResumeLayout(false);
			panelRegularFieldProps.PerformLayout();
			panelTop.ResumeLayout(false);
			panelTop.PerformLayout();
			PanelExpression.ResumeLayout(false);
			groupBoxFormula.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Replaces the designer's English label and group texts with localized strings; the input
		/// controls keep their values.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelName.Text = LocalizableControls.TopControlField_labelName_Text;
			labelDataType.Text = LocalizableControls.TopControlField_labelDataType_Text;
			labelFormat.Text = LocalizableControls.TopControlField_labelFormat_Text;
			labelValurIfNullType.Text = LocalizableControls.TopControlField_labelValurIfNullType_Text;
			labelDefaultValue.Text = LocalizableControls.TopControlField_labelDefaultValue_Text;
			labelFieldLength.Text = LocalizableControls.TopControlField_labelFieldLength_Text;
			groupBoxFormula.Text = LocalizableControls.TopControlField_groupBoxFormula_Text;
		}
	}
}
