/*
 * A dialog wrapping a file path browser control. It passes a file context through to that control
 * and exposes the chosen path. Outside design mode, the constructor builds the controls, restores
 * the stored size and subscribes to the control's path-change event, which copies the path into a
 * private field. OK closes the dialog only when the control's OkClicked returns true. The size is
 * saved when the window handle is destroyed. The recent-path helpers label cloud paths with their
 * provider description.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls { 
public class FormFilePathBrowserControl : OKCancelDialogForm
{
	private readonly string DefaultWidthTag = "FilePathBrowserDefaultWidth";
	private readonly string DefaultHeightTag = "FilePathBrowserDefaultHeight";
	private string _FilePathString;
	private IContainer components = null;
	private FilePathBrowserControl filePathBrowserControl1;

	private static string MruTag => Localizable.Strings.RecentCloudPaths;

	/// <summary>
	/// Reads always come from the browser control. The setter only updates the private field, so
	/// assigning a value does not change what the getter returns.
	/// </summary>
	public string FilePathString
	{
		get
		{
			return filePathBrowserControl1.FilePathString;
		}
		set
		{
			_FilePathString = value;
		}
	}

	public FilePathBrowserControl FilePathBrowserControl => filePathBrowserControl1;

	public IFileContext FileContext
	{
		get
		{
			return filePathBrowserControl1.FileContext;
		}
		set
		{
			filePathBrowserControl1.FileContext = value;
		}
	}

	public FormFilePathBrowserControl()
	{
		// The controls are created, sized and wired only when the form is not reported as being in
		// design mode.
		if (!base.DesignMode)
		{
			InitializeComponent();
			RestoreDefaultSize();
			filePathBrowserControl1.OnFilePathChanged += FilePathBrowserControl1_OnFilePathChanged;
		}
	}

	private void RestoreDefaultSize()
	{
		if (int.TryParse(JaldaLinContext.UserContext.Retrieve(DefaultWidthTag), out var result))
		{
			base.Width = result;
		}
		if (int.TryParse(JaldaLinContext.UserContext.Retrieve(DefaultHeightTag), out var result2))
		{
			base.Height = result2;
		}
	}

	private void FilePathBrowserControl1_OnFilePathChanged()
	{
		FilePathString = filePathBrowserControl1.FilePathString;
	}

	protected override void bitmapButtonOK_Click(object sender, EventArgs e)
	{
		// The control decides whether the current selection is acceptable. A false result sets
		// DialogResult to None, which keeps the dialog open.
		if (filePathBrowserControl1.OkClicked())
		{
			base.bitmapButtonOK_Click(sender, e);
		}
		else
		{
			base.DialogResult = DialogResult.None;
		}
	}

	/// <summary>
	/// Saving on handle destruction captures the size however the dialog was closed.
	/// </summary>
	protected override void OnHandleDestroyed(EventArgs e)
	{
		JaldaLinContext.UserContext.DepositDefault(DefaultWidthTag, base.Width.ToString());
		JaldaLinContext.UserContext.DepositDefault(DefaultHeightTag, base.Height.ToString());
		base.OnHandleDestroyed(e);
	}

	/// <summary>
	/// Non-cloud paths are returned unchanged. Cloud paths become the provider description, then ":
	/// ", then the path. If no web info is found, the null-conditional yields an empty prefix and
	/// the result is ": " plus the path.
	/// </summary>
	private string BuildPathDescription(string path)
	{
		if (!CloudPath.IsCloudPath(path))
		{
			return path;
		}
		return CloudPath.GetWebInfo(path, filePathBrowserControl1.FileContext)?.ProviderType.GetDescription() + ": " + path;
	}

	public void AddToMru(string path)
	{
		// An empty path or an empty localized tag adds nothing.
		if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(MruTag))
		{
			JaldaLinContext.UserContext.AddMruInstance(MruTag, BuildPathDescription(path), path);
		}
	}

	public void AddFilePathToMru(string path)
	{
		if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(MruTag))
		{
			// The folder is the current project path only when a project controller exists and
			// reports that the file exists. A null controller makes the nullable bool default to
			// false, which gives a null folder.
			string folderPath = (JaldaLinContext.ProjectController?.FileExists(path)).GetValueOrDefault() ? JaldaLinContext.ProjectController.CurrentProjectPath : null;
			JaldaLinContext.UserContext.AddMruInstance(MruTag, BuildPathDescription(path), path, folderPath);
		}
	}

	protected override void LocalizeStrings()
	{
		// The title is set before the base localizes the shared dialog parts.
		this.Text = Localizable.Controls.BrowseFiles;
		base.LocalizeStrings();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.filePathBrowserControl1 = new Selmerel.WindowsControls.FilePathBrowserControl();
		this.panelBody.SuspendLayout();
		base.SuspendLayout();
		this.panelBody.Controls.Add(this.filePathBrowserControl1);
		this.panelBody.Location = new System.Drawing.Point(20, 20);
		this.panelBody.Size = new System.Drawing.Size(909, 429);
		this.filePathBrowserControl1.AllowSkinning = true;
		this.filePathBrowserControl1.ApplyControlFormatting = false;
		this.filePathBrowserControl1.BackColor = System.Drawing.SystemColors.Window;
		this.filePathBrowserControl1.DesignerContext = null;
		this.filePathBrowserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.filePathBrowserControl1.FilePath = null;
		this.filePathBrowserControl1.FilePathString = null;
		this.filePathBrowserControl1.FileUsage = Selmerel.Core.FileUsage.Read;
		this.filePathBrowserControl1.IsDirectory = false;
		this.filePathBrowserControl1.Location = new System.Drawing.Point(0, 0);
		this.filePathBrowserControl1.Name = "filePathBrowserControl1";
		this.filePathBrowserControl1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
		this.filePathBrowserControl1.Size = new System.Drawing.Size(909, 429);
		this.filePathBrowserControl1.TabIndex = 0;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(949, 492);
		this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
		base.MaximizeBox = true;
		base.MinimumSize = new System.Drawing.Size(600, 400);
		base.Name = "FormFilePathBrowserControl";
		base.Padding = new System.Windows.Forms.Padding(20);
		base.ShowCancel = true;
		this.helpProvider.SetShowHelp(this, true);
		this.Text = "Browse Files";
		this.panelBody.ResumeLayout(false);
		base.ResumeLayout(false);
	}
}
}
