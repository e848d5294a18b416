/*
 * Specializes BaseConnectionControl for MySQL: the constructor sets ProviderType, and
 * InitializeComponent only moves and resizes controls inherited from the base and sets their
 * margins.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	public class MySqlConnectionControl : BaseConnectionControl
	{
		public MySqlConnectionControl()
		{
			this.ProviderType = DataProviderType.MySql;
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
            this.groupBoxServer.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxDatabase
            // 
            this.comboBoxDatabase.Location = new System.Drawing.Point(147, 139);
            this.comboBoxDatabase.Margin = new System.Windows.Forms.Padding(2);
            // 
            // labeDatanase
            // 
            this.labeDatanase.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labeDatanase.Size = new System.Drawing.Size(87, 18);
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.Location = new System.Drawing.Point(147, 75);
            this.textBoxPwd.Margin = new System.Windows.Forms.Padding(2);
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(147, 47);
            this.textBoxUser.Margin = new System.Windows.Forms.Padding(2);
            // 
            // textBoxServer
            // 
            this.textBoxServer.Location = new System.Drawing.Point(147, 108);
            this.textBoxServer.Margin = new System.Windows.Forms.Padding(2);
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Location = new System.Drawing.Point(147, 139);
            this.textBoxDatabase.Margin = new System.Windows.Forms.Padding(2);
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(147, 168);
            this.textBoxPort.Margin = new System.Windows.Forms.Padding(2);
            // 
            // labelPort
            // 
            this.labelPort.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelPort.Size = new System.Drawing.Size(87, 18);
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.Location = new System.Drawing.Point(311, 193);
            this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(2);
            this.buttonTestConnection.Size = new System.Drawing.Size(131, 23);
            // 
            // label1
            // 
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Size = new System.Drawing.Size(87, 18);
            // 
            // buttonTestServerConnection
            // 
            this.buttonTestServerConnection.Location = new System.Drawing.Point(156, 193);
            this.buttonTestServerConnection.Margin = new System.Windows.Forms.Padding(2);
            // 
            // MySqlConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "MySqlConnectionControl";
            this.groupBoxServer.ResumeLayout(false);
            this.groupBoxServer.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
