/*
 * Wizard page where the user types the SQL statement used to write data and picks transaction
 * commit options, all stored in the SqlQueryLayoutDestination held as the current setting's
 * destination. OnSettingChanged copies the layout's values into the controls while
 * _ChangedProgrammatically is set, so the change handlers fired by that fill do not write back.
 * After that, each user edit goes straight into the layout. CanMoveNext keeps the wizard on this
 * page until the statement is non-empty and the layout can be built from it. The commit-choice
 * radio buttons are enabled only while transactions are on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "SQL Query", Tooltip = "Type SQL query text, which will be used to write data", ImageName = "SqlPage")]
	public class WizardPageSqlQueryDestination : WizardPageBase
	{
		/// <summary>
		/// Raised only for the duration of OnSettingChanged, so the control events caused by
		/// loading a setting neither overwrite the layout nor clear its fields.
		/// </summary>
		private bool _ChangedProgrammatically;
		private System.ComponentModel.IContainer components;
		private Label label1;
		private SqlEditor sqlEditor;
		private GroupBox groupBoxCommitOptions;
		private CheckBox checkBoxUseTransaction;
		private RadioButton radioButtonCommitAtTheEnd;
		private RadioButton radioButtonConditionalCOmmit;
		private ParameterSupportMarker parameterSupportMarker1;

		public WizardPageSqlQueryDestination()
		{
			this.InitializeComponent();
			this.sqlEditor.TextChanged += new EventHandler(this.sqlEditor_TextChanged);
		}

		/// <summary>
		/// Uses an "as" cast, so it yields null when Setting.Destination is of another type.
		/// </summary>
		private SqlQueryLayoutDestination QueryLayout
		{
			get
			{
				return this.Setting.Destination as SqlQueryLayoutDestination;
			}
		}

		/// <summary>
		/// Validation runs on every read, so each read can show a message box and calls BuildLayout
		/// again.
		/// </summary>
		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
				{
					return false;
				}
				if (!this.IsValid(this.sqlEditor.Text))
				{
					return false;
				}
				return true;
			}
		}

		private void sqlEditor_TextChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
			{
				return;
			}
			// The comparison is case-sensitive, so any edit, including one that only changes
			// letter case, stores the statement and clears the fields so that BuildLayout
			// recreates them.
			if (string.Compare(this.QueryLayout.SqlStatement, this.sqlEditor.Text, false) != 0)
			{
				this.QueryLayout.SqlStatement = this.sqlEditor.Text;
				this.QueryLayout.Fields.Clear();
			}
		}

		/// <summary>
		/// Null or empty text shows a prompt and fails. Otherwise BuildLayout is tried against
		/// DesignerContext; any exception it throws is shown to the user and turned into false
		/// instead of being propagated.
		/// </summary>
		private bool IsValid(string sqlStatement)
		{
			if (string.IsNullOrEmpty(sqlStatement))
			{
				InfoBox.Show(Localizable.Messages.PleaseEnterSQLStatement.Text);
				return false;
			}
			try
			{
				this.QueryLayout.BuildLayout(this.DesignerContext);
			}
			catch (Exception ex)
			{
				InfoBox.ShowError(ex);
				return false;
			}
			return true;
		}

		protected override void OnSettingChanged()
		{
			this._ChangedProgrammatically = true;
			base.OnSettingChanged();
			// Assigning Text raises TextChanged, and the raised flag makes the handler return
			// early, so loading a setting never clears its stored fields.
			this.sqlEditor.Text = this.QueryLayout.SqlStatement;
			this.checkBoxUseTransaction.Checked = this.QueryLayout.WriterOptions.UseTransactions;
			// If TransactionCommitAction holds neither of the two values tested here, both radio
			// buttons end up unchecked.
			this.radioButtonCommitAtTheEnd.Checked = this.QueryLayout.WriterOptions.TransactionCommitAction == TransactionCommitAction.CommitAtEnd;
			this.radioButtonConditionalCOmmit.Checked = this.QueryLayout.WriterOptions.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
			// SetControlVisibility reads UseTransactions from the layout rather than from the
			// checkbox, so it gives the right state even though the checkbox handler was
			// suppressed.
			this.SetControlVisibility();
			this._ChangedProgrammatically = false;
		}

		/// <summary>
		/// Unchecking only disables the commit choices; the stored TransactionCommitAction is left
		/// as it was and shows again when transactions are turned back on.
		/// </summary>
		private void checkBoxUseTransaction_CheckedChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
			{
				return;
			}
			this.QueryLayout.WriterOptions.UseTransactions = this.checkBoxUseTransaction.Checked;
			this.SetControlVisibility();
		}

		/// <summary>
		/// Enables both commit radio buttons exactly when the stored options have UseTransactions
		/// set. It reads the destination through a direct cast instead of QueryLayout, with the
		/// same result for this page's layout type.
		/// </summary>
		private void SetControlVisibility()
		{
			RadioButton radioButton = this.radioButtonCommitAtTheEnd;
			RadioButton radioButton2 = this.radioButtonConditionalCOmmit;
			RadioButton radioButton3 = radioButton;
			bool flag = ((SqlQueryLayoutDestination)this.Setting.Destination).WriterOptions.UseTransactions;
			radioButton2.Enabled = flag;
			radioButton3.Enabled = flag;
		}

		/// <summary>
		/// Switching the selection fires CheckedChanged on both buttons. The Checked test makes
		/// only the newly selected button write its action, so the one being cleared cannot
		/// overwrite it.
		/// </summary>
		private void radioButtonCommitAtTheEnd_CheckedChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
			{
				return;
			}
			if (this.radioButtonCommitAtTheEnd.Checked)
			{
				this.QueryLayout.WriterOptions.TransactionCommitAction = TransactionCommitAction.CommitAtEnd;
			}
		}

		private void radioButtonConditionalCOmmit_CheckedChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
			{
				return;
			}
			if (this.radioButtonConditionalCOmmit.Checked)
			{
				this.QueryLayout.WriterOptions.TransactionCommitAction = TransactionCommitAction.CommitAtEndIfNoRecordErrors;
			}
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			this.label1.Text = Selmerel.Localization.Localizable.Controls.WizardPageSqlQueryDestination_label1_Text;
			// Replaces the designer's ";" batch terminator with the localized token, so statement
			// splitting in the editor follows the current language resources.
			this.sqlEditor.BatchTerminatorToken = Selmerel.Localization.Localizable.Controls.WizardPageSqlQueryDestination_sqlEditor_BatchTerminatorToken;
			this.groupBoxCommitOptions.Text = Selmerel.Localization.Localizable.Controls.WizardPageSqlQueryDestination_groupBoxCommitOptions_Text;
			this.checkBoxUseTransaction.Text = Selmerel.Localization.Localizable.Controls.WizardPageSqlQueryDestination_checkBoxUseTransaction_Text;
			this.radioButtonCommitAtTheEnd.Text = Selmerel.Localization.Localizable.Controls.WizardPageSqlQueryDestination_radioButtonCommitAtTheEnd_Text;
			this.radioButtonConditionalCOmmit.Text = Selmerel.Localization.Localizable.Controls.WizardPageSqlQueryDestination_radioButtonConditionalCOmmit_Text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.groupBoxCommitOptions = new GroupBox();
			this.checkBoxUseTransaction = new CheckBox();
			this.radioButtonCommitAtTheEnd = new RadioButton();
			this.radioButtonConditionalCOmmit = new RadioButton();
			this.sqlEditor = new SqlEditor();
			this.parameterSupportMarker1 = new ParameterSupportMarker();
			this.groupBoxCommitOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = SystemColors.Window;
			this.label1.ForeColor = SystemColors.ControlDarkDark;
			this.label1.Location = new Point(0, 5);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(667, 43);
			this.label1.TabIndex = 0;
			this.label1.Text = "Enter a SQL statement such as INSERT or UPDATE.  Use @ symbol to precede a parameter that will then be mappable.";
			// 
			// groupBoxCommitOptions
			// 
			this.groupBoxCommitOptions.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBoxCommitOptions.BackColor = SystemColors.Window;
			this.groupBoxCommitOptions.Controls.Add(this.checkBoxUseTransaction);
			this.groupBoxCommitOptions.Controls.Add(this.radioButtonCommitAtTheEnd);
			this.groupBoxCommitOptions.Controls.Add(this.radioButtonConditionalCOmmit);
			this.groupBoxCommitOptions.Location = new Point(4, 214);
			this.groupBoxCommitOptions.Margin = new Padding(4, 4, 4, 4);
			this.groupBoxCommitOptions.Name = "groupBoxCommitOptions";
			this.groupBoxCommitOptions.Padding = new Padding(4, 4, 4, 4);
			this.groupBoxCommitOptions.Size = new Size(667, 118);
			this.groupBoxCommitOptions.TabIndex = 3;
			this.groupBoxCommitOptions.TabStop = false;
			this.groupBoxCommitOptions.Text = "Database  Options";
			// 
			// checkBoxUseTransaction
			// 
			this.checkBoxUseTransaction.AutoSize = true;
			this.checkBoxUseTransaction.BackColor = SystemColors.Window;
			this.checkBoxUseTransaction.Location = new Point(8, 23);
			this.checkBoxUseTransaction.Margin = new Padding(4, 4, 4, 4);
			this.checkBoxUseTransaction.Name = "checkBoxUseTransaction";
			this.checkBoxUseTransaction.Size = new Size(134, 21);
			this.checkBoxUseTransaction.TabIndex = 11;
			this.checkBoxUseTransaction.Text = "Use Transaction";
			this.checkBoxUseTransaction.UseVisualStyleBackColor = false;
			this.checkBoxUseTransaction.CheckedChanged += new EventHandler(this.checkBoxUseTransaction_CheckedChanged);
			// 
			// radioButtonCommitAtTheEnd
			// 
			this.radioButtonCommitAtTheEnd.AutoEllipsis = true;
			this.radioButtonCommitAtTheEnd.AutoSize = true;
			this.radioButtonCommitAtTheEnd.BackColor = SystemColors.Window;
			this.radioButtonCommitAtTheEnd.Location = new Point(47, 52);
			this.radioButtonCommitAtTheEnd.Margin = new Padding(4, 4, 4, 4);
			this.radioButtonCommitAtTheEnd.Name = "radioButtonCommitAtTheEnd";
			this.radioButtonCommitAtTheEnd.Size = new Size(286, 21);
			this.radioButtonCommitAtTheEnd.TabIndex = 12;
			this.radioButtonCommitAtTheEnd.TabStop = true;
			this.radioButtonCommitAtTheEnd.Text = "Always commit transaction on completion";
			this.radioButtonCommitAtTheEnd.UseVisualStyleBackColor = false;
			this.radioButtonCommitAtTheEnd.CheckedChanged += new EventHandler(this.radioButtonCommitAtTheEnd_CheckedChanged);
			// 
			// radioButtonConditionalCOmmit
			// 
			this.radioButtonConditionalCOmmit.AutoEllipsis = true;
			this.radioButtonConditionalCOmmit.AutoSize = true;
			this.radioButtonConditionalCOmmit.BackColor = SystemColors.Window;
			this.radioButtonConditionalCOmmit.Location = new Point(47, 80);
			this.radioButtonConditionalCOmmit.Margin = new Padding(4, 4, 4, 4);
			this.radioButtonConditionalCOmmit.Name = "radioButtonConditionalCOmmit";
			this.radioButtonConditionalCOmmit.Size = new Size(225, 21);
			this.radioButtonConditionalCOmmit.TabIndex = 13;
			this.radioButtonConditionalCOmmit.TabStop = true;
			this.radioButtonConditionalCOmmit.Text = "Rollback if there are any errors";
			this.radioButtonConditionalCOmmit.UseVisualStyleBackColor = false;
			this.radioButtonConditionalCOmmit.CheckedChanged += new EventHandler(this.radioButtonConditionalCOmmit_CheckedChanged);
			// 
			// sqlEditor
			// 
			this.sqlEditor.AllowSkinning = true;
			this.sqlEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.sqlEditor.ApplyControlFormatting = false;
			this.sqlEditor.BackColor = SystemColors.Window;
			this.sqlEditor.BatchTerminatorToken = ";";
			this.sqlEditor.Encoding = null;
			this.sqlEditor.FilePath = null;
			this.sqlEditor.FileTypes = FileTypes.None;
			this.sqlEditor.IsDirty = false;
			this.sqlEditor.LineLength = 0;
			this.sqlEditor.Location = new Point(4, 52);
			this.sqlEditor.Margin = new Padding(4, 4, 4, 4);
			this.sqlEditor.Name = "sqlEditor";
			this.sqlEditor.ReadOnly = false;
			this.sqlEditor.ShowSyntaxHighlighting = true;
			this.sqlEditor.Size = new Size(663, 155);
			this.sqlEditor.TabIndex = 1;
			// 
			// parameterSupportMarker1
			// 
			this.parameterSupportMarker1.AllowSkinning = true;
			this.parameterSupportMarker1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.parameterSupportMarker1.ApplyControlFormatting = false;
			this.parameterSupportMarker1.Location = new Point(648, 28);
			this.parameterSupportMarker1.Margin = new Padding(5, 5, 5, 5);
			this.parameterSupportMarker1.Name = "parameterSupportMarker1";
			this.parameterSupportMarker1.Size = new Size(19, 20);
			this.parameterSupportMarker1.TabIndex = 4;
			// 
			// WizardPageSqlQueryDestination
			// 
			this.AutoScaleDimensions = new SizeF(8f, 16f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.parameterSupportMarker1);
			this.Controls.Add(this.groupBoxCommitOptions);
			this.Controls.Add(this.sqlEditor);
			this.Controls.Add(this.label1);
			this.Margin = new Padding(5, 5, 5, 5);
			this.Name = "WizardPageSqlQueryDestination";
			this.Size = new Size(671, 357);
			this.groupBoxCommitOptions.ResumeLayout(false);
			this.groupBoxCommitOptions.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
