/*
 * Adds a schema text box to the base connection form for PostgreSQL and keeps it in step with
 * DbInfo.Schema. RefreshView copies the stored schema into the box, and user edits write the
 * trimmed text back.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class PostgreSqlConnectionControl : BaseConnectionControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelSchema;
		private TextBox textBoxSchema;

		public PostgreSqlConnectionControl()
			: base()
		{
			this.ProviderType = DataProviderType.PostgreSql;
			InitializeComponent();
		}

		/// <summary>
		/// Schema visibility is the text box's Enabled state, so turning it off only disables the
		/// box.
		/// </summary>
		public override bool ShowSchema
		{
			get
			{
				return this.textBoxSchema.Enabled;
			}
			set
			{
				this.textBoxSchema.Enabled = value;
			}
		}

		protected override void RefreshView()
		{
			base.RefreshView();
			// Raised so textBoxSchema_TextChanged ignores this programmatic write instead of
			// storing it back into DbInfo.
			_ChangingProgrammatically = true;
			if (this.ShowSchema)
			{
				this.textBoxSchema.Text = this.DbInfo.Schema;
			}
			_ChangingProgrammatically = false;
		}

		private void textBoxSchema_TextChanged(object sender, EventArgs e)
		{
			if (_ChangingProgrammatically)
				return;

			// Trimming turns " public " into "public" before storing.
			this.DbInfo.Schema = this.textBoxSchema.Text.Trim();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelSchema.Text = Localizable.Controls.SqlServerConnectionControl_labelSchema_Text;
		}
		#region Component Designer generated code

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
			this.labelSchema = new System.Windows.Forms.Label();
			this.textBoxSchema = new System.Windows.Forms.TextBox();
			this.groupBoxServer.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxServer
			// 
			this.groupBoxServer.Controls.Add(this.labelSchema);
			this.groupBoxServer.Controls.Add(this.textBoxSchema);
			this.groupBoxServer.Margin = new System.Windows.Forms.Padding(4);
			this.groupBoxServer.Padding = new System.Windows.Forms.Padding(4);
			this.groupBoxServer.Size = new System.Drawing.Size(490, 283);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxServer, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxUser, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxPwd, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labeDatanase, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.comboBoxDatabase, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.label1, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxDatabase, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labelPort, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxPort, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.buttonTestConnection, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.buttonTestServerConnection, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.textBoxSchema, 0);
			this.groupBoxServer.Controls.SetChildIndex(this.labelSchema, 0);
			// 
			// comboBoxDatabase
			// 
			this.comboBoxDatabase.Location = new System.Drawing.Point(147, 140);
			this.comboBoxDatabase.Margin = new System.Windows.Forms.Padding(2);
			// 
			// textBoxPwd
			// 
			this.textBoxPwd.Location = new System.Drawing.Point(147, 75);
			this.textBoxPwd.Margin = new System.Windows.Forms.Padding(4);
			// 
			// textBoxUser
			// 
			this.textBoxUser.Location = new System.Drawing.Point(147, 44);
			this.textBoxUser.Margin = new System.Windows.Forms.Padding(4);
			// 
			// textBoxServer
			// 
			this.textBoxServer.Location = new System.Drawing.Point(147, 108);
			this.textBoxServer.Margin = new System.Windows.Forms.Padding(4);
			// 
			// textBoxDatabase
			// 
			this.textBoxDatabase.Location = new System.Drawing.Point(147, 140);
			this.textBoxDatabase.Margin = new System.Windows.Forms.Padding(4);
			// 
			// textBoxPort
			// 
			this.textBoxPort.Location = new System.Drawing.Point(147, 198);
			this.textBoxPort.Margin = new System.Windows.Forms.Padding(4);
			// 
			// labelPort
			// 
			this.labelPort.Location = new System.Drawing.Point(13, 201);
			this.labelPort.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			// 
			// buttonTestConnection
			// 
			this.buttonTestConnection.Location = new System.Drawing.Point(315, 226);
			this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(4);
			this.buttonTestConnection.Size = new System.Drawing.Size(127, 23);
			// 
			// buttonTestServerConnection
			// 
			this.buttonTestServerConnection.Location = new System.Drawing.Point(145, 226);
			this.buttonTestServerConnection.Margin = new System.Windows.Forms.Padding(4);
			// 
			// labelSchema
			// 
			this.labelSchema.AutoSize = true;
			this.labelSchema.BackColor = System.Drawing.SystemColors.Window;
			this.labelSchema.Location = new System.Drawing.Point(13, 171);
			this.labelSchema.Name = "labelSchema";
			this.labelSchema.Size = new System.Drawing.Size(49, 13);
			this.labelSchema.TabIndex = 16;
			this.labelSchema.Text = "Schema:";
			// 
			// textBoxSchema
			// 
			this.textBoxSchema.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxSchema.Location = new System.Drawing.Point(147, 168);
			this.textBoxSchema.Name = "textBoxSchema";
			this.textBoxSchema.Size = new System.Drawing.Size(293, 20);
			this.textBoxSchema.TabIndex = 17;
			this.textBoxSchema.TextChanged += new System.EventHandler(this.textBoxSchema_TextChanged);
			// 
			// PostgreSqlConnectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "PostgreSqlConnectionControl";
			this.Size = new System.Drawing.Size(490, 283);
			this.groupBoxServer.ResumeLayout(false);
			this.groupBoxServer.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
