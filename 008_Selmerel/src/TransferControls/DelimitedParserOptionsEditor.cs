/*
 * Lets the user edit the settings of a delimited parser dataflow item through a WinForms control.
 * RefreshView copies each parser setting into its combo box or check box and then shows only the
 * panels that apply to the chosen data pattern. The change handlers work the other way, writing
 * each edited control value straight back to the parser object. Every handler that writes to the
 * parser checks the shared _ModifiedByRefresh flag and returns early while it is set, so values
 * filled in by the code are not written back.
 */
using System;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Delimited parser item options editor
/// </summary>
public class DelimitedParserOptionsEditor : BaseDataFlowItemEditorControl
{
	public DelimitedParserOptionsEditor()
	{
		// The flag is raised before InitializeComponent and the event hookups, so any change
		// events fired while the controls are built return before they touch ParserObject.
		_ModifiedByRefresh = true;
		InitializeComponent();

		comboBoxFieldDelimiter.SelectedIndexChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
		// TextChanged is routed to the same handler as SelectedIndexChanged, so a delimiter typed
		// by hand is stored just like one picked from the list.
		comboBoxFieldDelimiter.TextChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
		comboBoxQuoteChar.SelectedIndexChanged += comboBoxQuoteChar_SelectedIndexChanged;
		comboBoxQuoteChar.TextChanged += comboBoxQuoteChar_TextChanged;
		comboBoxRecordDelimiter.SelectedIndexChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
		comboBoxRecordDelimiter.TextChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
		// These two combos get only TextChanged here, because InitializeComponent already wires
		// their SelectedIndexChanged events.
		comboBoxArraySeparator.TextChanged += comboBoxArraySeparator_SelectedIndexChanged;
		comboBoxFieldValueDelimiter.TextChanged += comboBoxFieldValueDelimiter_SelectedIndexChanged;
		checkBoxFirstRowHeader.CheckedChanged += checkBoxFirstRowHeader_CheckedChanged;
		_ModifiedByRefresh = false;
	}

	/// <summary>
	/// The base Action is cast with "as", so this is null when Action is some other item type.
	/// </summary>
	DataflowItemDataDelimitedParser ParserObject => Action as DataflowItemDataDelimitedParser;

	private void enumComboBoxParseDataPattern_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
			return;

