/*
 * Builds the resource catalog tree shown in a ResourceCatalogTreeWPF. The public BuildTree picks
 * the root type from the view setting: the namespace view for ArtifactNamespace and the
 * artifact-type view for any other value. It inserts that root into the tree on the UI thread and
 * then lets the root populate itself from the artifacts. GetPopupMenu decides separately which
 * nodes get a context menu.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.QueryEditor
{
	public class ResourceCatalogTreeBuilder
	{
		private readonly ResourceCatalogTreeWPF _View;

		public ResourceCatalogTreeBuilder(ResourceCatalogTreeWPF tree)
		{
			_View = tree;
		}

        public void BuildTree(IEnumerable<Selmerel.Core.ResourceCatalogArtifact> artifacts, Selmerel.Core.DataSourceBrowserResourceCatalogTreeView view)
        {
            Selmerel.ServerManager.TreeNodeResourceCatalogView url;
            if (view == Selmerel.Core.DataSourceBrowserResourceCatalogTreeView.ArtifactNamespace)
            {
                url = this.AddResourceCatalogNamespaceViewRootNode();
            }
            else
            {
                url = this.AddResourceCatalogArtifactTypeViewRootNode();
            }
            // The root is inserted into the view before its children are built, and the build runs
            // on the caller's thread after the UI-thread insert.
            this.BuildTree(url, artifacts);
            return;
        }

        private void BuildTree(Selmerel.ServerManager.TreeNodeResourceCatalogView rootNode, IEnumerable<Selmerel.Core.ResourceCatalogArtifact> artifacts)
        {
            rootNode.BuildTree(artifacts);
            return;
        }

        private Selmerel.ServerManager.TreeNodeResourceCatalogArtifactTypeView AddResourceCatalogArtifactTypeViewRootNode()
        {
            Selmerel.ServerManager.TreeNodeResourceCatalogArtifactTypeView treeHelper = new Selmerel.ServerManager.TreeNodeResourceCatalogArtifactTypeView();
            // Only the insertion is marshalled to the UI thread; the root node object is created
            // on the calling thread.
            Selmerel.BaseControls.ControlExtensions.InvokeOnUiThreadIfRequired(this._View, () => InsertNode(treeHelper));
            return treeHelper;
        }

        private Selmerel.ServerManager.TreeNodeResourceCatalogNamespaceView AddResourceCatalogNamespaceViewRootNode()
        {
            Selmerel.ServerManager.TreeNodeResourceCatalogNamespaceView treeHelper = new Selmerel.ServerManager.TreeNodeResourceCatalogNamespaceView();
            Selmerel.BaseControls.ControlExtensions.InvokeOnUiThreadIfRequired(this._View, () => InsertNode(treeHelper));
            return treeHelper;
        }

        private void InsertNode(TreeNodeResourceCatalogView node)
        {
			// Math.Min puts the root at index 0 in an empty tree and otherwise at index 1, after
			// the first item: a count of 0 gives 0, a count of 3 gives 1.
			_View.Items.Insert(Math.Min(1, _View.Items.Count), node);
        }

        public static PopupMenuBase GetPopupMenu(TreeViewNode node)
        {
            // Nodes that have children get no menu, and neither does the node whose FullPath is
            // exactly "Resource Catalog", so only leaf nodes receive the popup menu.
            if (node.Nodes.Count > 0 || node.FullPath.Equals("Resource Catalog"))
            {
                return null;
            }
            StandardToolbarBuilder menuBuilder = new StandardToolbarBuilder();
            return menuBuilder.BuildResourceCatalogTreePopupMenu(node);
        }
    }
}
