/*
 * A dialog that browses the directory tree of a cloud connection so the user can pick a root
 * folder. Assigning Info stores the connection settings and opens a connection; on failure the
 * error is shown and no listing happens. On success it lists the folders under the current path
 * into the bucket-picker tree. Selecting a node makes it current and expands it, while the expand
 * event makes the node current and lists its child folders. The current node's full path, minus
 * its root label, becomes CurrentPath and is mirrored into FilePathString and the label under the
 * tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls { 
public class FormRootDirectoryCloudBrowser : OKCancelDialogForm
{
	private TreeNode _CurrentNode;

	private CloudConnection _CloudConnection = new CloudConnection();

	private IFSConnection _Connection;

	private string _CurrentPath;

	private string _FilePathString;

	private IFSProvider Provider;

	private IContainer components = null;

	private FSFileProviderPickBucketControl fsFileProviderPickBucketControl1;

	private TableLayoutPanel tableLayoutPanel1;

	private Label labelRootPath;

	public TreeNode CurrentNode
	{
		get
		{
			return _CurrentNode;
		}
		// A null node is only stored. A non-null node is pushed to the picker control and its path
		// is derived.
		set
		{
			_CurrentNode = value;
			if (_CurrentNode != null)
			{
				fsFileProviderPickBucketControl1.CurrentNode = _CurrentNode;
				// The path is stripped here and again in the CurrentPath setter, and the second
				// pass leaves it unchanged. For example, "root\a\b" becomes "\a\b". Splitting that
				// gives "", "a" and "b", which rebuilds to "\a\b".
				CurrentPath = GetPathWithoutRoot(_CurrentNode.FullPath);
				RefreshFilePath();
			}
		}
	}

	private IFSConnection Connection
	{
		get
		{
			return _Connection;
		}
		set
		{
			_Connection = value;
			// Listing uses Provider, so it is taken from the connection before RefreshView runs.
			if (_Connection != null)
			{
				Provider = Connection.Provider;
				RefreshView();
			}
		}
	}

	public FtpConnectInfo Info
	{
		get
		{
			return _CloudConnection.WebInfo;
		}
		set
		{
			_CloudConnection.WebInfo = value;
			// A null value stores the empty settings but keeps the previous connection.
			if (_CloudConnection.WebInfo != null)
			{
				Connection = CreateConnection();
			}
		}
	}

	/// <summary>
	/// Any exception raised while getting the connection is shown in an error box, and null is
	/// returned. The Connection setter then skips listing.
	/// </summary>
	private IFSConnection CreateConnection()
	{
		IFSConnection connection = null;
		try
		{
			connection = _CloudConnection.Connection;
		}
		catch (Exception ex)
		{
			InfoBox.ShowError(ex);
		}
		return connection;
	}

	public string FilePathString
	{
		get
		{
			return _FilePathString;
		}
		set
		{
			// The label under the tree always shows the same text as this property.
			_FilePathString = value;
			labelRootPath.Text = _FilePathString;
		}
	}

	private string CurrentPath
	{
		get
		{
			return _CurrentPath;
		}
		set
		{
			_CurrentPath = GetPathWithoutRoot(value);
			RefreshFilePath();
		}
	}

	public FormRootDirectoryCloudBrowser()
	{
		InitializeComponent();
		InitTree();
		fsFileProviderPickBucketControl1.treeView1.Enabled = true;
		fsFileProviderPickBucketControl1.AllowContextMenu = false;
		CurrentPath = string.Empty;
		fsFileProviderPickBucketControl1.OnBucketSelected += FSFileProviderPickBucketControl1_OnBucketSelected;
		fsFileProviderPickBucketControl1.OnBucketExpanded += FSFileProviderPickBucketControl1_OnBucketExpanded;
	}

	/// <summary>
	/// A null path returns null, and a path with no backslash returns "\". For example, "root"
	/// splits into one part and gives "\", while "root\x" gives "\x".
	/// </summary>
	private string GetPathWithoutRoot(string path)
	{
		if (path == null)
		{
			return null;
		}
		string text = string.Empty;
		string[] array = path.Split(new char[1] { '\\' });
		if (array.Length <= 1)
		{
			return "\\";
		}
		// Starting at index 1 drops the first segment, which is the root node's label.
		for (int i = 1; i < array.Length; i++)
		{
			text += "\\";
			text += array[i];
		}
		return text;
	}

	private void FSFileProviderPickBucketControl1_OnBucketExpanded(TreeNode node)
	{
		fsFileProviderPickBucketControl1.CurrentNode = node;
		// CurrentPath must be updated before RefreshView, because the listing reads it.
		CurrentPath = GetPathWithoutRoot(node.FullPath);
		CurrentNode = node;
		RefreshView();
	}

	private void FSFileProviderPickBucketControl1_OnBucketSelected(TreeNode node)
	{
		// The node is made current first, so the path label updates before the node is expanded.
		CurrentNode = node;
		node.Expand();
	}

	private void RefreshView()
	{
		try
		{
			List<FSItem> list = new List<FSItem>();
			// Only directories are requested, and only one level below the current path.
			ListOptions options = new ListOptions(CurrentPath, "*")
			{
				OnlyDirectories = true,
				Recursive = false
			};
			IEnumerable<FSItem> list2 = Provider.GetList(Connection, options);
			foreach (FSItem item in list2)
			{
				// Every returned item is flagged as a directory before it is handed to the picker.
				item.IsDirectory = true;
				list.Add(item);
			}
			fsFileProviderPickBucketControl1.ItemList = list;
		}
		catch (Exception ex)
		{
			// Errors are shown, including those raised when no connection or provider is set yet,
			// and the picker's previous items are left in place.
			InfoBox.ShowError(ex);
		}
	}

	/// <summary>
	/// The tree is cleared and gets a single node labelled with the localized root text. That node
	/// is made current, so the path starts as "\".
	/// </summary>
	private void InitTree()
	{
		TreeNodeCollection nodes = fsFileProviderPickBucketControl1.treeView1.Nodes;
		nodes.Clear();
		TreeNode treeNode = new TreeNode(Localizable.Strings.root);
		fsFileProviderPickBucketControl1.CurrentNode = treeNode;
		nodes.Add(treeNode);
		CurrentNode = treeNode;
	}

	private void RefreshFilePath()
	{
		// Going through the FilePathString setter also refreshes the label.
		FilePathString = CurrentPath;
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
		this.fsFileProviderPickBucketControl1 = new Selmerel.WindowsControls.FSFileProviderPickBucketControl();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.labelRootPath = new System.Windows.Forms.Label();
		this.panelBody.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		base.SuspendLayout();
		this.panelBody.Controls.Add(this.tableLayoutPanel1);
		this.panelBody.Size = new System.Drawing.Size(498, 397);
		this.fsFileProviderPickBucketControl1.AllowSkinning = true;
		this.fsFileProviderPickBucketControl1.ApplyControlFormatting = false;
		this.fsFileProviderPickBucketControl1.CurrentNode = null;
		this.fsFileProviderPickBucketControl1.ItemList = null;
		this.fsFileProviderPickBucketControl1.Location = new System.Drawing.Point(3, 3);
		this.fsFileProviderPickBucketControl1.Name = "fsFileProviderPickBucketControl1";
		this.fsFileProviderPickBucketControl1.Size = new System.Drawing.Size(492, 367);
		this.fsFileProviderPickBucketControl1.TabIndex = 1;
		this.tableLayoutPanel1.ColumnCount = 1;
		this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
		this.tableLayoutPanel1.Controls.Add(this.fsFileProviderPickBucketControl1, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.labelRootPath, 0, 1);
		this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.tableLayoutPanel1.RowCount = 2;
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.tableLayoutPanel1.Size = new System.Drawing.Size(498, 397);
		this.tableLayoutPanel1.TabIndex = 2;
		this.labelRootPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
		this.labelRootPath.AutoSize = true;
		this.labelRootPath.Location = new System.Drawing.Point(3, 375);
		this.labelRootPath.Name = "labelRootPath";
		this.labelRootPath.Padding = new System.Windows.Forms.Padding(3);
		this.labelRootPath.Size = new System.Drawing.Size(22, 19);
		this.labelRootPath.TabIndex = 2;
		this.labelRootPath.Text = "...";
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(498, 420);
		this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
		base.Name = "FormRootDirectoryCloudBrowser";
		base.ShowCancel = true;
		this.helpProvider.SetShowHelp(this, true);
		this.Text = "Cloud Browser";
		this.panelBody.ResumeLayout(false);
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		base.ResumeLayout(false);
	}

}
}
