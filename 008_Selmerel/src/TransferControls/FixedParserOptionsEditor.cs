/*
 * Shows and edits the fixed-length parser settings of the dataflow item held in the inherited
 * Action. RefreshView copies the item's values into the controls while _ModifiedByRefresh is set,
 * and the change handlers write each control back into the item only when that flag is clear. The
 * record delimiter and the record length depend on each other: choosing a delimiter forces the
 * length to 0 and disables its box. When Action is a fixed-length builder, the builder options
 * group is shown and the trim checkbox is hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Extensions;
using Selmerel.WindowsControls;
using Selmerel.BaseControls.IDE;

namespace Selmerel.TransferControls
{
	public class FixedParserOptionsEditor : BaseDataFlowItemEditorControl
	{
		private CheckBox checkBoxFirstRowHeader;
		private GroupBox groupBoxBuilderOptions;
		private Label labelBuildOperationType;
		private EnumComboBox enumComboBoxBuildOperationType;
		private CheckBox checkBoxTrimStrings;
		private Panel panel1;
		private TableLayoutPanel tableLayoutFieldOptions;
		private Label labelDelimiter;
		private Label labelLength;
		public TextBox textBoxFieldLength;
		/// <summary>
		/// A null Delimiter enables the length box; any non-null value disables it and sets the
		/// record length to 0.
		/// </summary>
		public ComboBoxRecordDelimiter comboBoxRecordDelimiter1;
		private CheckBox checkBoxMultipleRecords;

		public FixedParserOptionsEditor()
		{
			// InitializeComponent must run first so that the checkbox fields exist before their
			// handlers are subscribed.
			InitializeComponent();
			checkBoxFirstRowHeader.CheckedChanged += checkBoxFirstRowHeader_CheckedChanged;
			checkBoxMultipleRecords.CheckedChanged += checkBoxMultipleRecords_CheckedChanged;
		}
		
		/// <summary>
		/// The as-cast yields null when Action is not a DataflowItemDataFixedLengthParser.
		/// </summary>
		private DataflowItemDataFixedLengthParser ParserObject => Action as DataflowItemDataFixedLengthParser;

		private void checkBoxFirstRowHeader_CheckedChanged(object sender, EventArgs e)
		{
			// RefreshView assigns controls programmatically, so without this guard each assignment
			// would be written straight back into the item.
			if (_ModifiedByRefresh)
			{
				return;
			}
			ParserObject.FirstRowHasHeaders = checkBoxFirstRowHeader.Checked;
		}

		private void checkBoxMultipleRecords_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			ParserObject.IsMultipleRecords = checkBoxMultipleRecords.Checked;
			// Re-syncs the enabled state of the length box with the current delimiter.
			UpdateFieldControls();
		}

		private void checkBoxTrimStrings_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			(ParserObject.Layout as FixedLayout).ReaderOptions.TrimStrings = checkBoxTrimStrings.Checked;
		}

		/// <summary>
		/// Writes to the builder's operation type; the combo sits in the group that RefreshView
		/// shows only for builders.
		/// </summary>
		private void enumComboBoxBuildOperationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			(Action as DataflowItemDataFixedLengthBuilder).BuildOperationType = (BuildOperationType)enumComboBoxBuildOperationType.CurrentEnumValue;
		}

		private void comboBoxFieldDelimiter1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh || comboBoxRecordDelimiter1 == null || ParserObject == null)
			{
				return;
			}
			// A delimiter of null is copied as well, leaving the existing record length untouched.
			ParserObject.RecordDelimiter = comboBoxRecordDelimiter1.Delimiter;
			if (comboBoxRecordDelimiter1.Delimiter != null)
			{
				(ParserObject.Layout as FixedLayout).RecordLength = 0;
				// Setting Text raises TextChanged, which parses "0" and writes RecordLength 0
				// again.
				textBoxFieldLength.Text = "0";
			}
			UpdateFieldControls();
		}

		private void textBoxFieldLength_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
			{
				return;
			}
			// TryParse leaves result at 0 on failure, so "" or "12a" stores 0, while "80" stores
			// 80.
			int.TryParse(textBoxFieldLength.Text, out int result);
			(ParserObject.Layout as FixedLayout).RecordLength = result;
		}
		
		protected override void RefreshView()
		{
			// Set before any control is touched so every handler fired below returns early.
			_ModifiedByRefresh = true;
			base.RefreshView();
			checkBoxFirstRowHeader.Checked = ParserObject.FirstRowHasHeaders;
			checkBoxMultipleRecords.Checked = ParserObject.IsMultipleRecords;
			comboBoxRecordDelimiter1.Delimiter = ParserObject.RecordDelimiter;
			// Same rule as UpdateFieldControls: the length is editable only without a delimiter.
			if (comboBoxRecordDelimiter1.Delimiter == null)
				textBoxFieldLength.Enabled = true;
			else
				textBoxFieldLength.Enabled = false;

			textBoxFieldLength.Text = (ParserObject.Layout as FixedLayout).RecordLength.ToString();
			checkBoxTrimStrings.Visible = !(Action is DataflowItemDataFixedLengthBuilder);
			// Builders show the operation type; other items show and load the trim option instead.
			if (Action is DataflowItemDataFixedLengthBuilder)
			{
				groupBoxBuilderOptions.Visible = true;
				enumComboBoxBuildOperationType.EnumType = typeof(BuildOperationType);
				enumComboBoxBuildOperationType.CurrentEnumValue = (Enum)(Action as DataflowItemDataFixedLengthBuilder).BuildOperationType;
			}
			else
			{
                checkBoxTrimStrings.Checked = (ParserObject.Layout as FixedLayout).ReaderOptions.TrimStrings;
                groupBoxBuilderOptions.Visible = false;
			}

			// Cleared last so that later user edits reach the item.
			_ModifiedByRefresh = false;
		}

		private void UpdateFieldControls()
		{
			textBoxFieldLength.Enabled = comboBoxRecordDelimiter1.Delimiter == null;
		}
		
		/// <summary>
		/// Builds the layout and wires the trim, operation type, length and delimiter handlers; the
		/// two top checkboxes are wired in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxFirstRowHeader = new System.Windows.Forms.CheckBox();
			this.checkBoxMultipleRecords = new System.Windows.Forms.CheckBox();
			this.groupBoxBuilderOptions = new System.Windows.Forms.GroupBox();
			this.labelBuildOperationType = new System.Windows.Forms.Label();
			this.enumComboBoxBuildOperationType = new Selmerel.WindowsControls.EnumComboBox();
			this.checkBoxTrimStrings = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tableLayoutFieldOptions = new System.Windows.Forms.TableLayoutPanel();
			this.labelDelimiter = new System.Windows.Forms.Label();
			this.labelLength = new System.Windows.Forms.Label();
			this.textBoxFieldLength = new System.Windows.Forms.TextBox();
			this.comboBoxRecordDelimiter1 = new Selmerel.WindowsControls.ComboBoxRecordDelimiter();
			this.groupBoxBuilderOptions.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tableLayoutFieldOptions.SuspendLayout();
			this.SuspendLayout();
			// checkBoxFirstRowHeader
			this.checkBoxFirstRowHeader.AutoEllipsis = true;
			this.checkBoxFirstRowHeader.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxFirstRowHeader.Location = new System.Drawing.Point(18, 16);
			this.checkBoxFirstRowHeader.Name = "checkBoxFirstRowHeader";
			this.checkBoxFirstRowHeader.Size = new System.Drawing.Size(152, 17);
			this.checkBoxFirstRowHeader.TabIndex = 17;
			this.checkBoxFirstRowHeader.Text = "First Row Contains Header";
			this.checkBoxFirstRowHeader.UseVisualStyleBackColor = false;
			// checkBoxMultipleRecords
			this.checkBoxMultipleRecords.AutoEllipsis = true;
			this.checkBoxMultipleRecords.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxMultipleRecords.Location = new System.Drawing.Point(18, 38);
			this.checkBoxMultipleRecords.Name = "checkBoxMultipleRecords";
			this.checkBoxMultipleRecords.Size = new System.Drawing.Size(193, 17);
			this.checkBoxMultipleRecords.TabIndex = 18;
			this.checkBoxMultipleRecords.Text = "Data May Contain Multiple Records";
			this.checkBoxMultipleRecords.UseVisualStyleBackColor = false;
			// groupBoxBuilderOptions
			this.groupBoxBuilderOptions.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxBuilderOptions.Controls.Add(this.labelBuildOperationType);
			this.groupBoxBuilderOptions.Controls.Add(this.enumComboBoxBuildOperationType);
			this.groupBoxBuilderOptions.Location = new System.Drawing.Point(18, 126);
			this.groupBoxBuilderOptions.Name = "groupBoxBuilderOptions";
			this.groupBoxBuilderOptions.Size = new System.Drawing.Size(524, 47);
			this.groupBoxBuilderOptions.TabIndex = 19;
			this.groupBoxBuilderOptions.TabStop = false;
			this.groupBoxBuilderOptions.Text = "Builder Options";
			// labelBuildOperationType
			this.labelBuildOperationType.AutoEllipsis = true;
			this.labelBuildOperationType.BackColor = System.Drawing.SystemColors.Window;
			this.labelBuildOperationType.Location = new System.Drawing.Point(1, 18);
			this.labelBuildOperationType.Name = "labelBuildOperationType";
			this.labelBuildOperationType.Size = new System.Drawing.Size(109, 13);
			this.labelBuildOperationType.TabIndex = 3;
			this.labelBuildOperationType.Text = "Build Operation Type:";
			// enumComboBoxBuildOperationType
			this.enumComboBoxBuildOperationType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxBuildOperationType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxBuildOperationType.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxBuildOperationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxBuildOperationType.FormattingEnabled = true;
			this.enumComboBoxBuildOperationType.Location = new System.Drawing.Point(116, 15);
			this.enumComboBoxBuildOperationType.Name = "enumComboBoxBuildOperationType";
			this.enumComboBoxBuildOperationType.Size = new System.Drawing.Size(165, 21);
			this.enumComboBoxBuildOperationType.TabIndex = 1;
			this.enumComboBoxBuildOperationType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxBuildOperationType_SelectedIndexChanged);
			// checkBoxTrimStrings
			this.checkBoxTrimStrings.AutoEllipsis = true;
			this.checkBoxTrimStrings.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxTrimStrings.Location = new System.Drawing.Point(18, 101);
			this.checkBoxTrimStrings.Name = "checkBoxTrimStrings";
			this.checkBoxTrimStrings.Size = new System.Drawing.Size(81, 17);
			this.checkBoxTrimStrings.TabIndex = 20;
			this.checkBoxTrimStrings.Text = "Trim Strings";
			this.checkBoxTrimStrings.UseVisualStyleBackColor = false;
			this.checkBoxTrimStrings.CheckedChanged += new System.EventHandler(this.checkBoxTrimStrings_CheckedChanged);
			// panel1
			this.panel1.Controls.Add(this.tableLayoutFieldOptions);
			this.panel1.Controls.Add(this.checkBoxTrimStrings);
			this.panel1.Controls.Add(this.groupBoxBuilderOptions);
			this.panel1.Controls.Add(this.checkBoxMultipleRecords);
			this.panel1.Controls.Add(this.checkBoxFirstRowHeader);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(562, 324);
			this.panel1.TabIndex = 21;
			// tableLayoutFieldOptions
			this.tableLayoutFieldOptions.ColumnCount = 4;
			this.tableLayoutFieldOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 39.02439F));
			this.tableLayoutFieldOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60.97561F));
			this.tableLayoutFieldOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 76F));
			this.tableLayoutFieldOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 204F));
			this.tableLayoutFieldOptions.Controls.Add(this.labelDelimiter, 0, 0);
			this.tableLayoutFieldOptions.Controls.Add(this.labelLength, 2, 0);
			this.tableLayoutFieldOptions.Controls.Add(this.textBoxFieldLength, 3, 0);
			this.tableLayoutFieldOptions.Controls.Add(this.comboBoxRecordDelimiter1, 1, 0);
			this.tableLayoutFieldOptions.Location = new System.Drawing.Point(18, 62);
			this.tableLayoutFieldOptions.Name = "tableLayoutFieldOptions";
			this.tableLayoutFieldOptions.RowCount = 1;
			this.tableLayoutFieldOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutFieldOptions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutFieldOptions.Size = new System.Drawing.Size(524, 33);
			this.tableLayoutFieldOptions.TabIndex = 21;
			// labelDelimiter
			this.labelDelimiter.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelDelimiter.AutoSize = true;
			this.labelDelimiter.Location = new System.Drawing.Point(3, 10);
			this.labelDelimiter.Name = "labelDelimiter";
			this.labelDelimiter.Size = new System.Drawing.Size(85, 13);
			this.labelDelimiter.TabIndex = 2;
			this.labelDelimiter.Text = "Record Delimiter";
			// labelLength
			this.labelLength.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.labelLength.AutoSize = true;
			this.labelLength.Location = new System.Drawing.Point(246, 10);
			this.labelLength.Name = "labelLength";
			this.labelLength.Size = new System.Drawing.Size(65, 13);
			this.labelLength.TabIndex = 3;
			this.labelLength.Text = "Field Length";
			// textBoxFieldLength
			this.textBoxFieldLength.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.textBoxFieldLength.Location = new System.Drawing.Point(322, 6);
			this.textBoxFieldLength.Name = "textBoxFieldLength";
			this.textBoxFieldLength.Size = new System.Drawing.Size(100, 20);
			this.textBoxFieldLength.TabIndex = 4;
			this.textBoxFieldLength.TextChanged += new System.EventHandler(this.textBoxFieldLength_TextChanged);
			// comboBoxRecordDelimiter1
			this.comboBoxRecordDelimiter1.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.comboBoxRecordDelimiter1.FormattingEnabled = true;
			this.comboBoxRecordDelimiter1.HasAutoDelimiterOtion = false;
			this.comboBoxRecordDelimiter1.HasNoDelimiterOption = true;
			this.comboBoxRecordDelimiter1.Location = new System.Drawing.Point(98, 6);
			this.comboBoxRecordDelimiter1.Name = "comboBoxRecordDelimiter1";
			this.comboBoxRecordDelimiter1.Size = new System.Drawing.Size(121, 21);
			this.comboBoxRecordDelimiter1.TabIndex = 5;
			this.comboBoxRecordDelimiter1.SelectedIndexChanged += new System.EventHandler(this.comboBoxFieldDelimiter1_SelectedIndexChanged);
			// FixedParserOptionsEditor
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.panel1);
			this.Name = "FixedParserOptionsEditor";
			this.Size = new System.Drawing.Size(562, 324);
			this.groupBoxBuilderOptions.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.tableLayoutFieldOptions.ResumeLayout(false);
			this.tableLayoutFieldOptions.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Replaces the designer's English texts; labelDelimiter reuses the delimited reader
		/// editor's record delimiter string.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			checkBoxFirstRowHeader.Text = Localizable.Controls.FixedParserOptionsEditor_checkBoxFirstRowHeader_Text;
			checkBoxMultipleRecords.Text = Localizable.Controls.FixedParserOptionsEditor_checkBoxMultipleRecords_Text;
			groupBoxBuilderOptions.Text = Localizable.Controls.FixedParserOptionsEditor_groupBoxBuilderOptions_Text;
			labelBuildOperationType.Text = Localizable.Controls.FixedParserOptionsEditor_labelBuildOperationType_Text;
			checkBoxTrimStrings.Text = Localizable.Controls.FixedParserOptionsEditor_checkBoxTrimStrings_Text;
			labelDelimiter.Text = Localizable.Controls.DelimitedReaderOptionsEditor_labelRecordDelimiter_Text;
			labelLength.Text = Localizable.Controls.labelLength;
			
		}

	}
}
