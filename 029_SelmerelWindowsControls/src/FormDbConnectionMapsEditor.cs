/*
 * An OK/Cancel dialog that hosts one DbConnectionMapsControl. DbConnectionMaps passes straight
 * through to the control, which rebuilds its grid when the collection is set. OK applies the
 * edited maps to WorkingObject through ReplaceDbInfos and then closes, and with no WorkingObject
 * it closes without applying anything. On close, the control's Clean stops its timer before the
 * base close handling runs.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class FormDbConnectionMapsEditor : OKCancelDialogForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private DbConnectionMapsControl dbConnectionMapsControl;

		public FormDbConnectionMapsEditor()
		{
			InitializeComponent();
			OKButtonText = Localizable.Strings.Modify;
		}

		public ISupportsReplaceDbInfo WorkingObject { get; set; }

		public DatabaseInfoMapCollection DbConnectionMaps
		{
			get { return dbConnectionMapsControl.DbConnectionMaps; }
			set { dbConnectionMapsControl.DbConnectionMaps = value; }
		}

		protected override void OnClosed(EventArgs e)
		{
			// Stops the control's refresh timer so it no longer ticks after the dialog has closed.
			dbConnectionMapsControl.Clean();
			base.OnClosed(e);
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			// The maps are edited in place by the control, so the object passed here already holds
			// the user's replacements.
			if (WorkingObject != null)
			{
				WorkingObject.ReplaceDbInfos(DbConnectionMaps);
			}

			Close();
		}

        #region Localization

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            this.Text = Localizable.Controls.FormDbConnectionMapsEditor_Text;
        }
        #endregion Localization

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dbConnectionMapsControl = new Selmerel.WindowsControls.DbConnectionMapsControl();
            this.panelBody.SuspendLayout();
            this.panelBotom.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.BackColor = System.Drawing.SystemColors.Window;
            this.bitmapButtonOK.Location = new System.Drawing.Point(558, 0);
            this.bitmapButtonOK.Size = new System.Drawing.Size(70, 23);
            this.bitmapButtonOK.UseVisualStyleBackColor = false;
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.BackColor = System.Drawing.SystemColors.Window;
            this.bitmapButtonCancel.Location = new System.Drawing.Point(628, 0);
            this.bitmapButtonCancel.UseVisualStyleBackColor = false;
            // 
            // panelBody
            // 
            this.panelBody.BackColor = System.Drawing.SystemColors.Window;
            this.panelBody.Controls.Add(this.dbConnectionMapsControl);
            this.panelBody.Size = new System.Drawing.Size(698, 507);
            // 
            // panelBotom
            // 
            this.panelBotom.BackColor = System.Drawing.SystemColors.Window;
            this.panelBotom.Location = new System.Drawing.Point(0, 507);
            this.panelBotom.Size = new System.Drawing.Size(698, 23);
            // 
            // dbConnectionMapsControl
            // 
            this.dbConnectionMapsControl.AllowSkinning = true;
            this.dbConnectionMapsControl.BackColor = System.Drawing.SystemColors.Window;
            this.dbConnectionMapsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dbConnectionMapsControl.Location = new System.Drawing.Point(86, 34);
            this.dbConnectionMapsControl.Name = "dbConnectionMapsControl";
            this.dbConnectionMapsControl.Size = new System.Drawing.Size(411, 160);
            this.dbConnectionMapsControl.TabIndex = 0;
            // 
            // FormDbConnectionMapsEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 540);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormDbConnectionMapsEditor";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Change All Database Connections";
            this.panelBody.ResumeLayout(false);
            this.panelBotom.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}
