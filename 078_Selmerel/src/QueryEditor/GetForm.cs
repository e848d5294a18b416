/*
 * A dialog whose OK/Cancel frame comes from the base form and whose body is filled by one
 * GetControl. CurrentGetOptions reads and writes that control's CurrentInstance directly, so the
 * form keeps no options field of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;


namespace Selmerel.QueryEditor
{
	public class GetForm : OKCancelDialogForm
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        private GetControl getControl;

		public GetForm()		{			InitializeComponent();		}

		public VcGetOptions CurrentGetOptions
		{
			get{return getControl.CurrentInstance;}
			set
			{
				getControl.CurrentInstance = value;
			}
		}


        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Runs after the base class localizes its strings and replaces the designer's
            // hard-coded title.
            Text = Localizable.Controls.GetForm_Text;
        }
        protected override void Dispose( bool disposing )
		{
			// InitializeComponent never creates components, so it stays null here; the check keeps
			// Dispose from failing.
			if(disposing && (components != null))
            {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.getControl = new Selmerel.QueryEditor.GetControl();
			this.panelBotom.SuspendLayout();
			this.panelBody.SuspendLayout();
			this.SuspendLayout();
			// 
			// bitmapButtonOK
			// 
			this.bitmapButtonOK.Location = new System.Drawing.Point(344, 0);
			// 
			// bitmapButtonCancel
			// 
			this.bitmapButtonCancel.Location = new System.Drawing.Point(414, 0);
			// 
			// panelBotom
			// 
			this.panelBotom.Location = new System.Drawing.Point(0, 170);
			this.panelBotom.Size = new System.Drawing.Size(484, 23);
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.getControl);
			this.panelBody.Size = new System.Drawing.Size(484, 170);
			// 
			// getControl
			// 
			this.getControl.AllowSkinning = true;
			this.getControl.BackColor = System.Drawing.SystemColors.Window;
			this.getControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.getControl.Location = new System.Drawing.Point(0, 0);
			this.getControl.Name = "getControl";
			this.getControl.Size = new System.Drawing.Size(484, 170);
			this.getControl.TabIndex = 0;
			// 
			// GetForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 193);
			this.helpProvider.SetHelpKeyword(this, null);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "GetForm";
			this.helpProvider.SetShowHelp(this, true);
			this.Text = "Get Specific Version";
			this.panelBotom.ResumeLayout(false);
			this.panelBody.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
