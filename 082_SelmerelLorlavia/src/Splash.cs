/*
 * Splash window for startup that shows the entry assembly's version over a background image. While
 * it is open it is subscribed to the app domain's assembly-load event and unsubscribes in
 * OnClosing. License info reaches it through DisplayLicenseInfo, which can be called from any
 * thread because RefreshLicenseView moves the work onto the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Licensing;

namespace Selmerel.Lorlavia
{
	public class Splash : ShadowForm
	{
		protected Label labelCopyright;

		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Label labelVersionlabel;
		protected System.Windows.Forms.Label labelVersionNumber;
		private System.Windows.Forms.Label label1;

		public static Queue<string> AsmLoads = new Queue<string>();
		public Splash()
		{
			InitializeComponent();
			this.BackgroundImage = TransferUISkeleton.Properties.Resources.comp21;

			// The app domain holds this delegate and through it the form, so OnClosing must remove
			// it again or the closed splash stays reachable.
			AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;

			this.labelVersionlabel.Visible = true;
			this.labelVersionNumber.Visible = true;

		}

		private Selmerel.Core.ILicenseManager LicenseManager
		{
			get
			{
				return JaldaLinContext.LicenseManager;
			}
		}


		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			AppDomain.CurrentDomain.AssemblyLoad -= CurrentDomain_AssemblyLoad;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.labelVersionNumber.Text = Assembly.GetEntryAssembly().GetName().Version.ToString();
		}

		private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{			
		}

		private void RefreshLicenseView(LicenseInfo2 info)						
		{
			// Invoke blocks the calling thread until the UI thread has run
			// PerformRefreshLicenseView, so controls are only touched on their own thread.
			if(this.InvokeRequired)
			{
				this.Invoke(new SetLicenseInfoDelegate(PerformRefreshLicenseView), new object[] {info});
			}
			else
			{
				PerformRefreshLicenseView(info);
			}
		}

		private void PerformRefreshLicenseView(LicenseInfo2 info)
		{
			this.Update();
		}

		private void timer2_Tick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void frmSplash_Load(object sender, EventArgs e)
		{
			this.labelVersionlabel.BackColor = Color.Transparent;
			this.labelVersionNumber.BackColor = Color.Transparent;
			this.labelCopyright.BackColor = Color.Transparent;
			this.labelCopyright.ForeColor = Color.SteelBlue;
		}

		internal void DisplayLicenseInfo()
		{
			// Returns silently when there is no license manager or it has no current info, so
			// calling this early in startup is harmless.
			if (LicenseManager == null || LicenseManager.CurrentLicensingInfo == null)
			{
				return;
			}
			this.RefreshLicenseView(this.LicenseManager.CurrentLicensingInfo);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			// Runs after the base localization, so these localized texts replace the designer
			// defaults for the caption and title.
			this.labelVersionlabel.Text = Localization.Localizable.Controls.Splash_labelVersionlabel_Text;

			this.Text = Localization.Localizable.Controls.Splash_Text;
		}

		private delegate void SetLicenseInfoDelegate(LicenseInfo2 info);

		private delegate void SetTextValueDelegate(String value);

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
			labelCopyright = new System.Windows.Forms.Label();
			labelVersionlabel = new System.Windows.Forms.Label();
			labelVersionNumber = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			SuspendLayout();
			// 
			// labelCopyright
			// 
			labelCopyright.BackColor = System.Drawing.Color.Transparent;
			labelCopyright.Font = new System.Drawing.Font("Segoe UI", 8.25f);
			labelCopyright.ForeColor = System.Drawing.Color.SteelBlue;
			labelCopyright.Location = new System.Drawing.Point(46, 291);
			labelCopyright.Name = "labelCopyright";
			labelCopyright.Size = new System.Drawing.Size(541, 87);
			labelCopyright.TabIndex = 2;
			labelCopyright.Text = "The source code is owned by Selmerel Software and is protected by copyright laws and international copyright treaties, as well as other intellectual property laws and treaties. All right, title and interest in the source code (including any images, photographs, animations, video, audio, music, and text incorporated into the source code) are owned by Selmerel Software and should not be used, duplicated, modified or transmitted in any form without written permission from Selmerel Software.";
			labelCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelVersionlabel
			// 
			labelVersionlabel.AutoSize = true;
			labelVersionlabel.BackColor = System.Drawing.SystemColors.Window;
			labelVersionlabel.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (0));
			labelVersionlabel.ForeColor = System.Drawing.Color.SteelBlue;
			labelVersionlabel.Location = new System.Drawing.Point(496, 418);
			labelVersionlabel.Name = "labelVersionlabel";
			labelVersionlabel.Size = new System.Drawing.Size(44, 14);
			labelVersionlabel.TabIndex = 7;
			labelVersionlabel.Text = "Version";
			// 
			// labelVersionNumber
			// 
			labelVersionNumber.AutoSize = true;
			labelVersionNumber.BackColor = System.Drawing.SystemColors.Window;
			labelVersionNumber.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (0));
			labelVersionNumber.ForeColor = System.Drawing.Color.SteelBlue;
			labelVersionNumber.Location = new System.Drawing.Point(545, 418);
			labelVersionNumber.Name = "labelVersionNumber";
			labelVersionNumber.Size = new System.Drawing.Size(0, 14);
			labelVersionNumber.TabIndex = 8;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.BackColor = System.Drawing.Color.Transparent;
			label1.ForeColor = System.Drawing.SystemColors.Desktop;
			label1.Location = new System.Drawing.Point(27, 420);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(165, 13);
			label1.TabIndex = 9;
			label1.Text = "Copyright ©2020 Selmerel Software";
			// 
			// Splash
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			ClientSize = new System.Drawing.Size(634, 452);
			Controls.Add(label1);
			Controls.Add(labelVersionNumber);
			Controls.Add(labelVersionlabel);
			Controls.Add(labelCopyright);
			helpProvider.SetHelpNavigator((System.Windows.Forms.Control)this, System.Windows.Forms.HelpNavigator.Topic);
			Margin = new System.Windows.Forms.Padding(4);
			MinimumSize = ClientSize;
			Name = "Splash";
			helpProvider.SetShowHelp((System.Windows.Forms.Control)this, true);
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Form1";
			Load += frmSplash_Load;
			ResumeLayout(false);
			PerformLayout();
		}
	}

}
