/*
 * Wizard page where the user types the SQL statement used as source data for a SqlQueryLayout.
 * OnSettingChanged fills the editor from the layout. Edits reach the layout only when CanMoveNext
 * is read: at that point a changed statement is stored, and the user is asked whether to clear the
 * source fields so they are rebuilt.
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
	[PageProperties(Title = "SQL Query", Tooltip = "Type SQL query text, which will be used as the source data", ImageName = "SqlPage")]
	public class WizardPageSqlQuerySource : WizardPageBase
	{
		private bool _ChangedProgrammatically;
		private System.ComponentModel.IContainer components;
		private SqlEditor sqlEditor;
		private ParameterSupportMarker parameterSupportMarker1;

		public WizardPageSqlQuerySource()
		{
			this.InitializeComponent();
			this.sqlEditor.TextChanged += new EventHandler(this.sqlEditor_TextChanged);
		}

		/// <summary>
		/// Each read may show a prompt or a Yes/No dialog.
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
				SqlQueryLayout sqlQueryLayout = (SqlQueryLayout)this.Setting.Source;
				// The statement is compared case-sensitively with the stored one. When they
				// differ, the new text is saved whatever the user answers. Yes clears Fields so
				// they are rebuilt; No keeps the old field list even though the query changed.
				if (string.Compare(sqlQueryLayout.SqlStatement, this.sqlEditor.Text) != 0)
				{
					sqlQueryLayout.SqlStatement = this.sqlEditor.Text;
					if (MessageBox.Show(Localizable.Messages.DoyouwanttorebuildyoursourcefieldslayoutIfyouchoseNoyoucanrebuildsourcefieldslayoutintheSourceFieldspagebyclickingtherefreshcommand.Text, "Source Fields", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						sqlQueryLayout.Fields.Clear();
					}
				}
				return true;
			}
		}

		private void sqlEditor_TextChanged(object sender, EventArgs e)
		{
		}

		private bool IsValid(string sqlStatement)
		{
			// Unlike the destination page, only emptiness is checked here; the statement is not
			// parsed or built.
			if (string.IsNullOrEmpty(sqlStatement))
			{
				InfoBox.Show(Localizable.Messages.PleaseEnterSQLStatement.Text);
				return false;
			}
			return true;
		}

		protected override void OnSettingChanged()
		{
			this._ChangedProgrammatically = true;
			base.OnSettingChanged();
			SqlQueryLayout source = (SqlQueryLayout)this.Setting.Source;
			this.sqlEditor.Text = source.SqlStatement;
			this._ChangedProgrammatically = false;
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
			this.sqlEditor = new SqlEditor();
			this.parameterSupportMarker1 = new ParameterSupportMarker();
			this.SuspendLayout();
			// 
			// sqlEditor
			// 
			this.sqlEditor.BackColor = SystemColors.Window;
			this.sqlEditor.Dock = DockStyle.Fill;
			this.sqlEditor.Location = new Point(0, 0);
			this.sqlEditor.Name = "textBox1";
			this.sqlEditor.Size = new Size(503, 290);
			this.sqlEditor.TabIndex = 0;
			// 
			// parameterSupportMarker1
			// 
			this.parameterSupportMarker1.Dock = DockStyle.Right;
			this.parameterSupportMarker1.Location = new Point(489, 0);
			this.parameterSupportMarker1.Name = "parameterSupportMarker1";
			this.parameterSupportMarker1.Size = new Size(14, 16);
			this.parameterSupportMarker1.TabIndex = 4;
			// 
			// WizardPageSqlQuerySource
			// 
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.sqlEditor);
			this.Controls.Add(this.parameterSupportMarker1);
			this.Name = "WizardPageSqlQuerySource";
			this.Size = new Size(503, 290);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
