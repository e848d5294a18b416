/*
 * A dialog that shows a project's name and regression data directory, writes edits back to the
 * Project, and offers a Reset that deletes the regression baseline and current directories.
 * Assigning Project calls RefreshView, which fills the controls while _ModifiedByRefresh is
 * raised. That flag stops the change handlers from writing the refreshed values straight back.
 * Project must be assigned before any edit, since both handlers dereference it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Versioning;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public class FormProjectProperties : OKCancelDialogForm
	{
		/// <summary>
		/// True only while RefreshView is copying project values into the controls.
		/// </summary>
		private bool _ModifiedByRefresh;
		private Project _Project;
		private System.ComponentModel.IContainer components;
		private FileTextBoxWithButtonControl fileTextBoxWithButtonControlRegressionDataDir;
		private Label labelProjectName;
		private Label label1;
		private Button buttonReset;

		public FormProjectProperties()
		{
			InitializeComponent();
			// Subscribed after InitializeComponent because the control is created there.
			fileTextBoxWithButtonControlRegressionDataDir.FilePathChanged += fileTextBoxWithButtonControlRegressionDataDir_FilePathChanged;
		}

		private void fileTextBoxWithButtonControlRegressionDataDir_FilePathChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Writes straight to the project, so the change holds even if the dialog is later
			// cancelled.
			Project.RegressionProperties.RegressionDataDirectory = fileTextBoxWithButtonControlRegressionDataDir.FilePath;
		}

		public Project Project
		{
			get { return _Project; }
			set
			{
				_Project = value;
				RefreshView();
			}
		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Wired in InitializeComponent to labelProjectName's TextChanged, so the label's text
			// becomes the project name.
			Project.Name = labelProjectName.Text;
		}

		private void RefreshView()
		{
			// Raised before the control writes and cleared after, because each write fires a
			// change handler.
			_ModifiedByRefresh = true;
			labelProjectName.Text = Project.Name;
			fileTextBoxWithButtonControlRegressionDataDir.FilePath = Project.RegressionProperties.RegressionDataDirectory;
			_ModifiedByRefresh = false;
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			try
			{
				// Each directory is deleted recursively, and only when its path is non-blank and
				// the directory exists.
				if (!String.IsNullOrWhiteSpace(Project.RegressionProperties.BaselineDirectory) &&
					FilePath.DirectoryExists(Project.RegressionProperties.BaselineDirectory))
				{
					FilePath.DeleteDirectory(Project.RegressionProperties.BaselineDirectory, true);
				}

				if (!String.IsNullOrWhiteSpace(Project.RegressionProperties.CurrentDirectory) &&
					FilePath.DirectoryExists(Project.RegressionProperties.CurrentDirectory))
				{
					FilePath.DeleteDirectory(Project.RegressionProperties.CurrentDirectory, true);
				}
				// Shown only if neither delete threw.
				InfoBox.ShowMessage(Messages.ResetSuccessful.Text);
			}
			catch (IOException ex)
			{
				// Only IOException is reported here; other exceptions propagate to the caller.
				InfoBox.ShowError(this, ex);
			}

		}

		protected override void LocalizeStrings()
		{
			// Base texts are localized first so the assignments below override them.
			base.LocalizeStrings();

			label1.Text = Localizable.Controls.FormProjectProperties_label1_Text;
			fileTextBoxWithButtonControlRegressionDataDir.Description = Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_Description;
			fileTextBoxWithButtonControlRegressionDataDir.DirectoryDefaultTag = Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_DirectoryDefaultTag;
			fileTextBoxWithButtonControlRegressionDataDir.FilePathLabelText = Localizable.Controls.FormProjectProperties_fileTextBoxWithButtonControlRegressionDataDir_FilePathLabelText;
			buttonReset.Text = Localizable.Controls.FormProjectProperties_buttonReset_Text;

			Text = Localizable.Controls.FormProjectProperties_Text;
		}

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and lays them out inside panelBody and panelBotom, which come from
		/// OKCancelDialogForm, with layout suspended until all are placed.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.labelProjectName = new System.Windows.Forms.Label();
			this.fileTextBoxWithButtonControlRegressionDataDir = new Selmerel.WindowsControls.FileTextBoxWithButtonControl();
			this.buttonReset = new System.Windows.Forms.Button();
			this.panelBotom.SuspendLayout();
			this.panelBody.SuspendLayout();
			this.SuspendLayout();
			// 
			// bitmapButtonOK
			// 
			this.bitmapButtonOK.Location = new System.Drawing.Point(583, 0);
			// 
			// bitmapButtonCancel
			// 
			this.bitmapButtonCancel.Location = new System.Drawing.Point(653, 0);
			// 
			// panelBotom
			// 
			this.panelBotom.Location = new System.Drawing.Point(0, 295);
			this.panelBotom.Size = new System.Drawing.Size(723, 23);
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.buttonReset);
			this.panelBody.Controls.Add(this.fileTextBoxWithButtonControlRegressionDataDir);
			this.panelBody.Controls.Add(this.labelProjectName);
			this.panelBody.Controls.Add(this.label1);
			this.panelBody.Size = new System.Drawing.Size(723, 295);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Project Name :";
			// 
			// labelProjectName
			// 
			this.labelProjectName.AutoSize = true;
			this.labelProjectName.BackColor = System.Drawing.SystemColors.Window;
			this.labelProjectName.Location = new System.Drawing.Point(96, 13);
			this.labelProjectName.Name = "tlabelProjectName";
			this.labelProjectName.Size = new System.Drawing.Size(292, 20);
			this.labelProjectName.TabIndex = 1;
			this.labelProjectName.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			// 
			// fileTextBoxWithButtonControlRegressionDataDir
			// 
			this.fileTextBoxWithButtonControlRegressionDataDir.AllowSkinning = true;
			this.fileTextBoxWithButtonControlRegressionDataDir.BackColor = System.Drawing.SystemColors.Window;
			this.fileTextBoxWithButtonControlRegressionDataDir.Description = "Regression Data Directory";
			this.fileTextBoxWithButtonControlRegressionDataDir.DirectoryDefaultTag = "GeneralDirectory";
			this.fileTextBoxWithButtonControlRegressionDataDir.FilePathLabelText = "Path:";
			this.fileTextBoxWithButtonControlRegressionDataDir.FileTypes = ((Selmerel.Core.FileTypes)((Selmerel.Core.FileTypes.Directory | Selmerel.Core.FileTypes.Any)));
			this.fileTextBoxWithButtonControlRegressionDataDir.FileUsage = Selmerel.Core.FileUsage.Read;
			this.fileTextBoxWithButtonControlRegressionDataDir.IsDirectory = true;
			this.fileTextBoxWithButtonControlRegressionDataDir.Location = new System.Drawing.Point(12, 54);
			this.fileTextBoxWithButtonControlRegressionDataDir.Name = "fileTextBoxWithButtonControlRegressionDataDir";
			this.fileTextBoxWithButtonControlRegressionDataDir.Size = new System.Drawing.Size(591, 60);
			this.fileTextBoxWithButtonControlRegressionDataDir.TabIndex = 2;
			// 
			// buttonReset
			// 
			this.buttonReset.BackColor = System.Drawing.SystemColors.Window;
			this.buttonReset.Location = new System.Drawing.Point(528, 120);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(75, 23);
			this.buttonReset.TabIndex = 3;
			this.buttonReset.Text = "Reset ";
			this.buttonReset.UseVisualStyleBackColor = false;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// FormProjectProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(723, 318);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "FormProjectProperties";
			this.helpProvider.SetShowHelp(this, true);
			this.Text = "Project Properties";
			this.panelBotom.ResumeLayout(false);
			this.panelBody.ResumeLayout(false);
			this.panelBody.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion Windows Form Designer generated code
	}
}
