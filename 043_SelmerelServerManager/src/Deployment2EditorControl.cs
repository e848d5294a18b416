/*
 * A WinForms user control for editing a Deployment2 object, with a name text box and a file path
 * picker for the archive. Each edit is copied straight into the Deployment property by the change
 * handlers. ClearControls raises _ModifiedByRefresh while it blanks the controls, so those resets
 * are not copied back. CreateNew swaps in a fresh object and then clears the controls. Verify
 * throws an exception carrying a user-facing message when the name is invalid or the path is
 * empty.
 */
using static Selmerel.Localization.Localizable;
using System.ComponentModel;
using Selmerel.Transfer;
namespace Selmerel.ServerManager
{
	/// <summary>
	/// Summary description for Deployment2EditorControl.
	/// </summary>
	public class Deployment2EditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// True only while ClearControls is resetting the controls; both change handlers return
		/// early while it is set.
		/// </summary>
		private bool _ModifiedByRefresh = false;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelDeploymentName;
		private System.Windows.Forms.TextBox textBoxDeploymentName;
		private System.Windows.Forms.GroupBox groupBox1;
		private Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl filePathTextBoxAndButtonWithCloudControl1;
		public Deployment2EditorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// CreateNew swaps in a new instance, so a reference taken earlier stops receiving the
		/// user's edits.
		/// </summary>
		public Selmerel.Core.Deployment2 Deployment { get; private set; } = new Selmerel.Core.Deployment2();

		private void textBoxDeploymentName_TextChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;
			Deployment.Name = textBoxDeploymentName.Text;
		}

		private void filePathTextBoxAndButtonWithCloudControl1_FilePathChanged(object sender, System.EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;
			Deployment.ArchivePath = filePathTextBoxAndButtonWithCloudControl1.FilePath.Path;
		}
		internal void CreateNew()
		{
			// The object is replaced before ClearControls, so the next edits go into the new
			// instance.
			Deployment = new Core.Deployment2();
			ClearControls();
		}
		private void ClearControls()
		{
			// Setting the controls below raises their change events at once; the flag makes those
			// handlers skip the write to Deployment.
			_ModifiedByRefresh = true;
			this.filePathTextBoxAndButtonWithCloudControl1.FilePath = new Core.FilePath();
			this.textBoxDeploymentName.Text = string.Empty;
			_ModifiedByRefresh = false;
		}
		
		public void Verify()
		{
			if (!Selmerel.Core.Common.IsValidName(Deployment.Name))
				throw new System.Exception("Please provide a valid Deployment Name.");
			// The path is read from the control, not from Deployment.ArchivePath, while the name
			// is read from Deployment.
			if (string.IsNullOrEmpty(filePathTextBoxAndButtonWithCloudControl1.FilePath.Path))
				throw new System.Exception("Please provide an Archive file path.");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelDeploymentName = new System.Windows.Forms.Label();
			this.textBoxDeploymentName = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.filePathTextBoxAndButtonWithCloudControl1 = new Selmerel.WindowsControls.FilePathTextBoxAndButtonWithCloudControl();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelDeploymentName
			// 
			this.labelDeploymentName.AutoSize = true;
			this.labelDeploymentName.Location = new System.Drawing.Point(18, 22);
			this.labelDeploymentName.Name = "labelDeploymentName";
			this.labelDeploymentName.Size = new System.Drawing.Size(35, 13);
			this.labelDeploymentName.TabIndex = 0;
			this.labelDeploymentName.Text = "Name";
			// 
			// textBoxDeploymentName
			// 
			this.textBoxDeploymentName.Location = new System.Drawing.Point(97, 19);
			this.textBoxDeploymentName.Name = "textBoxDeploymentName";
			this.textBoxDeploymentName.Size = new System.Drawing.Size(419, 20);
			this.textBoxDeploymentName.TabIndex = 1;
			this.textBoxDeploymentName.TextChanged += new System.EventHandler(this.textBoxDeploymentName_TextChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.filePathTextBoxAndButtonWithCloudControl1);
			this.groupBox1.Controls.Add(this.textBoxDeploymentName);
			this.groupBox1.Controls.Add(this.labelDeploymentName);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(5, 5);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(738, 266);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Deployment Details";
			// 
			// filePathTextBoxAndButtonWithCloudControl1
			// 
			this.filePathTextBoxAndButtonWithCloudControl1.AllowFileEdit = true;
			this.filePathTextBoxAndButtonWithCloudControl1.AllowSkinning = true;
			this.filePathTextBoxAndButtonWithCloudControl1.ApplyControlFormatting = false;
			this.filePathTextBoxAndButtonWithCloudControl1.Description = "File Location";
			this.filePathTextBoxAndButtonWithCloudControl1.DesignerContext = null;
			this.filePathTextBoxAndButtonWithCloudControl1.DirectoryDefaultTag = "GeneralDirectory";
			this.filePathTextBoxAndButtonWithCloudControl1.FileContext = null;
			this.filePathTextBoxAndButtonWithCloudControl1.FilePathLabelText = "File Path:";
			this.filePathTextBoxAndButtonWithCloudControl1.FileTypes = Selmerel.Core.FileTypes.AAR;
			this.filePathTextBoxAndButtonWithCloudControl1.FileUsage = Selmerel.Core.FileUsage.Read;
			this.filePathTextBoxAndButtonWithCloudControl1.IsDirectory = false;
			this.filePathTextBoxAndButtonWithCloudControl1.Location = new System.Drawing.Point(9, 45);
			this.filePathTextBoxAndButtonWithCloudControl1.Name = "filePathTextBoxAndButtonWithCloudControl1";
			this.filePathTextBoxAndButtonWithCloudControl1.Size = new System.Drawing.Size(552, 64);
			this.filePathTextBoxAndButtonWithCloudControl1.SuspendFocusBasedNotification = false;
			this.filePathTextBoxAndButtonWithCloudControl1.TabIndex = 2;
			this.filePathTextBoxAndButtonWithCloudControl1.FilePathChanged += new System.EventHandler<System.EventArgs>(this.filePathTextBoxAndButtonWithCloudControl1_FilePathChanged);
			// 
			// Deployment2EditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "Deployment2EditorControl";
			this.Padding = new System.Windows.Forms.Padding(5);
			this.Size = new System.Drawing.Size(748, 491);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
