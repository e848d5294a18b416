/*
 * A WinForms editor panel that shows the settings of an apply-to-all dataflow item and writes the
 * user's edits back to it. RefreshView copies every stored setting into the checkboxes, text
 * boxes, search-mode radio buttons, the alpha-case combo and the expression box. Each control's
 * change handler then writes its single value back to the item. A shared _ModifiedByRefresh flag
 * is raised for the whole of RefreshView, so handlers fired while the controls are being filled
 * return without writing. RefreshEnabledControls derives the enabled and visible state of the
 * dependent controls from the current checks; it runs after a refresh and after the edits that
 * affect it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Interpreter = Selmerel.RulesEngine.NetInterpreter;

namespace Selmerel.Transfer.Wizards
{
	/// <summary>
	/// The item being edited is the base class's Action, seen here only through the _ItemData cast.
	/// </summary>
	public class ApplyToAllSettingsControl : BaseDataFlowItemEditorControl
	{
		private GroupBox groupBoxReplaceNulls;
		private CheckBox checkBoxReplaceNullStringsWithBlanks;
		private CheckBox checkBoxReplaceNullNumericsWithZeros;
		private GroupBox groupBoxRemoveCharacters;
		private CheckBox checkBoxRemoveTabsAndLineBreaks;
		private CheckBox checkBoxRemoveLeadingAndTrailingWhitespaces;
		private CheckBox checkBoxRemoveDuplicateWhitespaces;
		private CheckBox checkBoxRemoveAllWhitespaces;
		private CheckBox checkBoxRemoveLetters;
		private CheckBox checkBoxRemoveDigits;
		private CheckBox checkBoxSpecifiedCharacters;
		private CheckBox checkBoxRemovePunctuationCharacters;
		private GroupBox groupBoxModifyData;
		private CheckBox checkBoxRunExpressionOnAllFields;
		private Label labelReplace;
		private CheckBox checkBoxFindReplaceString;
		private Label labelFind;
		private GroupBox groupBoxCase;
		private EnumComboBox enumComboBoxAlphaCase;
		private Label labelAlphaCase;
		private RichTextBox richTextBox2;
		private Label label2;
		private TextBox textBoxFind;
		private TextBox textBoxRemoveCharacters;
		private TextBox textBoxReplace;
		private ExpressionBox expressionBox1;
		private RadioButton radioButtonSearchRegex;
		private GroupBox groupBoxSearchMode;
		private RadioButton radioButtonSearchExtended;
		private RadioButton radioButtonSearchNormal;
		private CheckBox checkBoxIsFindCaseSensitive;
		private Label label1;
		private CollapsibleGroupBox collapsibleGroupBoxFindAndReplace;
		private FlowLayoutPanel flowLayoutPanel1;
		private Label labelSpecifiedCharacters;

		/// <summary>
		/// A direct cast, so any Action of another type throws InvalidCastException in every
		/// handler and in RefreshView; if Action is null, the member access that follows throws
		/// instead.
		/// </summary>
		private DataflowItemDataApplyToAll _ItemData => (DataflowItemDataApplyToAll)Action;

		public ApplyToAllSettingsControl()
		{
			InitializeComponent();
			// Binds the combo to AlphaCase, the enum that the combo handler casts CurrentEnumValue
			// back to when storing ModifyAlphaCase.
			enumComboBoxAlphaCase.EnumType = typeof(AlphaCase);

			// This event is subscribed here rather than in InitializeComponent, like the others,
			// but it follows the same write-back pattern.
			expressionBox1.ExpressionChanged += ExpressionBox1_ExpressionChanged;
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			// While this is true, every handler returns at once, so the Checked and Text
			// assignments below do not write half-loaded control values back into the item.
			_ModifiedByRefresh = true;
            
			checkBoxReplaceNullStringsWithBlanks.Checked = _ItemData.ReplaceNullStringsWithBlanks;
			checkBoxReplaceNullNumericsWithZeros.Checked = _ItemData.ReplaceNullNumericsWithZeros;

			checkBoxRemoveLeadingAndTrailingWhitespaces.Checked = _ItemData.RemoveLeadingAndTrailingWhitespaces;
			checkBoxRemoveTabsAndLineBreaks.Checked = _ItemData.RemoveTabsAndLineBreaks;
			checkBoxRemoveDuplicateWhitespaces.Checked = _ItemData.RemoveDuplicateWhitespaces;
			checkBoxRemoveAllWhitespaces.Checked = _ItemData.RemoveAllWhitespaces;

			checkBoxRemoveLetters.Checked = _ItemData.RemoveLetters;
			checkBoxRemoveDigits.Checked = _ItemData.RemoveDigits;
			checkBoxRemovePunctuationCharacters.Checked = _ItemData.RemovePunctuationCharacters;
			checkBoxSpecifiedCharacters.Checked = _ItemData.RemoveSpecifiedCharacters;
			textBoxRemoveCharacters.Text = _ItemData.CharactersToRemove;

			checkBoxRunExpressionOnAllFields.Checked = _ItemData.RunExpressionOnAllFields;

			checkBoxFindReplaceString.Checked = _ItemData.FindReplaceString;
			checkBoxIsFindCaseSensitive.Checked = _ItemData.IsFindCaseSensitive;
			textBoxFind.Text = _ItemData.FindString;
			textBoxReplace.Text = _ItemData.ReplaceString;

			// Only these three enum values select a radio button; any other value leaves the
			// current selection untouched.
			if(_ItemData.FindAndReplaceSearchMode == SearchMode.Normal)
			{
				radioButtonSearchNormal.Checked = true;
			}
			else if(_ItemData.FindAndReplaceSearchMode == SearchMode.Extended)
			{
				radioButtonSearchExtended.Checked = true;
			}
			else if(_ItemData.FindAndReplaceSearchMode == SearchMode.Regex)
			{
				radioButtonSearchRegex.Checked = true;
			}

			// Unlike _ItemData, the as-cast yields a null interpreter instead of throwing. The
			// interpreter is assigned before Text, so the stored expression is loaded into a box
			// that already has it.
			var interpreter = (Action as DataflowItemDataApplyToAll)?.CreateSingleFieldInterpreter(DesignerContext);
			expressionBox1.Interpreter = interpreter;

			expressionBox1.Text = _ItemData.Expression;

			enumComboBoxAlphaCase.CurrentEnumValue = _ItemData.ModifyAlphaCase;

			// Called explicitly because the handlers that normally call it returned early under
			// the flag.
			RefreshEnabledControls();

			// From here on, user edits write through to the item.
			_ModifiedByRefresh = false;
		}

		private void RefreshEnabledControls()
		{
			// The chained assignment gives all five controls the find/replace checkbox state. The
			// Match case checkbox sits inside groupBoxSearchMode, so it is disabled along with it.
			textBoxFind.Enabled = textBoxReplace.Enabled = labelFind.Enabled = labelReplace.Enabled =
				groupBoxSearchMode.Enabled = checkBoxFindReplaceString.Checked;

			// Match case shows only in Normal mode; hiding it leaves the stored
			// IsFindCaseSensitive value unchanged.
			checkBoxIsFindCaseSensitive.Visible = radioButtonSearchNormal.Checked;

			expressionBox1.Enabled = checkBoxRunExpressionOnAllFields.Checked;

			// Checking All whitespaces disables the three narrower whitespace options; their
			// checks and stored values stay as they were.
			checkBoxRemoveLeadingAndTrailingWhitespaces.Enabled =
				checkBoxRemoveTabsAndLineBreaks.Enabled =
					checkBoxRemoveDuplicateWhitespaces.Enabled = !checkBoxRemoveAllWhitespaces.Checked;

			// The character list and its comma hint show only while Specified characters is
			// checked.
			textBoxRemoveCharacters.Visible = labelSpecifiedCharacters.Visible = checkBoxSpecifiedCharacters.Checked;
		}

		/// <summary>
		/// Only the handlers whose checkbox drives other controls call RefreshEnabledControls.
		/// These are find/replace, run expression, all whitespaces, specified characters and the
		/// Normal search mode radio button.
		/// </summary>
		private void checkBoxFindReplaceString_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.FindReplaceString = checkBoxFindReplaceString.Checked;

			RefreshEnabledControls();
		}

		private void checkBoxRunExpressionOnAllFields_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RunExpressionOnAllFields = checkBoxRunExpressionOnAllFields.Checked;

			RefreshEnabledControls();
		}

		private void checkBoxRemoveAllWhitespaces_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveAllWhitespaces = checkBoxRemoveAllWhitespaces.Checked;

			RefreshEnabledControls();
		}

		private void checkBoxRemoveLeadingAndTrailingWhitespaces_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveLeadingAndTrailingWhitespaces = checkBoxRemoveLeadingAndTrailingWhitespaces.Checked;
		}

		private void checkBoxRemoveTabsAndLineBreaks_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveTabsAndLineBreaks = checkBoxRemoveTabsAndLineBreaks.Checked;
		}

		private void checkBoxRemoveDuplicateWhitespaces_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveDuplicateWhitespaces = checkBoxRemoveDuplicateWhitespaces.Checked;
		}

		private void checkBoxRemoveLetters_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveLetters = checkBoxRemoveLetters.Checked;
		}

		private void checkBoxRemoveDigits_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveDigits = checkBoxRemoveDigits.Checked;
		}

		private void checkBoxRemovePunctuationCharacters_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemovePunctuationCharacters = checkBoxRemovePunctuationCharacters.Checked;
		}

		private void checkBoxSpecifiedCharacters_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.RemoveSpecifiedCharacters = checkBoxSpecifiedCharacters.Checked;


			RefreshEnabledControls();
		}

		private void checkBoxReplaceNullStringsWithBlanks_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.ReplaceNullStringsWithBlanks = checkBoxReplaceNullStringsWithBlanks.Checked;
		}

		private void checkBoxReplaceNullNumericsWithZeros_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.ReplaceNullNumericsWithZeros = checkBoxReplaceNullNumericsWithZeros.Checked;
		}

		/// <summary>
		/// The name says enumComboBox1, but InitializeComponent wires it to enumComboBoxAlphaCase.
		/// </summary>
		private void enumComboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.ModifyAlphaCase = (AlphaCase)enumComboBoxAlphaCase.CurrentEnumValue;
		}

		private void textBoxFind_TextChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.FindString = textBoxFind.Text;
		}

		private void textBoxReplace_TextChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.ReplaceString = textBoxReplace.Text;
		}

		/// <summary>
		/// CheckedChanged fires when Normal gains and when it loses its check. This handler ignores
		/// Checked and writes Normal either time, and a later event from the newly checked button
		/// overwrites that value. Because every mode change enters or leaves Normal, refreshing
		/// here alone keeps Match case visibility current.
		/// </summary>
		private void radioButtonSearchNormal_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.FindAndReplaceSearchMode = SearchMode.Normal;

			RefreshEnabledControls();
		}

		private void radioButtonSearchExtended_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.FindAndReplaceSearchMode = SearchMode.Extended;
		}

		private void radioButtonSearchRegex_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.FindAndReplaceSearchMode = SearchMode.Regex;
		}

		/// <summary>
		/// Stores the box's Text rather than a parsed form; an empty expression is stored as-is.
		/// </summary>
		private void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.Expression = expressionBox1.Text;
		}

		private void checkBoxIsFindCaseSensitive_CheckedChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.IsFindCaseSensitive = checkBoxIsFindCaseSensitive.Checked;
		}

		private void textBoxRemoveCharacters_TextChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
			{
				return;
			}

			_ItemData.CharactersToRemove = textBoxRemoveCharacters.Text;
		}

		/// <summary>
		/// The designer container is disposed only on explicit disposal, then the base disposes the
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and stacks the five group boxes top-down in flowLayoutPanel1. It
		/// also subscribes each checkbox, radio button, single-line text box and the combo to its
		/// handler; richTextBox2 gets no handler. Layout is suspended while the children are added
		/// and resumed at the end.
		/// </summary>
		private void InitializeComponent()
		{
			flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			groupBoxRemoveCharacters = new System.Windows.Forms.GroupBox();
			labelSpecifiedCharacters = new System.Windows.Forms.Label();
			textBoxRemoveCharacters = new System.Windows.Forms.TextBox();
			checkBoxSpecifiedCharacters = new System.Windows.Forms.CheckBox();
			checkBoxRemovePunctuationCharacters = new System.Windows.Forms.CheckBox();
			checkBoxRemoveDigits = new System.Windows.Forms.CheckBox();
			checkBoxRemoveLetters = new System.Windows.Forms.CheckBox();
			checkBoxRemoveAllWhitespaces = new System.Windows.Forms.CheckBox();
			checkBoxRemoveDuplicateWhitespaces = new System.Windows.Forms.CheckBox();
			checkBoxRemoveTabsAndLineBreaks = new System.Windows.Forms.CheckBox();
			checkBoxRemoveLeadingAndTrailingWhitespaces = new System.Windows.Forms.CheckBox();
			groupBoxReplaceNulls = new System.Windows.Forms.GroupBox();
			checkBoxReplaceNullNumericsWithZeros = new System.Windows.Forms.CheckBox();
			checkBoxReplaceNullStringsWithBlanks = new System.Windows.Forms.CheckBox();
			collapsibleGroupBoxFindAndReplace = new CollapsibleGroupBox();
			checkBoxFindReplaceString = new System.Windows.Forms.CheckBox();
			labelFind = new System.Windows.Forms.Label();
			groupBoxSearchMode = new System.Windows.Forms.GroupBox();
			checkBoxIsFindCaseSensitive = new System.Windows.Forms.CheckBox();
			label1 = new System.Windows.Forms.Label();
			radioButtonSearchExtended = new System.Windows.Forms.RadioButton();
			radioButtonSearchRegex = new System.Windows.Forms.RadioButton();
			radioButtonSearchNormal = new System.Windows.Forms.RadioButton();
			labelReplace = new System.Windows.Forms.Label();
			textBoxReplace = new System.Windows.Forms.TextBox();
			textBoxFind = new System.Windows.Forms.TextBox();
			groupBoxCase = new System.Windows.Forms.GroupBox();
			enumComboBoxAlphaCase = new EnumComboBox();
			labelAlphaCase = new System.Windows.Forms.Label();
			richTextBox2 = new System.Windows.Forms.RichTextBox();
			label2 = new System.Windows.Forms.Label();
			groupBoxModifyData = new System.Windows.Forms.GroupBox();
			expressionBox1 = new ExpressionBox();
			checkBoxRunExpressionOnAllFields = new System.Windows.Forms.CheckBox();
			flowLayoutPanel1.SuspendLayout();
			groupBoxRemoveCharacters.SuspendLayout();
			groupBoxReplaceNulls.SuspendLayout();
			collapsibleGroupBoxFindAndReplace.SuspendLayout();
			groupBoxSearchMode.SuspendLayout();
			groupBoxCase.SuspendLayout();
			groupBoxModifyData.SuspendLayout();
			SuspendLayout();
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.AutoSize = true;
			flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
			flowLayoutPanel1.Controls.Add(groupBoxRemoveCharacters);
			flowLayoutPanel1.Controls.Add(groupBoxReplaceNulls);
			flowLayoutPanel1.Controls.Add(collapsibleGroupBoxFindAndReplace);
			flowLayoutPanel1.Controls.Add(groupBoxCase);
			flowLayoutPanel1.Controls.Add(groupBoxModifyData);
			flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(505, 562);
			flowLayoutPanel1.TabIndex = 10;
			// 
			// groupBoxRemoveCharacters
			// 
			groupBoxRemoveCharacters.BackColor = System.Drawing.SystemColors.Window;
			groupBoxRemoveCharacters.Controls.Add(labelSpecifiedCharacters);
			groupBoxRemoveCharacters.Controls.Add(textBoxRemoveCharacters);
			groupBoxRemoveCharacters.Controls.Add(checkBoxSpecifiedCharacters);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemovePunctuationCharacters);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemoveDigits);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemoveLetters);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemoveAllWhitespaces);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemoveDuplicateWhitespaces);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemoveTabsAndLineBreaks);
			groupBoxRemoveCharacters.Controls.Add(checkBoxRemoveLeadingAndTrailingWhitespaces);
			groupBoxRemoveCharacters.Location = new System.Drawing.Point(3, 3);
			groupBoxRemoveCharacters.Name = "groupBoxRemoveCharacters";
			groupBoxRemoveCharacters.Size = new System.Drawing.Size(499, 133);
			groupBoxRemoveCharacters.TabIndex = 0;
			groupBoxRemoveCharacters.TabStop = false;
			groupBoxRemoveCharacters.Text = "Remove";
			// 
			// labelSpecifiedCharacters
			// 
			labelSpecifiedCharacters.AutoSize = true;
			labelSpecifiedCharacters.BackColor = System.Drawing.SystemColors.Window;
			labelSpecifiedCharacters.ForeColor = System.Drawing.SystemColors.GrayText;
			labelSpecifiedCharacters.Location = new System.Drawing.Point(236, 112);
			labelSpecifiedCharacters.Name = "labelSpecifiedCharacters";
			labelSpecifiedCharacters.Size = new System.Drawing.Size(235, 13);
			labelSpecifiedCharacters.TabIndex = 9;
			labelSpecifiedCharacters.Text = "(Enter multiple characters separated by commas)";
			// 
			// textBoxRemoveCharacters
			// 
			textBoxRemoveCharacters.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			textBoxRemoveCharacters.BackColor = System.Drawing.SystemColors.Window;
			textBoxRemoveCharacters.Location = new System.Drawing.Point(347, 89);
			textBoxRemoveCharacters.Name = "textBoxRemoveCharacters";
			textBoxRemoveCharacters.Size = new System.Drawing.Size(133, 20);
			textBoxRemoveCharacters.TabIndex = 8;
			textBoxRemoveCharacters.TextChanged += new System.EventHandler(textBoxRemoveCharacters_TextChanged);
			// 
			// checkBoxSpecifiedCharacters
			// 
			checkBoxSpecifiedCharacters.AutoSize = true;
			checkBoxSpecifiedCharacters.BackColor = System.Drawing.SystemColors.Window;
			checkBoxSpecifiedCharacters.Location = new System.Drawing.Point(217, 91);
			checkBoxSpecifiedCharacters.Name = "checkBoxSpecifiedCharacters";
			checkBoxSpecifiedCharacters.Size = new System.Drawing.Size(123, 17);
			checkBoxSpecifiedCharacters.TabIndex = 7;
			checkBoxSpecifiedCharacters.Text = "Specified characters";
			checkBoxSpecifiedCharacters.UseVisualStyleBackColor = false;
			checkBoxSpecifiedCharacters.CheckedChanged += new System.EventHandler(checkBoxSpecifiedCharacters_CheckedChanged);
			// 
			// checkBoxRemovePunctuationCharacters
			// 
			checkBoxRemovePunctuationCharacters.AutoSize = true;
			checkBoxRemovePunctuationCharacters.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemovePunctuationCharacters.Location = new System.Drawing.Point(217, 68);
			checkBoxRemovePunctuationCharacters.Name = "checkBoxRemovePunctuationCharacters";
			checkBoxRemovePunctuationCharacters.Size = new System.Drawing.Size(83, 17);
			checkBoxRemovePunctuationCharacters.TabIndex = 6;
			checkBoxRemovePunctuationCharacters.Text = "Punctuation";
			checkBoxRemovePunctuationCharacters.UseVisualStyleBackColor = false;
			checkBoxRemovePunctuationCharacters.CheckedChanged += new System.EventHandler(checkBoxRemovePunctuationCharacters_CheckedChanged);
			// 
			// checkBoxRemoveDigits
			// 
			checkBoxRemoveDigits.AutoSize = true;
			checkBoxRemoveDigits.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemoveDigits.Location = new System.Drawing.Point(217, 45);
			checkBoxRemoveDigits.Name = "checkBoxRemoveDigits";
			checkBoxRemoveDigits.Size = new System.Drawing.Size(52, 17);
			checkBoxRemoveDigits.TabIndex = 5;
			checkBoxRemoveDigits.Text = "Digits";
			checkBoxRemoveDigits.UseVisualStyleBackColor = false;
			checkBoxRemoveDigits.CheckedChanged += new System.EventHandler(checkBoxRemoveDigits_CheckedChanged);
			// 
			// checkBoxRemoveLetters
			// 
			checkBoxRemoveLetters.AutoSize = true;
			checkBoxRemoveLetters.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemoveLetters.Location = new System.Drawing.Point(217, 22);
			checkBoxRemoveLetters.Name = "checkBoxRemoveLetters";
			checkBoxRemoveLetters.Size = new System.Drawing.Size(58, 17);
			checkBoxRemoveLetters.TabIndex = 4;
			checkBoxRemoveLetters.Text = "Letters";
			checkBoxRemoveLetters.UseVisualStyleBackColor = false;
			checkBoxRemoveLetters.CheckedChanged += new System.EventHandler(checkBoxRemoveLetters_CheckedChanged);
			// 
			// checkBoxRemoveAllWhitespaces
			// 
			checkBoxRemoveAllWhitespaces.AutoSize = true;
			checkBoxRemoveAllWhitespaces.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemoveAllWhitespaces.Location = new System.Drawing.Point(11, 22);
			checkBoxRemoveAllWhitespaces.Name = "checkBoxRemoveAllWhitespaces";
			checkBoxRemoveAllWhitespaces.Size = new System.Drawing.Size(99, 17);
			checkBoxRemoveAllWhitespaces.TabIndex = 0;
			checkBoxRemoveAllWhitespaces.Text = "All whitespaces";
			checkBoxRemoveAllWhitespaces.UseVisualStyleBackColor = false;
			checkBoxRemoveAllWhitespaces.CheckedChanged += new System.EventHandler(checkBoxRemoveAllWhitespaces_CheckedChanged);
			// 
			// checkBoxRemoveDuplicateWhitespaces
			// 
			checkBoxRemoveDuplicateWhitespaces.AutoSize = true;
			checkBoxRemoveDuplicateWhitespaces.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemoveDuplicateWhitespaces.Location = new System.Drawing.Point(11, 91);
			checkBoxRemoveDuplicateWhitespaces.Name = "checkBoxRemoveDuplicateWhitespaces";
			checkBoxRemoveDuplicateWhitespaces.Size = new System.Drawing.Size(133, 17);
			checkBoxRemoveDuplicateWhitespaces.TabIndex = 3;
			checkBoxRemoveDuplicateWhitespaces.Text = "Duplicate whitespaces";
			checkBoxRemoveDuplicateWhitespaces.UseVisualStyleBackColor = false;
			checkBoxRemoveDuplicateWhitespaces.CheckedChanged += new System.EventHandler(checkBoxRemoveDuplicateWhitespaces_CheckedChanged);
			// 
			// checkBoxRemoveTabsAndLineBreaks
			// 
			checkBoxRemoveTabsAndLineBreaks.AutoSize = true;
			checkBoxRemoveTabsAndLineBreaks.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemoveTabsAndLineBreaks.Location = new System.Drawing.Point(11, 68);
			checkBoxRemoveTabsAndLineBreaks.Name = "checkBoxRemoveTabsAndLineBreaks";
			checkBoxRemoveTabsAndLineBreaks.Size = new System.Drawing.Size(125, 17);
			checkBoxRemoveTabsAndLineBreaks.TabIndex = 2;
			checkBoxRemoveTabsAndLineBreaks.Text = "Tabs and line breaks";
			checkBoxRemoveTabsAndLineBreaks.UseVisualStyleBackColor = false;
			checkBoxRemoveTabsAndLineBreaks.CheckedChanged += new System.EventHandler(checkBoxRemoveTabsAndLineBreaks_CheckedChanged);
			// 
			// checkBoxRemoveLeadingAndTrailingWhitespaces
			// 
			checkBoxRemoveLeadingAndTrailingWhitespaces.AutoSize = true;
			checkBoxRemoveLeadingAndTrailingWhitespaces.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRemoveLeadingAndTrailingWhitespaces.Location = new System.Drawing.Point(11, 45);
			checkBoxRemoveLeadingAndTrailingWhitespaces.Name = "checkBoxRemoveLeadingAndTrailingWhitespaces";
			checkBoxRemoveLeadingAndTrailingWhitespaces.Size = new System.Drawing.Size(180, 17);
			checkBoxRemoveLeadingAndTrailingWhitespaces.TabIndex = 1;
			checkBoxRemoveLeadingAndTrailingWhitespaces.Text = "Leading and trailing whitespaces";
			checkBoxRemoveLeadingAndTrailingWhitespaces.UseVisualStyleBackColor = false;
			checkBoxRemoveLeadingAndTrailingWhitespaces.CheckedChanged += new System.EventHandler(checkBoxRemoveLeadingAndTrailingWhitespaces_CheckedChanged);
			// 
			// groupBoxReplaceNulls
			// 
			groupBoxReplaceNulls.BackColor = System.Drawing.SystemColors.Window;
			groupBoxReplaceNulls.Controls.Add(checkBoxReplaceNullNumericsWithZeros);
			groupBoxReplaceNulls.Controls.Add(checkBoxReplaceNullStringsWithBlanks);
			groupBoxReplaceNulls.Location = new System.Drawing.Point(3, 142);
			groupBoxReplaceNulls.Name = "groupBoxReplaceNulls";
			groupBoxReplaceNulls.Size = new System.Drawing.Size(499, 51);
			groupBoxReplaceNulls.TabIndex = 1;
			groupBoxReplaceNulls.TabStop = false;
			groupBoxReplaceNulls.Text = "Replace Nulls";
			// 
			// checkBoxReplaceNullNumericsWithZeros
			// 
			checkBoxReplaceNullNumericsWithZeros.AutoSize = true;
			checkBoxReplaceNullNumericsWithZeros.BackColor = System.Drawing.SystemColors.Window;
			checkBoxReplaceNullNumericsWithZeros.Location = new System.Drawing.Point(217, 22);
			checkBoxReplaceNullNumericsWithZeros.Name = "checkBoxReplaceNullNumericsWithZeros";
			checkBoxReplaceNullNumericsWithZeros.Size = new System.Drawing.Size(139, 17);
			checkBoxReplaceNullNumericsWithZeros.TabIndex = 1;
			checkBoxReplaceNullNumericsWithZeros.Text = "Null numerics with zeros";
			checkBoxReplaceNullNumericsWithZeros.UseVisualStyleBackColor = false;
			checkBoxReplaceNullNumericsWithZeros.CheckedChanged += new System.EventHandler(checkBoxReplaceNullNumericsWithZeros_CheckedChanged);
			// 
			// checkBoxReplaceNullStringsWithBlanks
			// 
			checkBoxReplaceNullStringsWithBlanks.AutoSize = true;
			checkBoxReplaceNullStringsWithBlanks.BackColor = System.Drawing.SystemColors.Window;
			checkBoxReplaceNullStringsWithBlanks.Location = new System.Drawing.Point(11, 22);
			checkBoxReplaceNullStringsWithBlanks.Name = "checkBoxReplaceNullStringsWithBlanks";
			checkBoxReplaceNullStringsWithBlanks.Size = new System.Drawing.Size(133, 17);
			checkBoxReplaceNullStringsWithBlanks.TabIndex = 0;
			checkBoxReplaceNullStringsWithBlanks.Text = "Null strings with blanks";
			checkBoxReplaceNullStringsWithBlanks.UseVisualStyleBackColor = false;
			checkBoxReplaceNullStringsWithBlanks.CheckedChanged += new System.EventHandler(checkBoxReplaceNullStringsWithBlanks_CheckedChanged);
			// 
			// collapsibleGroupBoxFindAndReplace
			// 
			collapsibleGroupBoxFindAndReplace.BackColor = System.Drawing.SystemColors.Window;
			collapsibleGroupBoxFindAndReplace.Controls.Add(checkBoxFindReplaceString);
			collapsibleGroupBoxFindAndReplace.Controls.Add(labelFind);
			collapsibleGroupBoxFindAndReplace.Controls.Add(groupBoxSearchMode);
			collapsibleGroupBoxFindAndReplace.Controls.Add(labelReplace);
			collapsibleGroupBoxFindAndReplace.Controls.Add(textBoxReplace);
			collapsibleGroupBoxFindAndReplace.Controls.Add(textBoxFind);
			collapsibleGroupBoxFindAndReplace.Location = new System.Drawing.Point(3, 199);
			collapsibleGroupBoxFindAndReplace.Name = "collapsibleGroupBoxFindAndReplace";
			collapsibleGroupBoxFindAndReplace.RestoreSizeForCollapse = new System.Drawing.Size(0, 0);
			collapsibleGroupBoxFindAndReplace.Size = new System.Drawing.Size(499, 189);
			collapsibleGroupBoxFindAndReplace.TabIndex = 9;
			collapsibleGroupBoxFindAndReplace.TabStop = false;
			collapsibleGroupBoxFindAndReplace.Text = "Find and Replace";
			// 
			// checkBoxFindReplaceString
			// 
			checkBoxFindReplaceString.AutoSize = true;
			checkBoxFindReplaceString.BackColor = System.Drawing.SystemColors.Window;
			checkBoxFindReplaceString.Location = new System.Drawing.Point(11, 21);
			checkBoxFindReplaceString.Name = "checkBoxFindReplaceString";
			checkBoxFindReplaceString.Size = new System.Drawing.Size(110, 17);
			checkBoxFindReplaceString.TabIndex = 0;
			checkBoxFindReplaceString.Text = "Find and Replace";
			checkBoxFindReplaceString.UseVisualStyleBackColor = false;
			checkBoxFindReplaceString.CheckedChanged += new System.EventHandler(checkBoxFindReplaceString_CheckedChanged);
			// 
			// labelFind
			// 
			labelFind.AutoSize = true;
			labelFind.BackColor = System.Drawing.SystemColors.Window;
			labelFind.Location = new System.Drawing.Point(27, 45);
			labelFind.Name = "labelFind";
			labelFind.Size = new System.Drawing.Size(27, 13);
			labelFind.TabIndex = 1;
			labelFind.Text = "Find";
			// 
			// groupBoxSearchMode
			// 
			groupBoxSearchMode.BackColor = System.Drawing.SystemColors.Window;
			groupBoxSearchMode.Controls.Add(checkBoxIsFindCaseSensitive);
			groupBoxSearchMode.Controls.Add(label1);
			groupBoxSearchMode.Controls.Add(radioButtonSearchExtended);
			groupBoxSearchMode.Controls.Add(radioButtonSearchRegex);
			groupBoxSearchMode.Controls.Add(radioButtonSearchNormal);
			groupBoxSearchMode.Location = new System.Drawing.Point(30, 93);
			groupBoxSearchMode.Name = "groupBoxSearchMode";
			groupBoxSearchMode.Size = new System.Drawing.Size(245, 90);
			groupBoxSearchMode.TabIndex = 6;
			groupBoxSearchMode.TabStop = false;
			groupBoxSearchMode.Text = "Search Mode";
			// 
			// checkBoxIsFindCaseSensitive
			// 
			checkBoxIsFindCaseSensitive.AutoSize = true;
			checkBoxIsFindCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
			checkBoxIsFindCaseSensitive.Location = new System.Drawing.Point(90, 22);
			checkBoxIsFindCaseSensitive.Name = "checkBoxIsFindCaseSensitive";
			checkBoxIsFindCaseSensitive.Size = new System.Drawing.Size(82, 17);
			checkBoxIsFindCaseSensitive.TabIndex = 5;
			checkBoxIsFindCaseSensitive.Text = "Match case";
			checkBoxIsFindCaseSensitive.UseVisualStyleBackColor = false;
			checkBoxIsFindCaseSensitive.CheckedChanged += new System.EventHandler(checkBoxIsFindCaseSensitive_CheckedChanged);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.BackColor = System.Drawing.SystemColors.Window;
			label1.ForeColor = System.Drawing.SystemColors.GrayText;
			label1.Location = new System.Drawing.Point(87, 47);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(94, 13);
			label1.TabIndex = 2;
			label1.Text = "(\\n, \\t, \\r, \\0, \\x...)";
			// 
			// radioButtonSearchExtended
			// 
			radioButtonSearchExtended.AutoSize = true;
			radioButtonSearchExtended.BackColor = System.Drawing.SystemColors.Window;
			radioButtonSearchExtended.Location = new System.Drawing.Point(11, 45);
			radioButtonSearchExtended.Name = "radioButtonSearchExtended";
			radioButtonSearchExtended.Size = new System.Drawing.Size(70, 17);
			radioButtonSearchExtended.TabIndex = 1;
			radioButtonSearchExtended.TabStop = true;
			radioButtonSearchExtended.Text = "Extended";
			radioButtonSearchExtended.UseVisualStyleBackColor = false;
			radioButtonSearchExtended.CheckedChanged += new System.EventHandler(radioButtonSearchExtended_CheckedChanged);
			// 
			// radioButtonSearchRegex
			// 
			radioButtonSearchRegex.AutoSize = true;
			radioButtonSearchRegex.BackColor = System.Drawing.SystemColors.Window;
			radioButtonSearchRegex.Location = new System.Drawing.Point(11, 68);
			radioButtonSearchRegex.Name = "radioButtonSearchRegex";
			radioButtonSearchRegex.Size = new System.Drawing.Size(115, 17);
			radioButtonSearchRegex.TabIndex = 3;
			radioButtonSearchRegex.TabStop = true;
			radioButtonSearchRegex.Text = "Regular expression";
			radioButtonSearchRegex.UseVisualStyleBackColor = false;
			radioButtonSearchRegex.CheckedChanged += new System.EventHandler(radioButtonSearchRegex_CheckedChanged);
			// 
			// radioButtonSearchNormal
			// 
			radioButtonSearchNormal.AutoSize = true;
			radioButtonSearchNormal.BackColor = System.Drawing.SystemColors.Window;
			radioButtonSearchNormal.Location = new System.Drawing.Point(11, 22);
			radioButtonSearchNormal.Name = "radioButtonSearchNormal";
			radioButtonSearchNormal.Size = new System.Drawing.Size(58, 17);
			radioButtonSearchNormal.TabIndex = 0;
			radioButtonSearchNormal.TabStop = true;
			radioButtonSearchNormal.Text = "Normal";
			radioButtonSearchNormal.UseVisualStyleBackColor = false;
			radioButtonSearchNormal.CheckedChanged += new System.EventHandler(radioButtonSearchNormal_CheckedChanged);
			// 
			// labelReplace
			// 
			labelReplace.AutoSize = true;
			labelReplace.BackColor = System.Drawing.SystemColors.Window;
			labelReplace.Location = new System.Drawing.Point(27, 71);
			labelReplace.Name = "labelReplace";
			labelReplace.Size = new System.Drawing.Size(47, 13);
			labelReplace.TabIndex = 3;
			labelReplace.Text = "Replace";
			// 
			// textBoxReplace
			// 
			textBoxReplace.BackColor = System.Drawing.SystemColors.Window;
			textBoxReplace.Location = new System.Drawing.Point(80, 68);
			textBoxReplace.Name = "textBoxReplace";
			textBoxReplace.Size = new System.Drawing.Size(406, 20);
			textBoxReplace.TabIndex = 4;
			textBoxReplace.TextChanged += new System.EventHandler(textBoxReplace_TextChanged);
			// 
			// textBoxFind
			// 
			textBoxFind.BackColor = System.Drawing.SystemColors.Window;
			textBoxFind.Location = new System.Drawing.Point(80, 42);
			textBoxFind.Name = "textBoxFind";
			textBoxFind.Size = new System.Drawing.Size(406, 20);
			textBoxFind.TabIndex = 2;
			textBoxFind.TextChanged += new System.EventHandler(textBoxFind_TextChanged);
			// 
			// groupBoxCase
			// 
			groupBoxCase.BackColor = System.Drawing.SystemColors.Window;
			groupBoxCase.Controls.Add(enumComboBoxAlphaCase);
			groupBoxCase.Controls.Add(labelAlphaCase);
			groupBoxCase.Controls.Add(richTextBox2);
			groupBoxCase.Controls.Add(label2);
			groupBoxCase.Location = new System.Drawing.Point(3, 394);
			groupBoxCase.Name = "groupBoxCase";
			groupBoxCase.Size = new System.Drawing.Size(499, 46);
			groupBoxCase.TabIndex = 3;
			groupBoxCase.TabStop = false;
			groupBoxCase.Text = "Case";
			// 
			// enumComboBoxAlphaCase
			// 
			enumComboBoxAlphaCase.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			enumComboBoxAlphaCase.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			enumComboBoxAlphaCase.BackColor = System.Drawing.SystemColors.Window;
			enumComboBoxAlphaCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			enumComboBoxAlphaCase.FormattingEnabled = true;
			enumComboBoxAlphaCase.Location = new System.Drawing.Point(80, 16);
			enumComboBoxAlphaCase.Name = "enumComboBoxAlphaCase";
			enumComboBoxAlphaCase.Size = new System.Drawing.Size(195, 21);
			enumComboBoxAlphaCase.TabIndex = 1;
			enumComboBoxAlphaCase.SelectedIndexChanged += new System.EventHandler(enumComboBox1_SelectedIndexChanged);
			// 
			// labelAlphaCase
			// 
			labelAlphaCase.AutoSize = true;
			labelAlphaCase.BackColor = System.Drawing.SystemColors.Window;
			labelAlphaCase.Location = new System.Drawing.Point(8, 19);
			labelAlphaCase.Name = "labelAlphaCase";
			labelAlphaCase.Size = new System.Drawing.Size(61, 13);
			labelAlphaCase.TabIndex = 0;
			labelAlphaCase.Text = "Alpha Case";
			// 
			// richTextBox2
			// 
			richTextBox2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			richTextBox2.BackColor = System.Drawing.SystemColors.Window;
			richTextBox2.Location = new System.Drawing.Point(128, 138);
			richTextBox2.Name = "richTextBox2";
			richTextBox2.Size = new System.Drawing.Size(365, 24);
			richTextBox2.TabIndex = 14;
			richTextBox2.Text = "";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.BackColor = System.Drawing.SystemColors.Window;
			label2.Location = new System.Drawing.Point(8, 141);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(54, 13);
			label2.TabIndex = 2;
			label2.Text = "FindString";
			// 
			// groupBoxModifyData
			// 
			groupBoxModifyData.BackColor = System.Drawing.SystemColors.Window;
			groupBoxModifyData.Controls.Add(expressionBox1);
			groupBoxModifyData.Controls.Add(checkBoxRunExpressionOnAllFields);
			groupBoxModifyData.Location = new System.Drawing.Point(3, 446);
			groupBoxModifyData.Name = "groupBoxModifyData";
			groupBoxModifyData.Size = new System.Drawing.Size(499, 113);
			groupBoxModifyData.TabIndex = 2;
			groupBoxModifyData.TabStop = false;
			groupBoxModifyData.Text = "Modify Data";
			// 
			// expressionBox1
			// 
			expressionBox1.AllowEmptyExpression = false;
			expressionBox1.AllowSkinning = true;
			expressionBox1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			expressionBox1.ApplyControlFormatting = false;
			expressionBox1.BackColor = System.Drawing.SystemColors.Window;
			expressionBox1.IncludeAggregateFunctions = false;
			expressionBox1.IsBoolean = false;
			expressionBox1.Location = new System.Drawing.Point(11, 44);
			expressionBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			expressionBox1.MultiLine = true;
			expressionBox1.Name = "expressionBox1";
			expressionBox1.ReturnType = null;
			expressionBox1.ShowChildNodes = true;
			expressionBox1.Size = new System.Drawing.Size(469, 59);
			expressionBox1.TabIndex = 8;
			// 
			// checkBoxRunExpressionOnAllFields
			// 
			checkBoxRunExpressionOnAllFields.AutoSize = true;
			checkBoxRunExpressionOnAllFields.BackColor = System.Drawing.SystemColors.Window;
			checkBoxRunExpressionOnAllFields.Location = new System.Drawing.Point(11, 19);
			checkBoxRunExpressionOnAllFields.Name = "checkBoxRunExpressionOnAllFields";
			checkBoxRunExpressionOnAllFields.Size = new System.Drawing.Size(154, 17);
			checkBoxRunExpressionOnAllFields.TabIndex = 7;
			checkBoxRunExpressionOnAllFields.Text = "Run expression on all fields";
			checkBoxRunExpressionOnAllFields.UseVisualStyleBackColor = false;
			checkBoxRunExpressionOnAllFields.CheckedChanged += new System.EventHandler(checkBoxRunExpressionOnAllFields_CheckedChanged);
			// 
			// ApplyToAllSettingsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			Controls.Add(flowLayoutPanel1);
			Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			Name = "ApplyToAllSettingsControl";
			Size = new System.Drawing.Size(511, 568);
			flowLayoutPanel1.ResumeLayout(false);
			groupBoxRemoveCharacters.ResumeLayout(false);
			groupBoxRemoveCharacters.PerformLayout();
			groupBoxReplaceNulls.ResumeLayout(false);
			groupBoxReplaceNulls.PerformLayout();
			collapsibleGroupBoxFindAndReplace.ResumeLayout(false);
			collapsibleGroupBoxFindAndReplace.PerformLayout();
			groupBoxSearchMode.ResumeLayout(false);
			groupBoxSearchMode.PerformLayout();
			groupBoxCase.ResumeLayout(false);
			groupBoxCase.PerformLayout();
			groupBoxModifyData.ResumeLayout(false);
			groupBoxModifyData.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
