/*
 * Edits a ValidationRule in place through WinForms controls. Assigning ValidationRule copies the
 * rule's description, message, flags, field and expression into the controls. Each control's
 * change handler writes its value back to the same rule object and raises RuleModified. The
 * _ModifiedByRefresh flag, held during RefreshDetails and Clear, keeps those programmatic writes
 * from echoing back. Interpreter supplies the expression box and the field tree with their
 * context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class ValidationRuleDetailsControl : BaseControl
	{
		#region Data Members

		private NetInterpreter _Interpreter;
		/// <summary>
		/// True only while RefreshDetails or Clear push values into the controls; every change
		/// handler returns early while it is set, so loading a rule neither rewrites it nor raises
		/// RuleModified.
		/// </summary>
		private bool _ModifiedByRefresh = false;
		private ValidationRule _ValidationRule = null;
		private RuleTreeCombo comboBoxField;
		private Label labelField;
		private CheckBox checkBoxActive;
		private CheckBox checkBoxWarning;
		private ExpressionBox expressionBox;
		private GroupBox groupBoxExpression;
		private Label labelDescription;
		private Label labelErrorMessage;
		private Label labelWhenRuleFails;
		private SelmerelNavigationBarPanel navigationBarPanel;
		private Panel panelAttributes;
		private TextBox textBoxDescription;
		private TextBox textBoxErrorMesg;
		internal QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar;

		#endregion

		#region Constructors and Destructors

		public ValidationRuleDetailsControl()
		{
			// Controls must exist before AddDelegates wires their events and before
			// ConfigureExpressionBox overrides the designer's IsBoolean = false.
			InitializeComponent();
			AddDelegates();
			ConfigureExpressionBox();
			// Leaves both panels disabled until a rule is assigned.
			Clear();
		}

		#endregion

		#region Properties

		public ValidationRule ValidationRule
		{
			get { return _ValidationRule; }
			// Assigning null only disables the panels and leaves the previous text in place; Clear
			// is what empties the controls.
			set
			{
				_ValidationRule = value;
				RefreshDetails();
			}
		}

		public NetInterpreter Interpreter
		{
			get { return _Interpreter; }
			// PopulateFieldNames reads value.Context, so a null interpreter is not accepted here.
			set
			{
				_Interpreter = value;
				expressionBox.Interpreter = value;
				PopulateFieldNames(value);
			}
		}

		public string CompileMessage
		{
			get
			{
				return expressionBox.CompileErrorMessage;
			}
		}
		#endregion

		#region Events and Handlers

		public event EventHandler RuleModified;

		#endregion

		#region Methods

		void PopulateFieldNames(NetInterpreter interpreter)
		{
			// Giving the drop-down tree the interpreter's context fills the list of pickable
			// fields; the top node is expanded only when one exists.
			var tree = (ObjectTree)comboBoxField.TreeDropDown;

			tree.ShowDataTypes = true;
			tree.NetContext = interpreter.Context;

			if ( tree.TopNode != null )
				tree.TopNode.Expand();
		}

		void RefreshDetails()
		{
			if ( ValidationRule == null )
			{
				panelAttributes.Enabled = groupBoxExpression.Enabled = false;
				return;
			}

			panelAttributes.Enabled = groupBoxExpression.Enabled = true;
			_ModifiedByRefresh = true;

			textBoxDescription.Text = ValidationRule.Description;
			textBoxErrorMesg.Text = ValidationRule.ErrorMessage;
			checkBoxActive.Checked = ValidationRule.IsActive;
			// The checkbox is captioned "Is Error", so it shows the inverse of IsWarning:
			// IsWarning = true leaves it unchecked, and checkBoxWarning_CheckedChanged inverts
			// back.
			checkBoxWarning.Checked = !ValidationRule.IsWarning;
			// Setting the combo raises ValueChanged, which comboBoxField_SelectedIndexChanged
			// ignores because the flag is still set.
			comboBoxField.Value = ValidationRule.FieldName;
			expressionBox.Text = ValidationRule.ExpressionText;

			_ModifiedByRefresh = false;
		}

		internal void Clear()
		{
			// Raised first so the resets below do not overwrite the rule that is still assigned;
			// the field combo and _ValidationRule are left unchanged.
			_ModifiedByRefresh = true;
			panelAttributes.Enabled = groupBoxExpression.Enabled = false;
			textBoxDescription.Text = string.Empty;
			textBoxErrorMesg.Text = string.Empty;
			checkBoxActive.Checked = false;
			checkBoxWarning.Checked = false;
			expressionBox.Text = string.Empty;
			_ModifiedByRefresh = false;
		}

		void ConfigureExpressionBox()
		{
			expressionBox.IsBoolean = true;
		}

		void RaiseRulesModifiedEvent()
		{
			// Listeners receive null EventArgs and must read the rule from ValidationRule.
			if ( RuleModified != null )
				RuleModified(this, null);
		}

		void AddDelegates()
		{
			textBoxDescription.TextChanged += textBoxDescription_TextChanged;
			textBoxErrorMesg.TextChanged += textBoxErrorMesg_TextChanged;
			checkBoxWarning.CheckedChanged += checkBoxWarning_CheckedChanged;
			checkBoxActive.CheckedChanged += checkBoxActive_CheckedChanged;
			expressionBox.ExpressionChanged += expressionBox_ExpressionChanged;
		}

		void expressionBox_ExpressionChanged(object sender, EventArgs e)
		{
			if ( ValidationRule == null || _ModifiedByRefresh ) return;

			ValidationRule.ExpressionText = expressionBox.Text;
			RaiseRulesModifiedEvent();
		}

		void checkBoxActive_CheckedChanged(object sender, EventArgs e)
		{
			if ( ValidationRule == null || _ModifiedByRefresh ) return;

			ValidationRule.IsActive = checkBoxActive.Checked;
			RaiseRulesModifiedEvent();
		}

		void checkBoxWarning_CheckedChanged(object sender, EventArgs e)
		{
			if ( ValidationRule == null || _ModifiedByRefresh ) return;

			// Same inversion as RefreshDetails: checking "Is Error" stores IsWarning = false.
			ValidationRule.IsWarning = !checkBoxWarning.Checked;
			RaiseRulesModifiedEvent();
		}

		void textBoxErrorMesg_TextChanged(object sender, EventArgs e)
		{
			if ( ValidationRule == null || _ModifiedByRefresh ) return;

			// The stored value is trimmed while the box keeps what was typed: "Bad value " is
			// saved as "Bad value".
			ValidationRule.ErrorMessage = textBoxErrorMesg.Text.Trim();
			RaiseRulesModifiedEvent();
		}

		void textBoxDescription_TextChanged(object sender, EventArgs e)
		{
			if ( ValidationRule == null || _ModifiedByRefresh ) return;

			ValidationRule.Description = textBoxDescription.Text.Trim();
			RaiseRulesModifiedEvent();
		}

		void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
		{
			// This handler is wired to both DropDownHided and ValueChanged, so one pick can run it
			// twice; the assignment is idempotent and RuleModified is raised only when the stored
			// field actually changes.
			if ( ValidationRule == null || _ModifiedByRefresh ) return;

			var previousFieldName = ValidationRule.FieldName;

			// A cleared combo stores string.Empty rather than null, so FieldName is never set to
			// null here.
			if ( comboBoxField.Value != null )
				ValidationRule.FieldName = comboBoxField.Value;
			else ValidationRule.FieldName = string.Empty;

			// The static Equals copes with a null previous name: null to "" counts as a change and
			// raises the event once; a repeat call with the same value raises nothing.
			if ( !Equals(previousFieldName, ValidationRule.FieldName) )
				RaiseRulesModifiedEvent();
		}

		#endregion

		#region Component Designer generated code

		void InitializeComponent()
		{
			this.navigationBarPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
			this.groupBoxExpression = new System.Windows.Forms.GroupBox();
			this.expressionBox = new Selmerel.WindowsControls.ExpressionBox();
			this.panelAttributes = new System.Windows.Forms.Panel();
			this.comboBoxField = new Selmerel.WindowsControls.RuleTreeCombo();
			this.labelField = new System.Windows.Forms.Label();
			this.labelWhenRuleFails = new System.Windows.Forms.Label();
			this.textBoxErrorMesg = new System.Windows.Forms.TextBox();
			this.labelErrorMessage = new System.Windows.Forms.Label();
			this.checkBoxWarning = new System.Windows.Forms.CheckBox();
			this.checkBoxActive = new System.Windows.Forms.CheckBox();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.toolBar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
			this.navigationBarPanel.SuspendLayout();
			this.groupBoxExpression.SuspendLayout();
			this.panelAttributes.SuspendLayout();
			this.SuspendLayout();
			// 
			// navigationBarPanel
			// 
			this.navigationBarPanel.AutoScroll = false;
			this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
			this.navigationBarPanel.Controls.Add(this.groupBoxExpression);
			this.navigationBarPanel.Controls.Add(this.panelAttributes);
			this.navigationBarPanel.Controls.Add(this.toolBar);
			this.navigationBarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navigationBarPanel.Location = new System.Drawing.Point(0, 0);
			this.navigationBarPanel.Margin = new System.Windows.Forms.Padding(4);
			this.navigationBarPanel.Name = "navigationBarPanel";
			this.navigationBarPanel.Size = new System.Drawing.Size(948, 401);
			this.navigationBarPanel.TabIndex = 1;
			this.navigationBarPanel.Text = "Validation Rule Details";
			// 
			// groupBoxExpression
			// 
			this.groupBoxExpression.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxExpression.Controls.Add(this.expressionBox);
			this.groupBoxExpression.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxExpression.Location = new System.Drawing.Point(1, 137);
			this.groupBoxExpression.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxExpression.Name = "groupBoxExpression";
			this.groupBoxExpression.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxExpression.Size = new System.Drawing.Size(946, 263);
			this.groupBoxExpression.TabIndex = 7;
			this.groupBoxExpression.TabStop = false;
			this.groupBoxExpression.Text = "Expression";
			// 
			// expressionBox
			// 
			this.expressionBox.AllowEmptyExpression = false;
			this.expressionBox.AllowSkinning = true;
			this.expressionBox.ApplyControlFormatting = false;
			this.expressionBox.BackColor = System.Drawing.SystemColors.Window;
			this.expressionBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.expressionBox.IncludeAggregateFunctions = false;
			this.expressionBox.IsBoolean = false;
			this.expressionBox.Location = new System.Drawing.Point(4, 19);
			this.expressionBox.Margin = new System.Windows.Forms.Padding(5);
			this.expressionBox.MultiLine = true;
			this.expressionBox.Name = "expressionBox";
			this.expressionBox.ReturnType = null;
			this.expressionBox.ShowChildNodes = true;
			this.expressionBox.Size = new System.Drawing.Size(938, 240);
			this.expressionBox.TabIndex = 8;
			// 
			// panelAttributes
			// 
			this.panelAttributes.BackColor = System.Drawing.SystemColors.Window;
			this.panelAttributes.Controls.Add(this.comboBoxField);
			this.panelAttributes.Controls.Add(this.labelField);
			this.panelAttributes.Controls.Add(this.labelWhenRuleFails);
			this.panelAttributes.Controls.Add(this.textBoxErrorMesg);
			this.panelAttributes.Controls.Add(this.labelErrorMessage);
			this.panelAttributes.Controls.Add(this.checkBoxWarning);
			this.panelAttributes.Controls.Add(this.checkBoxActive);
			this.panelAttributes.Controls.Add(this.textBoxDescription);
			this.panelAttributes.Controls.Add(this.labelDescription);
			this.panelAttributes.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelAttributes.Location = new System.Drawing.Point(1, 24);
			this.panelAttributes.Margin = new System.Windows.Forms.Padding(4);
			this.panelAttributes.Name = "panelAttributes";
			this.panelAttributes.Size = new System.Drawing.Size(946, 113);
			this.panelAttributes.TabIndex = 5;
			// 
			// comboBoxField
			// 
			this.comboBoxField.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxField.Location = new System.Drawing.Point(212, 39);
			this.comboBoxField.Margin = new System.Windows.Forms.Padding(4);
			this.comboBoxField.Name = "comboBoxField";
			this.comboBoxField.Size = new System.Drawing.Size(411, 21);
			this.comboBoxField.TabIndex = 4;
			this.comboBoxField.TreeImageList = null;
			this.comboBoxField.DropDownHided += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
			this.comboBoxField.ValueChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
			// 
			// labelField
			// 
			this.labelField.BackColor = System.Drawing.SystemColors.Window;
			this.labelField.Location = new System.Drawing.Point(4, 42);
			this.labelField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelField.Name = "labelField";
			this.labelField.Size = new System.Drawing.Size(200, 21);
			this.labelField.TabIndex = 7;
			this.labelField.Text = "Attach rule to the field:";
			// 
			// labelWhenRuleFails
			// 
			this.labelWhenRuleFails.AutoSize = true;
			this.labelWhenRuleFails.BackColor = System.Drawing.SystemColors.Window;
			this.labelWhenRuleFails.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelWhenRuleFails.Location = new System.Drawing.Point(209, 94);
			this.labelWhenRuleFails.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelWhenRuleFails.Name = "labelWhenRuleFails";
			this.labelWhenRuleFails.Size = new System.Drawing.Size(377, 17);
			this.labelWhenRuleFails.TabIndex = 6;
			this.labelWhenRuleFails.Text = "(This message will be written to transfer log if the rule fails)";
			// 
			// textBoxErrorMesg
			// 
			this.textBoxErrorMesg.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxErrorMesg.Location = new System.Drawing.Point(212, 68);
			this.textBoxErrorMesg.Margin = new System.Windows.Forms.Padding(4);
			this.textBoxErrorMesg.Name = "textBoxErrorMesg";
			this.textBoxErrorMesg.Size = new System.Drawing.Size(709, 22);
			this.textBoxErrorMesg.TabIndex = 5;
			// 
			// labelErrorMessage
			// 
			this.labelErrorMessage.BackColor = System.Drawing.SystemColors.Window;
			this.labelErrorMessage.Location = new System.Drawing.Point(4, 69);
			this.labelErrorMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelErrorMessage.Name = "labelErrorMessage";
			this.labelErrorMessage.Size = new System.Drawing.Size(200, 21);
			this.labelErrorMessage.TabIndex = 4;
			this.labelErrorMessage.Text = "Show Message :";
			// 
			// checkBoxWarning
			// 
			this.checkBoxWarning.AutoSize = true;
			this.checkBoxWarning.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxWarning.Location = new System.Drawing.Point(775, 7);
			this.checkBoxWarning.Margin = new System.Windows.Forms.Padding(4);
			this.checkBoxWarning.Name = "checkBoxWarning";
			this.checkBoxWarning.Size = new System.Drawing.Size(76, 21);
			this.checkBoxWarning.TabIndex = 3;
			this.checkBoxWarning.Text = "Is Error";
			this.checkBoxWarning.UseVisualStyleBackColor = false;
			// 
			// checkBoxActive
			// 
			this.checkBoxActive.AutoSize = true;
			this.checkBoxActive.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxActive.Location = new System.Drawing.Point(660, 7);
			this.checkBoxActive.Margin = new System.Windows.Forms.Padding(4);
			this.checkBoxActive.Name = "checkBoxActive";
			this.checkBoxActive.Size = new System.Drawing.Size(68, 21);
			this.checkBoxActive.TabIndex = 2;
			this.checkBoxActive.Text = "Active";
			this.checkBoxActive.UseVisualStyleBackColor = false;
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxDescription.Location = new System.Drawing.Point(212, 5);
			this.textBoxDescription.Margin = new System.Windows.Forms.Padding(4);
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new System.Drawing.Size(409, 22);
			this.textBoxDescription.TabIndex = 1;
			// 
			// labelDescription
			// 
			this.labelDescription.BackColor = System.Drawing.SystemColors.Window;
			this.labelDescription.Location = new System.Drawing.Point(4, 8);
			this.labelDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(200, 21);
			this.labelDescription.TabIndex = 0;
			this.labelDescription.Text = "Description :";
			// 
			// toolBar
			// 
			this.toolBar.BackColor = System.Drawing.SystemColors.Window;
			this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBar.Location = new System.Drawing.Point(1, 1);
			this.toolBar.Margin = new System.Windows.Forms.Padding(4);
			this.toolBar.Name = "toolBar";
			this.toolBar.Size = new System.Drawing.Size(946, 23);
			this.toolBar.TabIndex = 1;
			this.toolBar.Text = "toolBar1";
			// 
			// ValidationRuleDetailsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScroll = false;
			this.AutoScrollMinSize = new System.Drawing.Size(590, 300);
			this.Controls.Add(this.navigationBarPanel);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "ValidationRuleDetailsControl";
			this.Size = new System.Drawing.Size(948, 401);
			((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
			this.navigationBarPanel.ResumeLayout(false);
			this.groupBoxExpression.ResumeLayout(false);
			this.panelAttributes.ResumeLayout(false);
			this.panelAttributes.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Replaces the designer's English captions with localized ones; the toolbar and navigation
		/// panel titles are included.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			this.navigationBarPanel.Text = Localizable.Controls.ValidationRuleDetailsControl_navigationBarPanel_Text;
			this.groupBoxExpression.Text = Localizable.Controls.ValidationRuleDetailsControl_groupBoxExpression_Text;
			this.labelField.Text = Localizable.Controls.ValidationRuleDetailsControl_labelField_Text;
			this.labelWhenRuleFails.Text = Localizable.Controls.ValidationRuleDetailsControl_labelWhenRuleFails_Text;
			this.labelErrorMessage.Text = Localizable.Controls.ValidationRuleDetailsControl_labelErrorMessage_Text;
			this.checkBoxWarning.Text = Localizable.Controls.ValidationRuleDetailsControl_checkBoxWarning_Text;
			this.checkBoxActive.Text = Localizable.Controls.ValidationRuleDetailsControl_checkBoxActive_Text;
			this.labelDescription.Text = Localizable.Controls.ValidationRuleDetailsControl_labelDescription_Text;
			this.toolBar.Text = Localizable.Controls.ValidationRuleDetailsControl_toolBar_Text;
		}
		#endregion
	}
}
