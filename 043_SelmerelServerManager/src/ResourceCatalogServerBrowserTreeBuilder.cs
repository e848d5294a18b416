/*
 * Builds the resource catalog branch of the server browser tree from the data source's catalog
 * artifacts. BuildTree returns when the artifact collection is null or no artifact path contains
 * the search keyword. Otherwise it creates one of three root node types for the view, inserts it
 * on the dispatcher thread, and lets the root build its children from the filtered artifacts. Only
 * the insert is dispatched; the root's own BuildTree runs on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ResourceCatalogServerBrowserTreeBuilder : IBuildTree
    {
        private readonly ServerBrowserTreeWPF _View;

        public ResourceCatalogServerBrowserTreeBuilder(ServerBrowserTreeWPF tree)
        {
            _View = tree;
        }

        /// <summary>
        /// Read through on each access, so every call sees the data source's current collection.
        /// </summary>
        private ICollection<ResourceCatalogArtifact> _CatalogArtifacts => _View.TreeDataSource.CatalogArtifacts;

        public void BuildTree(DeploymentBrowserView view)
        {
            if (!CanAddResourceCatalogRootNode())
                return;

            TreeNodeResourceCatalogView rootNode;

            // Any view other than namespace or project catalog falls back to the artifact type
            // layout.
            if(view == DeploymentBrowserView.ResourceCatalogNamespace)
            {
                rootNode = AddResourceCatalogNamespaceViewRootNode();
            }
            else if (view == DeploymentBrowserView.ProjectCatalog)
            {
                rootNode = AddProjectCatalogRootNode();
            }
            else
            {
                rootNode = AddResourceCatalogArtifactTypeViewRootNode();
            }
            
            BuildTree(rootNode);
        }
        private TreeNodeResourceCatalogView AddProjectCatalogRootNode()
        {
            var rootNode = new TreeNodeProjectCatalogView();
            if (_View.Dispatcher.CheckAccess())
            {
                InsertNode(rootNode);
            }
            else
            {
                _View.Dispatcher.Invoke(
                    () =>
                    {
                        InsertNode(rootNode);
                    });
            }

            return rootNode;
        }

        private void BuildTree(TreeNodeResourceCatalogView rootNode)
        {
            var artifacts = GetFilteredCatalogArtifacts();
            rootNode.BuildTree(artifacts);
        }

        private TreeNodeResourceCatalogArtifactTypeView AddResourceCatalogArtifactTypeViewRootNode()
        {
            var rootNode = new TreeNodeResourceCatalogArtifactTypeView();
            if (_View.Dispatcher.CheckAccess())
            {
                InsertNode(rootNode);
            }
            else
            {
                _View.Dispatcher.Invoke(
                    () =>
                    {
                        InsertNode(rootNode);
                    });
            }

            return rootNode;
        }

        private TreeNodeResourceCatalogNamespaceView AddResourceCatalogNamespaceViewRootNode()
        {
            var rootNode = new TreeNodeResourceCatalogNamespaceView();
            if (_View.Dispatcher.CheckAccess())
            {
                InsertNode(rootNode);
            }
            else
            {
                _View.Dispatcher.Invoke(
                    () =>
                    {
                        InsertNode(rootNode);
                    });
            }

            return rootNode;
        }

        private bool CanAddResourceCatalogRootNode()
        {
            if (_CatalogArtifacts == null)
                return false;

            var keyword = _View.KeywordForSearch;

            // With an empty keyword the root is added even when the collection has no artifacts,
            // as long as it is not null.
            return string.IsNullOrEmpty(keyword) || CanMakeChildNodes(keyword);
        }

        private bool CanMakeChildNodes(string keyword)
        {
            return _CatalogArtifacts.Any(FilterCatalogArtifacts(keyword));
        }

        private IEnumerable<ResourceCatalogArtifact> GetFilteredCatalogArtifacts()
        {
            var keyword = _View.KeywordForSearch;

            // Where is lazy, so the keyword filter runs only when the root node enumerates the
            // result.
            return !string.IsNullOrEmpty(keyword) ? _CatalogArtifacts.Where(FilterCatalogArtifacts(keyword)) : _CatalogArtifacts;
        }

        private Func<ResourceCatalogArtifact, bool> FilterCatalogArtifacts(string keyword)
        {
            return
                    x =>
                            x.ArtifactPath.Contains(keyword, StringComparison.OrdinalIgnoreCase);
        }

        private void InsertNode(TreeNodeResourceCatalogView node)
        {
            // Math.Min keeps the index valid: with no items the node goes in at 0, otherwise at 1,
            // just after the first item.
            _View.Items.Insert(
                Math.Min(1, _View.Items.Count),
                    node);
        }
    }
}
