/*
 * A Windows Forms tree that loads storage folders on demand: expanding or selecting a node records
 * it as CurrentNode and raises an event so the host can fetch that folder's contents. The host
 * then assigns ItemList, which rebuilds CurrentNode's children from the directory entries only.
 * While that rebuild runs, the _Refresh flag makes the selection and expand handlers do nothing. A
 * right-click on the selected node builds a context menu, and its entries pass copy, cut, paste,
 * delete, create-folder, refresh and connection-delete requests to subscribers through events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public partial class FSFileProviderPickBucketControl : BaseUserControl
	{
	    private static int TreeViewNodeFontSize = 10;
	    private static string TreeViewFontFamily = "Segoe UI";
		private readonly ContextMenuStrip contextMenuStrip1;

		private List<FSItem> _ItemList;
		/// <summary>
		/// Assigning a list rebuilds the children of CurrentNode; assigning null only stores null
		/// and leaves the tree as it is.
		/// </summary>
		public List<FSItem> ItemList
		{
			get => _ItemList;
			set
			{
				_ItemList = value;
				if (_ItemList != null)
				{
					RefreshView();
				}
			}
		}

		public delegate void BucketSelected(TreeNode node);

		public event BucketSelected OnBucketSelected;

        public delegate void BucketExpanded(TreeNode node);

		public event BucketExpanded OnBucketExpanded;

        public delegate void NodeRename(TreeNode n, string oldName);

		public event NodeRename OnNodeRenamed;

		public delegate bool CanRename(TreeNode n);

		public event CanRename OnCanRename;

		public delegate void DeleteConnection(TreeNode node);

		public event DeleteConnection OnDeleteConnection;

		public delegate void CloudFileActionPerformed(List<TreeNode> nodes, CloudFileActions action);

		public event CloudFileActionPerformed OnCloudFileActionPerformed;

		public delegate void CreateFolder();

		public event CreateFolder OnCreateFolder;

		public delegate void RefreshClicked();

		public event RefreshClicked OnRefreshClicked;

	    public bool AllowContextMenu { get; set; } = true;

        /// <summary>
        /// Set by BeforeExpand and AfterSelect, and read by RefreshView as the parent of the
        /// rebuilt children, so ItemList must be assigned after the event that chose the node.
        /// </summary>
        public TreeNode CurrentNode { get; set; }

		/// <summary>
		/// Set to true when a rename throws, just before the parent folder is expanded again.
		/// </summary>
		public bool forceReload;

		/// <summary>
		/// True only inside RefreshView, so that changes to the nodes do not re-enter the host
		/// through the expand and select handlers.
		/// </summary>
		bool _Refresh = false;

		public FSFileProviderPickBucketControl()
		{
			InitializeComponent();
			contextMenuStrip1 = new ContextMenuStrip();
			forceReload = false;
			treeView1.Enabled = false;
			ImageList imageList = new ImageList { ImageSize = new Size(18, 18) };
			// The keys added here are the ImageKey strings given to nodes later; the
			// FSProviderType.None key shows the cancel icon on the empty-folder marker.
			if (!DesignMode)
			{
                imageList.Images.Add(Images.FolderSmall, WinFormsIconManager.GetImage(Images.FolderSmall));
				imageList.Images.Add(Images.FolderOpenSmall, WinFormsIconManager.GetImage(Images.FolderOpenSmall));
				imageList.Images.Add(Images.Azure, WinFormsIconManager.GetImage(Images.Azure));
				imageList.Images.Add(Images.AmazonS3, WinFormsIconManager.GetImage(Images.AmazonS3));
				imageList.Images.Add(nameof(FSProviderType.None), WinFormsIconManager.GetImage("CancelIcon"));
                imageList.Images.Add(Images.TextFile16, WinFormsIconManager.GetImage(Images.TextFile16));
                imageList.Images.Add(Images.ThisPCIcon,WinFormsIconManager.GetImage(Images.ThisPCIcon));
				imageList.Images.Add(Images.ServerDriveIcon, WinFormsIconManager.GetImage(Images.ServerDriveIcon));
            }
			treeView1.ImageList = imageList;
			treeView1.AfterSelect += TreeView1_AfterSelect;
			treeView1.AfterExpand += TreeView1_AfterExpand;
			treeView1.BeforeExpand += TreeView1_BeforeExpand;
			treeView1.AfterCollapse += TreeView1_AfterColapse;
            treeView1.Font = new System.Drawing.Font(TreeViewFontFamily, TreeViewNodeFontSize);
        }

		private void PasteItem_Click(Object sender, EventArgs e)
		{
			var nodes = new List<TreeNode> { treeView1.SelectedNode};
			OnCloudFileActionPerformed?.Invoke(nodes, CloudFileActions.Paste);
		}

		private void CutItem_Click(Object sender, EventArgs e)
		{
            var nodes = new List<TreeNode> { treeView1.SelectedNode };
            OnCloudFileActionPerformed?.Invoke(nodes, CloudFileActions.Cut);
        }

		private void CopyItem_Click(Object sender, EventArgs e)
		{
            var nodes = new List<TreeNode> { treeView1.SelectedNode };
            OnCloudFileActionPerformed?.Invoke(nodes, CloudFileActions.Copy);
        }

		private void DeleteItem_Click(Object sender, EventArgs e)
		{
			var nodes = new List<TreeNode> { treeView1.SelectedNode };
			OnCloudFileActionPerformed?.Invoke(nodes, CloudFileActions.Delete);
        }

        /// <summary>
        /// The host runs synchronously under a wait cursor, and may assign ItemList here to replace
        /// the loading placeholder before the node opens.
        /// </summary>
        void TreeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			if(_Refresh) return;
			CurrentNode = e.Node;
            Cursor.Current = Cursors.WaitCursor;
            OnBucketExpanded?.Invoke(CurrentNode);
			Cursor.Current = Cursors.Default;
		}

		private void TreeView1_AfterExpand(object sender, TreeViewEventArgs e)
		{
            // An expanded node with no children causes a loading placeholder to be added under
            // the node itself.
            if (e.Node.Nodes.Count == 0)
            {
                // A childless node gets a placeholder, so the check below collapses it again at
                // once.
                e.Node.Nodes.Add(new LocLiterals().PlaceHolderForLoading);
            }

            if (e.Node.Nodes.Count > 0)
            {
				// If the host loaded nothing, the first child is still the placeholder, and the
				// node closes. A folder that turned out empty holds the NoDirectory marker from
				// RefreshView and closes the same way.
				if (e.Node.Nodes[0].Text == new LocLiterals().PlaceHolderForLoading )
				{
					e.Node.Collapse();
					return;
				}
                if (e.Node.Nodes[0].Text == new LocLiterals().NoDirectory)
                {
                    e.Node.Collapse();
					return;
                }
                // Top-level nodes keep their provider icon; only folders below them switch to the
                // open-folder image.
                if (!ProviderSelected(e.Node))
                {
                    e.Node.ImageKey = Images.FolderOpenSmall;
                    e.Node.SelectedImageKey = Images.FolderOpenSmall;
				}
               
            }
        }

        private void TreeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
	        if (_Refresh) return;
			CurrentNode = treeView1.SelectedNode;
            // Selecting the empty-folder marker, or any node whose path contains its text, does
            // not call the host.
            if (CurrentNode.FullPath.Contains(new LocLiterals().NoDirectory))
                return;
            Cursor.Current = Cursors.WaitCursor;
            OnBucketSelected?.Invoke(CurrentNode);
            Cursor.Current = Cursors.Default;
		}

		void TreeView1_AfterColapse(object sender, TreeViewEventArgs e)
		{
            if (!ProviderSelected(e.Node))
            {
                e.Node.ImageKey = Images.FolderSmall;
                e.Node.SelectedImageKey = Images.FolderSmall;
			}
          
        }

		private bool ProviderSelected(TreeNode node)
		{
			// Searches only the top-level collection, so this is true only for nodes at the first
			// level of the tree.
			return treeView1.Nodes.Contains(node);
		}

		public void ClearNodes()
		{
			if(_Refresh) return;
			treeView1.Nodes.Clear();
			treeView1.Enabled = false;
		}

		void RefreshView()
		{
			if (ItemList == null)
			{
				return;
			}
            _Refresh = true;
			try
			{
				if (CurrentNode != null)
				{
					// Removes the old children of the node, including its loading placeholder,
					// before adding the fresh entries.
					CurrentNode.Nodes.Clear();
				}
				treeView1.BeginUpdate();
				// Sorts the caller's list in place with a culture-sensitive compare of Name.
				ItemList.Sort((x, y) => string.Compare(x.Name, y.Name));
				foreach (var item in ItemList)
				{
					if (!item.IsDirectory)
						continue;
					// With no CurrentNode nothing is added; the list is only sorted.
					var node = CurrentNode?.Nodes.Add(item.Name);
					if (node != null)
					{
						node.ImageKey = Images.FolderSmall;
						node.Nodes.Clear();
						node.Tag = item;
						// The placeholder gives each folder an expand arrow before its children
						// are loaded.
						node.Nodes.Add(new LocLiterals().PlaceHolderForLoading);
					}
				}
				// For example, a list that holds only files skips every entry, leaves zero
				// children, and gets the marker instead.
				if (CurrentNode != null && CurrentNode.Nodes.Count == 0)
				{
					var node = CurrentNode.Nodes.Add(new LocLiterals().NoDirectory);
					node.ImageKey = nameof(FSProviderType.None);
					node.SelectedImageKey = nameof(FSProviderType.None);
				}
			}
			finally
			{
				treeView1.EndUpdate();
			}
			_Refresh = false;
		}

		TreeNode GetNodeRoot(TreeNode node)
		{
			// Walks up the Parent links until it reaches a node with no parent, the top-level
			// ancestor.
			if (node.Parent == null)
			{
				return node;
			}
			return GetNodeRoot(node.Parent);
		}

		private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Renaming is refused for top-level nodes, when no one handles OnNodeRenamed, or when
			// OnCanRename returns false.
			if (treeView1.Nodes.Contains(e.Node) || OnNodeRenamed == null)
			{
				e.CancelEdit = true;
			}

			if (OnCanRename != null && !OnCanRename(e.Node))
			{
				e.CancelEdit = true;
			}
		}

		private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// An unchanged or empty label cancels the edit. Label is null when the user leaves the
			// text as it was.
			if (e.Node.Text == e.Label || string.IsNullOrEmpty(e.Label))
			{
				e.CancelEdit = true;
				return;
			}

			try
			{
				// Receives the node, which still has its old Text, and the newly typed label.
				OnNodeRenamed?.Invoke(e.Node, e.Label);
                RefreshView();
			}
			catch (Exception exception)
			{
				// Collapsing and then expanding the parent runs BeforeExpand again, so the host
				// reloads the folder after showing the error.
				e.Node.Parent.Collapse();
				InfoBox.ShowError(exception);
				forceReload = true;
				e.Node.Parent.Expand();
			}
		}

		private void TreeView1_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right) return;
			// The menu opens only when the click lands inside the bounds of the node that is
			// already selected.
			if (treeView1.SelectedNode == null || !treeView1.SelectedNode.Bounds.Contains(e.Location))	return;
			BuildContextMenu();
			contextMenuStrip1.Show(Cursor.Position);
		}

		public bool Select(string itemName)
		{
			if (string.IsNullOrEmpty(itemName)) return false;
			// Compares names without regard to case, among the direct children of the selected
			// node; the first match becomes selected.
			foreach (TreeNode node in treeView1.SelectedNode.Nodes)
			{
				if (node.Text.ToLower() == itemName.ToLower())
				{
					treeView1.SelectedNode = node;
					return true;
				}
			}
			return false;
		}

		private void BuildContextMenu()
		{
			contextMenuStrip1.Items.Clear();
			// The empty-folder marker gets no menu, and neither does any node when
			// AllowContextMenu is false.
			if (EmptyItemCheck(treeView1.SelectedNode) || !AllowContextMenu) return;
			if (IsLocalItem()) return;

			// Top-level connections offer only Delete; other top-level nodes get no entries.
			if (IsRootItem())
			{
				if (IsConnection())
					contextMenuStrip1.Items.Add(Localizable.Strings.Delete, null, DeleteConnection_Click);
				return;
			}

			contextMenuStrip1.Items.Add(Localizable.Strings.Copy, null, CopyItem_Click);
			contextMenuStrip1.Items.Add(Localizable.Strings.Cut, null, CutItem_Click);
			var item = contextMenuStrip1.Items.Add(Localizable.Strings.Paste, null, PasteItem_Click);
			// Paste is enabled only while the clipboard holds data under the full type name of
			// CloudClipboardObject.
			item.Enabled = Clipboard.ContainsData(typeof(CloudClipboardObject).FullName);
			contextMenuStrip1.Items.Add(Localizable.Strings.Delete, null, DeleteItem_Click);
			// Nodes below the top level carry the FSItem that RefreshView stored in Tag.
			if (((FSItem)treeView1.SelectedNode.Tag).IsDirectory)
			{
				contextMenuStrip1.Items.Add(Localizable.Strings.CreateFolder, null, CreateFolder_Click);
				contextMenuStrip1.Items.Add(Localizable.Strings.Refresh, null, RefreshButton_Click);
			}
		}

		private void RefreshButton_Click(Object sender, EventArgs e)
		{
			OnRefreshClicked?.Invoke();
		}

		private void CreateFolder_Click(Object sender, EventArgs e)
		{
			OnCreateFolder?.Invoke();
		}

		private void DeleteConnection_Click(Object sender, EventArgs e)
		{
            // Deletion is passed on only for top-level nodes.
            if (ProviderSelected(treeView1.SelectedNode))
			   OnDeleteConnection?.Invoke(treeView1.SelectedNode);
		}

		bool IsRootItem()
		{
			return treeView1.Nodes.Contains(treeView1.SelectedNode);
		}

		bool IsConnection()
		{
			return treeView1.SelectedNode.Tag is CloudConnection;
        }

		bool IsLocalItem()
		{
			if (treeView1.SelectedNode.Tag is CloudConnection connection)
			{
                // Disk-type connections get no context menu at all.
                return connection.WebInfo?.ProviderType == FSProviderType.disk;
			}
			return false;
		}

        static bool EmptyItemCheck(TreeNode focusedItem)
        {
            // Recognises the marker that RefreshView adds to a folder with no subfolders.
            return focusedItem.Text == new LocLiterals().NoDirectory;
        }
    }


}