		ParserObject.DataPattern = (ParserDataPattern)enumComboBoxParseDataPattern.CurrentEnumValue;
		HandleEnablingDisabling();
	}
		
	/// <summary>
	/// Hides all three panels first, so switching patterns never leaves the previous pattern's
	/// panels showing. For example, MultipleRecords shows the field delimiter and record panels,
	/// while FieldArrays shows only the array panel. The text qualifier panel and the hint panel
	/// are never hidden here, and a pattern outside these three cases leaves all three hidden.
	/// </summary>
	private void HandleEnablingDisabling()
	{
		panelFieldDelimiter.Visible = panelMultipleRecords.Visible = panelArrayValues.Visible = false;
		switch (ParserObject.DataPattern)
		{
			case ParserDataPattern.SingleRecord:
				panelFieldDelimiter.Visible = true;
				break;
			case ParserDataPattern.MultipleRecords:
				panelFieldDelimiter.Visible = panelMultipleRecords.Visible = true;
				break;
			case ParserDataPattern.FieldArrays:
				panelArrayValues.Visible = true;
				break;
		}
	}
		
	private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
			return;
		ParserObject.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
	}

	private void comboBoxQuoteChar_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
			return;
		ParserObject.QuoteChar = comboBoxQuoteChar.SelectedQuoteChar;
	}

	/// <summary>
	/// Blank or whitespace text clears the qualifier to '\0'. Longer text such as "ab" shows a
	/// message and puts back the current qualifier. Only a single character is stored.
	/// </summary>
	private void comboBoxQuoteChar_TextChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
			return;

		if (string.IsNullOrWhiteSpace(comboBoxQuoteChar.Text))
		{
			ParserObject.QuoteChar = '\0';
			return;
		}

		if (comboBoxQuoteChar.Text.Length > 1)
		{
			InfoBox.Show(Localization.Localizable.Messages.TextQualifierCanOnlyBeNullOrSingleCharacter.Text);
			comboBoxQuoteChar.Text = $"{ParserObject.QuoteChar}";
			return;
		}

		ParserObject.QuoteChar = comboBoxQuoteChar.Text[0];
	}

	private void comboBoxFieldValueDelimiter_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
			return;
		ParserObject.FieldValueDelimiter = comboBoxFieldValueDelimiter.Delimiter;
	}

	private void comboBoxArraySeparator_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
			return;
		ParserObject.ArraySeparator = comboBoxArraySeparator.Delimiter;
	}

	private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
	{
		if(_ModifiedByRefresh)
			return;
		ParserObject.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
	}
		
	private void comboBoxRecordDelimiter_TextChanged(object sender, EventArgs e)
	{
		if(_ModifiedByRefresh)
			return;
		ParserObject.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
	}

	private void checkBoxFirstRowHeader_CheckedChanged(object sender, EventArgs e)
	{
		if(_ModifiedByRefresh)
			return;
		ParserObject.FirstRowHasHeaders = checkBoxFirstRowHeader.Checked;
	}
		
	/// <summary>
	/// The flag is held for the whole refresh so that setting each control does not write back into
	/// the parser. EnumType is assigned before CurrentEnumValue, so the list holds the
	/// ParserDataPattern values before one is selected.
	/// </summary>
	protected override void RefreshView()
	{
		_ModifiedByRefresh = true;

		base.RefreshView();
		enumComboBoxParseDataPattern.EnumType = typeof(ParserDataPattern);
		enumComboBoxParseDataPattern.CurrentEnumValue = ParserObject.DataPattern;
			
		comboBoxFieldDelimiter.Delimiter = ParserObject.FieldDelimiter;

		comboBoxQuoteChar.SelectedQuoteChar = ParserObject.QuoteChar;
			
		comboBoxRecordDelimiter.Delimiter = ParserObject.RecordDelimiter;
			
		checkBoxFirstRowHeader.Checked = ParserObject.FirstRowHasHeaders;

		comboBoxArraySeparator.Delimiter = ParserObject.ArraySeparator;

		comboBoxFieldValueDelimiter.Delimiter = ParserObject.FieldValueDelimiter;

		// Panel visibility is set last, from the parser's stored pattern.
		HandleEnablingDisabling();
		_ModifiedByRefresh = false;
	}

	#region Component Designer generated code

	protected ComboBoxFieldDelimiter comboBoxFieldDelimiter;
	protected ComboBoxQuoteChar comboBoxQuoteChar;
	protected ComboBoxRecordDelimiter comboBoxRecordDelimiter;
	private Label label1;
	private Label label2;
	private Label label4;
	private EnumComboBox enumComboBoxParseDataPattern;
	private Label labelParseDataPattern;
	private GroupBox groupBox1;
	protected ComboBoxFieldDelimiter comboBoxArraySeparator;
	private Label label6;
	protected ComboBoxFieldDelimiter comboBoxFieldValueDelimiter;
	private Label label3;
	private Panel panel1;
	private Panel panelArrayValues;
	private Panel panelMultipleRecords;
	private Panel panelTextQualifier;
	private Panel panelFieldDelimiter;
	private Panel panel2;
	private CheckBox checkBoxFirstRowHeader;
	private Label label5;

	private void InitializeComponent()
	{
		label5 = new System.Windows.Forms.Label();
		comboBoxQuoteChar = new Selmerel.WindowsControls.ComboBoxQuoteChar();
		label4 = new System.Windows.Forms.Label();
		comboBoxFieldDelimiter = new Selmerel.WindowsControls.ComboBoxFieldDelimiter();
		label1 = new System.Windows.Forms.Label();
		comboBoxRecordDelimiter = new Selmerel.WindowsControls.ComboBoxRecordDelimiter();
		label2 = new System.Windows.Forms.Label();
		enumComboBoxParseDataPattern = new Selmerel.WindowsControls.EnumComboBox();
		labelParseDataPattern = new System.Windows.Forms.Label();
		groupBox1 = new System.Windows.Forms.GroupBox();
		panel1 = new System.Windows.Forms.Panel();
		panelArrayValues = new System.Windows.Forms.Panel();
		comboBoxArraySeparator = new Selmerel.WindowsControls.ComboBoxFieldDelimiter();
		label3 = new System.Windows.Forms.Label();
		label6 = new System.Windows.Forms.Label();
		comboBoxFieldValueDelimiter = new Selmerel.WindowsControls.ComboBoxFieldDelimiter();
		panelMultipleRecords = new System.Windows.Forms.Panel();
		checkBoxFirstRowHeader = new System.Windows.Forms.CheckBox();
		panelTextQualifier = new System.Windows.Forms.Panel();
		panelFieldDelimiter = new System.Windows.Forms.Panel();
		panel2 = new System.Windows.Forms.Panel();
		groupBox1.SuspendLayout();
		panel1.SuspendLayout();
		panelArrayValues.SuspendLayout();
		panelMultipleRecords.SuspendLayout();
		panelTextQualifier.SuspendLayout();
		panelFieldDelimiter.SuspendLayout();
		panel2.SuspendLayout();
		SuspendLayout();
		// 
		// label5
		// 
		label5.AutoEllipsis = true;
		label5.BackColor = System.Drawing.SystemColors.Window;
		label5.ForeColor = System.Drawing.Color.Gray;
		label5.Location = new System.Drawing.Point(3, 3);
		label5.Name = "label5";
		label5.Size = new System.Drawing.Size(502, 17);
		label5.TabIndex = 14;
		label5.Text = "(* Select an item from list or enter a field delimiter not in the list)";
		// 
		// comboBoxQuoteChar
		// 
		comboBoxQuoteChar.BackColor = System.Drawing.SystemColors.Window;
		comboBoxQuoteChar.FormattingEnabled = true;
		comboBoxQuoteChar.Location = new System.Drawing.Point(137, 5);
		comboBoxQuoteChar.Name = "comboBoxQuoteChar";
		comboBoxQuoteChar.Size = new System.Drawing.Size(143, 21);
		comboBoxQuoteChar.TabIndex = 3;
		// 
		// label4
		// 
		label4.AutoEllipsis = true;
		label4.BackColor = System.Drawing.SystemColors.Window;
		label4.Location = new System.Drawing.Point(3, 11);
		label4.Name = "label4";
		label4.Size = new System.Drawing.Size(128, 17);
		label4.TabIndex = 13;
		label4.Text = "Text Qualifier:";
		// 
		// comboBoxFieldDelimiter
		// 
		comboBoxFieldDelimiter.BackColor = System.Drawing.SystemColors.Window;
		comboBoxFieldDelimiter.Delimiter = "";
		comboBoxFieldDelimiter.FormattingEnabled = true;
		comboBoxFieldDelimiter.Location = new System.Drawing.Point(137, 5);
		comboBoxFieldDelimiter.Name = "comboBoxFieldDelimiter";
		comboBoxFieldDelimiter.Size = new System.Drawing.Size(143, 21);
		comboBoxFieldDelimiter.TabIndex = 2;
		// 
		// label1
		// 
		label1.AutoEllipsis = true;
		label1.BackColor = System.Drawing.SystemColors.Window;
		label1.Location = new System.Drawing.Point(3, 7);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(128, 17);
		label1.TabIndex = 11;
		label1.Text = "Field Delimiter*:";
		// 
		// comboBoxRecordDelimiter
		// 
		comboBoxRecordDelimiter.BackColor = System.Drawing.SystemColors.Window;
		comboBoxRecordDelimiter.FormattingEnabled = true;
		comboBoxRecordDelimiter.HasAutoDelimiterOtion = false;
		comboBoxRecordDelimiter.HasNoDelimiterOption = false;
		comboBoxRecordDelimiter.Location = new System.Drawing.Point(137, 5);
		comboBoxRecordDelimiter.Name = "comboBoxRecordDelimiter";
		comboBoxRecordDelimiter.Size = new System.Drawing.Size(143, 21);
		comboBoxRecordDelimiter.TabIndex = 4;
		// 
		// label2
		// 
		label2.AutoEllipsis = true;
		label2.BackColor = System.Drawing.SystemColors.Window;
		label2.Location = new System.Drawing.Point(3, 10);
		label2.Name = "label2";
		label2.Size = new System.Drawing.Size(128, 17);
		label2.TabIndex = 15;
		label2.Text = "Record Delimiter*:";
		// 
		// enumComboBoxParseDataPattern
		// 
		enumComboBoxParseDataPattern.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
		enumComboBoxParseDataPattern.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
		enumComboBoxParseDataPattern.BackColor = System.Drawing.SystemColors.Window;
		enumComboBoxParseDataPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		enumComboBoxParseDataPattern.FormattingEnabled = true;
		enumComboBoxParseDataPattern.Location = new System.Drawing.Point(154, 15);
		enumComboBoxParseDataPattern.Name = "enumComboBoxParseDataPattern";
		enumComboBoxParseDataPattern.Size = new System.Drawing.Size(143, 21);
		enumComboBoxParseDataPattern.TabIndex = 1;
		enumComboBoxParseDataPattern.SelectedIndexChanged += enumComboBoxParseDataPattern_SelectedIndexChanged;
		// 
		// labelParseDataPattern
		// 
		labelParseDataPattern.AutoEllipsis = true;
		labelParseDataPattern.BackColor = System.Drawing.SystemColors.Window;
		labelParseDataPattern.Location = new System.Drawing.Point(15, 15);
		labelParseDataPattern.Name = "labelParseDataPattern";
		labelParseDataPattern.Size = new System.Drawing.Size(133, 23);
		labelParseDataPattern.TabIndex = 20;
		labelParseDataPattern.Text = "Parse Data Pattern:";
		// 
		// groupBox1
		// 
		groupBox1.BackColor = System.Drawing.SystemColors.Window;
		groupBox1.Controls.Add(panel1);
		groupBox1.Controls.Add(panelArrayValues);
		groupBox1.Controls.Add(panelMultipleRecords);
		groupBox1.Controls.Add(panelTextQualifier);
		groupBox1.Controls.Add(panelFieldDelimiter);
		groupBox1.Location = new System.Drawing.Point(14, 40);
		groupBox1.Name = "groupBox1";
		groupBox1.Size = new System.Drawing.Size(535, 237);
		groupBox1.TabIndex = 21;
		groupBox1.TabStop = false;
		// 
		// panel1
		// 
		panel1.BackColor = System.Drawing.SystemColors.Window;
		panel1.Controls.Add(label5);
		panel1.Dock = System.Windows.Forms.DockStyle.Top;
		panel1.Location = new System.Drawing.Point(3, 190);
		panel1.Name = "panel1";
		panel1.Size = new System.Drawing.Size(529, 30);
		panel1.TabIndex = 24;
		// 
		// panelArrayValues
		// 
		panelArrayValues.BackColor = System.Drawing.SystemColors.Window;
		panelArrayValues.Controls.Add(comboBoxArraySeparator);
		panelArrayValues.Controls.Add(label3);
		panelArrayValues.Controls.Add(label6);
		panelArrayValues.Controls.Add(comboBoxFieldValueDelimiter);
		panelArrayValues.Dock = System.Windows.Forms.DockStyle.Top;
		panelArrayValues.Location = new System.Drawing.Point(3, 132);
		panelArrayValues.Name = "panelArrayValues";
		panelArrayValues.Size = new System.Drawing.Size(529, 58);
		panelArrayValues.TabIndex = 23;
		// 
		// comboBoxArraySeparator
		// 
		comboBoxArraySeparator.BackColor = System.Drawing.SystemColors.Window;
		comboBoxArraySeparator.Delimiter = "";
		comboBoxArraySeparator.FormattingEnabled = true;
		comboBoxArraySeparator.Location = new System.Drawing.Point(137, 33);
		comboBoxArraySeparator.Name = "comboBoxArraySeparator";
		comboBoxArraySeparator.Size = new System.Drawing.Size(143, 21);
		comboBoxArraySeparator.TabIndex = 7;
		comboBoxArraySeparator.SelectedIndexChanged += comboBoxArraySeparator_SelectedIndexChanged;
		// 
		// label3
		// 
		label3.AutoEllipsis = true;
		label3.BackColor = System.Drawing.SystemColors.Window;
		label3.Location = new System.Drawing.Point(3, 8);
		label3.Name = "label3";
		label3.Size = new System.Drawing.Size(128, 17);
		label3.TabIndex = 18;
		label3.Text = "Field Value Delimiter*:";
		// 
		// label6
		// 
		label6.AutoEllipsis = true;
		label6.BackColor = System.Drawing.SystemColors.Window;
		label6.Location = new System.Drawing.Point(3, 38);
		label6.Name = "label6";
		label6.Size = new System.Drawing.Size(128, 17);
		label6.TabIndex = 20;
		label6.Text = "Array Separator*:";
		// 
		// comboBoxFieldValueDelimiter
		// 
		comboBoxFieldValueDelimiter.BackColor = System.Drawing.SystemColors.Window;
		comboBoxFieldValueDelimiter.Delimiter = "";
		comboBoxFieldValueDelimiter.FormattingEnabled = true;
		comboBoxFieldValueDelimiter.Location = new System.Drawing.Point(137, 4);
		comboBoxFieldValueDelimiter.Name = "comboBoxFieldValueDelimiter";
		comboBoxFieldValueDelimiter.Size = new System.Drawing.Size(143, 21);
		comboBoxFieldValueDelimiter.TabIndex = 6;
		comboBoxFieldValueDelimiter.SelectedIndexChanged += comboBoxFieldValueDelimiter_SelectedIndexChanged;
		// 
		// panelMultipleRecords
		// 
		panelMultipleRecords.BackColor = System.Drawing.SystemColors.Window;
		panelMultipleRecords.Controls.Add(label2);
		panelMultipleRecords.Controls.Add(comboBoxRecordDelimiter);
		panelMultipleRecords.Controls.Add(checkBoxFirstRowHeader);
		panelMultipleRecords.Dock = System.Windows.Forms.DockStyle.Top;
		panelMultipleRecords.Location = new System.Drawing.Point(3, 78);
		panelMultipleRecords.Name = "panelMultipleRecords";
		panelMultipleRecords.Size = new System.Drawing.Size(529, 54);
		panelMultipleRecords.TabIndex = 23;
		// 
		// checkBoxFirstRowHeader
		// 
		checkBoxFirstRowHeader.AutoEllipsis = true;
		checkBoxFirstRowHeader.BackColor = System.Drawing.SystemColors.Window;
		checkBoxFirstRowHeader.Location = new System.Drawing.Point(137, 33);
		checkBoxFirstRowHeader.Name = "checkBoxFirstRowHeader";
		checkBoxFirstRowHeader.Size = new System.Drawing.Size(204, 21);
		checkBoxFirstRowHeader.TabIndex = 5;
		checkBoxFirstRowHeader.Text = "First Row Contains Header";
		checkBoxFirstRowHeader.UseVisualStyleBackColor = false;
		// 
		// panelTextQualifier
		// 
		panelTextQualifier.BackColor = System.Drawing.SystemColors.Window;
		panelTextQualifier.Controls.Add(label4);
		panelTextQualifier.Controls.Add(comboBoxQuoteChar);
		panelTextQualifier.Dock = System.Windows.Forms.DockStyle.Top;
		panelTextQualifier.Location = new System.Drawing.Point(3, 47);
		panelTextQualifier.Name = "panelTextQualifier";
		panelTextQualifier.Size = new System.Drawing.Size(529, 31);
		panelTextQualifier.TabIndex = 23;
		// 
		// panelFieldDelimiter
		// 
		panelFieldDelimiter.BackColor = System.Drawing.SystemColors.Window;
		panelFieldDelimiter.Controls.Add(label1);
		panelFieldDelimiter.Controls.Add(comboBoxFieldDelimiter);
		panelFieldDelimiter.Dock = System.Windows.Forms.DockStyle.Top;
		panelFieldDelimiter.Location = new System.Drawing.Point(3, 16);
		panelFieldDelimiter.Name = "panelFieldDelimiter";
		panelFieldDelimiter.Size = new System.Drawing.Size(529, 31);
		panelFieldDelimiter.TabIndex = 22;
		// 
		// panel2
		// 
		panel2.Controls.Add(groupBox1);
		panel2.Controls.Add(labelParseDataPattern);
		panel2.Controls.Add(enumComboBoxParseDataPattern);
		panel2.Dock = System.Windows.Forms.DockStyle.Fill;
		panel2.Location = new System.Drawing.Point(0, 0);
		panel2.Name = "panel2";
		panel2.Size = new System.Drawing.Size(566, 300);
		panel2.TabIndex = 22;
		panel2.SizeChanged += panel2_SizeChanged;
		// 
		// DelimitedParserOptionsEditor
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		Controls.Add(panel2);
		Margin = new System.Windows.Forms.Padding(4);
		Name = "DelimitedParserOptionsEditor";
		Size = new System.Drawing.Size(566, 300);
		groupBox1.ResumeLayout(false);
		panel1.ResumeLayout(false);
		panelArrayValues.ResumeLayout(false);
		panelMultipleRecords.ResumeLayout(false);
		panelTextQualifier.ResumeLayout(false);
		panelFieldDelimiter.ResumeLayout(false);
		panel2.ResumeLayout(false);
		ResumeLayout(false);

	}

	#endregion

	/// <summary>
	/// Calls the base first, then replaces the designer's English texts with localized strings.
	/// </summary>
	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		label5.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_label5_Text;
		label4.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_label4_Text;
		label1.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_label1_Text;
		label2.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_label2_Text;
		checkBoxFirstRowHeader.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_checkBoxFirstRowHeader_Text;
		labelParseDataPattern.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_labelParseDataPattern_Text;
		label6.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_label6_Text;
		label3.Text = Localization.Localizable.Controls.DelimitedParserOptionsEditor_label3_Text;
	}

	/// <summary>
	/// Keeps the group box in step with the control's size. For example, a 566 by 300 control gives
	/// a group box of 541 by 250.
	/// </summary>
	private void panel2_SizeChanged(object sender, EventArgs e)
	{
		groupBox1.Width = Width - 25;
		groupBox1.Height = Height - 50;
	}
}
