/*
 * The base for nodes in the cloud file browser tree. Each node starts with a loading placeholder
 * child. Expanding the node asks the shared FileBrowserHandler for the listing at the node's
 * FullPath and replaces its children with folder and file nodes. FullPath is rebuilt from the tree
 * path with the connection name found on the nearest cloud-connection ancestor. Mouse and collapse
 * handlers are attached on Loaded and removed on Unloaded. Selection and double-click events pass
 * the node's path to the handler and to the tree's OnDirectoryFinalized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public class TreeNodeFileBrowserWPF : TreeViewNode
    {
        /// <summary>
        /// Guards against starting a second listing for the same node while one is in progress. It
        /// is reset in finally blocks so that a failed listing does not leave it stuck.
        /// </summary>
        public bool Populating { get; private set; }
        
        public TreeNodeFileBrowserWPF(string text, TreeViewWPF treeView, bool addLoadingPlaceHolder=true) : base(text, null, treeView)
        {            
            // The placeholder gives the node an expander before anything is loaded. Nodes without
            // it never list on expand, because PopulateNodeOnExpand returns when there are no
            // children.
            if (addLoadingPlaceHolder)
            {
                LocLiterals locTexts = new LocLiterals();
                Items.Add(locTexts.PlaceHolderForLoading);
            }
            
            Loaded += TreeNodeFileBrowserWPF_Loaded;
            Unloaded += TreeNodeFileBrowserWPF_Unloaded;
        }

        public virtual bool RenameAllowed => false;

        public override string FullPath => BuildFullPath();

        public FileBrowserHandlerWPF FileBrowserHandler { get; set; }
        public bool IsSettingInitialPath { get; set; }
        
        /// <summary>
        /// Drops the first tree segment, which is the connection node's display label, and uses the
        /// bare connection name in its place, then joins the result with the protocol prefix. For
        /// example, the tree path "Sales (Amazon S3)\\in\\2020" becomes segments Sales, in, 2020.
        /// Without a connection ancestor the result is empty.
        /// </summary>
        private string BuildFullPath()
        {
            CloudConnection connection = GetConnection();
            if (connection == null)
            {
                return string.Empty;
            }

            var path = base.FullPath.Split('\\').Skip(1).Prepend(connection.SharedConnectionName).ToDelimitedPath();
            
            return CloudPath.Join(UriPath.STR_Prot_Cp, path) ?? string.Empty;            
        }

        public virtual void StateChanged(bool collapsed) {
            //Do Nothing
        }

        public CloudConnection GetConnection()
        {
            if (this is TreeNodeCloudConnectionWPF cn)
            {
                return cn.Connection;
            }
            else
            {
                // Walks up through ParentNode until a cloud-connection node is found. A node with
                // no parent yields null.
                return ((TreeNodeFileBrowserWPF)ParentNode)?.GetConnection();
            }
        }
        
        public void Populate()
        {
            if (Populating )
            {
                return;
            }
            
            Populating = true;
            
            try
            {
                // A null handler or a null listing is treated as an empty list. Populating still
                // clears the children, placeholder included.
                var items = FileBrowserHandler?.GetList(FullPath)?.ToList();
                items ??= new List<FSItem>();
                
                Populate(items);
            }
            finally
            {
                Populating = false;
            }
        }

		public async Task PopulateAsync()
		{
			if (Populating)
			{
				return;
			}

			Populating = true;

			try
			{
				// With no handler nothing is listed and the existing children, such as the
				// placeholder, remain.
				if (FileBrowserHandler != null)
				{
					var items = await FileBrowserHandler.GetListAsync(FullPath);

					items = items.ToList();

					Populate(items ?? new List<FSItem>());
				}
			}
			finally
			{
				Populating = false;
			}
		}

		public void Populate(List<FSItem> items)
        {
            TreeViewWPF treeView = GetTree(this);
            // Calls from a background thread are re-run synchronously on the tree's dispatcher,
            // because Items can be changed only on the UI thread.
            if (treeView?.Dispatcher?.CheckAccess() == false)
            {
                var treeNodePopulate = new PopulateDelegate(Populate);
                treeView.Dispatcher?.Invoke( treeNodePopulate, items );
                return;
            }
          
            Mouse.OverrideCursor = Cursors.Wait;
            
            // The children are cleared once before the first item is added. If the list is empty,
            // they are cleared after the loop instead, so a listing always replaces the old
            // children, including the loading placeholder.
            var first = true;

            items.ForEach(n =>
            {               
                if (first)
                {
                    Items.Clear();
                }

                first = false;
                
                if (n.IsDirectory)
                {
                    Items.Add(new TreeNodeFolderWPF(n.Name, TreeView) { ParentNode = this, FileBrowserHandler = this.FileBrowserHandler });
                }                
                else if (FileBrowserHandler?.IncludeFiles == true)
                {
                    // File nodes need a connection ancestor, because GetConnection() is
                    // dereferenced here.
                    Items.Add(new TreeNodeFileWPF(n.Name, n.Extension, GetConnection().WebInfo, TreeView) { ParentNode = this, FileBrowserHandler = this.FileBrowserHandler });
                }
            });

            if ( first )
            {
                Items.Clear();
            }
            Mouse.OverrideCursor = null;
        }

        private delegate void PopulateDelegate(List<FSItem> items);
        
        public virtual void Rename(string newName)
        {
            
        }
        
        
        /// <summary>
        /// Handlers are added on Loaded and removed on Unloaded. A node that is unloaded and
        /// reloaded therefore holds each handler once, not twice.
        /// </summary>
        private void TreeNodeFileBrowserWPF_Loaded(object sender, RoutedEventArgs e)
        {
            SubscribeEvents();
        }
        
        
        private void SubscribeEvents()
        {
            MouseDown += OnBeforeSelect;
            Collapsed += OnAfterCollapse;
            MouseDoubleClick += OnNodeMouseDoubleClick;
        }

        private void TreeNodeFileBrowserWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            MouseDown -= OnBeforeSelect;
            Collapsed -= OnAfterCollapse;
            MouseDoubleClick -= OnNodeMouseDoubleClick;
        }
        
        /// <summary>
        /// Collapsed is a routed event that bubbles, so the collapsed node is taken from
        /// OriginalSource, not from this node.
        /// </summary>
        protected void OnAfterCollapse(object sender, RoutedEventArgs e)
        {
            (e.OriginalSource as TreeNodeFileBrowserWPF)?.StateChanged(true);
        }
        
        protected override async void OnExpanded(RoutedEventArgs e)
        {
            try
            {
                await PopulateNodeOnExpand(e.OriginalSource as TreeNodeFileBrowserWPF);
                
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// An expanded node that still has children (the placeholder or an earlier listing) is
        /// listed again on every expansion. On failure the error is shown and the node is collapsed
        /// again, so it does not stay open with stale content.
        /// </summary>
        private async Task PopulateNodeOnExpand(TreeNodeFileBrowserWPF treeNodeFileBrowser)
        {
            try
            {
                var items = treeNodeFileBrowser?.Items;
                if (items == null || items.Count <= 0)
                {
                    return;
                }
                
                // While the initial path is being set, expansion does not trigger any listing.
                if (IsSettingInitialPath)
                {
                    return;
                }
                
                await treeNodeFileBrowser.PopulateAsync();
                treeNodeFileBrowser?.StateChanged(false);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
                if (treeNodeFileBrowser != null)
                {
                    treeNodeFileBrowser.IsExpanded = false;
                }
            }
        }
        
        /// <summary>
        /// Only presses that start on a file browser node notify the handler.
        /// </summary>
        protected void OnBeforeSelect(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is TreeNodeFileBrowserWPF))
            {
                return;
            }

            FileBrowserHandler?.BeforeNodeSelected();
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            if (!(e.OriginalSource is TreeNodeFileBrowserWPF node))
            {
                return;
            }
            
            // The directory update is started without being awaited, so selection does not wait
            // for it.
            FileBrowserHandler?.UpdateCurrentDirectoryAsync(node.FullPath);
        }

        protected void OnNodeMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // A double-click also bubbles to ancestor items. Only the handler whose sender is the
            // item under the pointer continues, so the path is reported once, for the innermost
            // node.
            TreeViewNode treeViewItem = GetParentTreeViewItem((UIElement)e.OriginalSource);
            if (sender != treeViewItem)
            {
                return;
            }

            if (treeViewItem != this && !(treeViewItem is TreeNodeFileBrowserWPF))
            {
                return;
            }

            (TreeView as FileBrowserTreeWPF)?.OnDirectoryFinalized?.Invoke(((TreeNodeFileBrowserWPF)treeViewItem).FullPath);
        }
    }
}
