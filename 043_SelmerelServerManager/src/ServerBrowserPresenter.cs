/*
 * Supports the server browser tree with two helpers: one reads the expansion state of the view's
 * nodes to toggle the whole tree and to pick the matching toolbar caption and icon, the other
 * decides whether an endpoint or a dashboard name matches a search keyword. Neither keeps state
 * beyond the view reference held by the toggle helper.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.Sdk;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.WindowsControls;
using GemBox.Spreadsheet;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Class containing an expand and collapse method
    /// </summary>
    public class TreeViewExpandCollapse
    {
        private IHasTree _View;

        /// <summary>
        /// Initializes a new instance of <see cref="TreeViewExpandCollapse"/>
        /// </summary>
        /// <param name="currentControl">Passing the Server browser control here</param>
        public TreeViewExpandCollapse(IHasTree currentControl)
        {
            _View = currentControl;
        }

        /// <summary>
        /// Acts on the expansion state read at the time of the call, then refreshes the toolbar so
        /// the caption and image from the two methods below are read again.
        /// </summary>
        public void ExpandTree()
        {
            if (IsTreeExpanded())
            {
                _View.ExpandTree();
            }
            else
            {
                _View.CollapseTree();
            }

            _View.RefreshToolbar();
        }

        /// <summary>
        /// Shows the collapse command only when every expandable node is open; with 3 of 4 open,
        /// the expand command is shown instead.
        /// </summary>
        public LocalizableCommand GetExpandCollapseDescription()
        {
            return IsTreeExpanded()
                ? Localizable.Commands.DeploymentBrowserCommandCollapseTree
                : Localizable.Commands.DeploymentBrowserCommandExpandTree;
        }

        public string GetExpandCollapseImageKey()
        {
            return IsTreeExpanded()
                ? Localizable.Images.CollapseNode
                : Localizable.Images.ExpandNode;
        }

        /// <summary>
        /// Counts only nodes that have children; with no such nodes both counts are 0, so the tree
        /// counts as expanded.
        /// </summary>
        private bool IsTreeExpanded()
        {
            var sum = ExpandableNodes.Where(currentNode => currentNode.IsExpanded).Count();
            return sum == ExpandableNodes.Count();
        }

        private IEnumerable<TreeViewNode> ExpandableNodes => _View
            .AllNodes
            .Cast<TreeViewNode>()
            .Where(node => node.Nodes.Count != 0);
    }

    public class ServerBrowserSearch
    {
        /// <summary>
        /// A blank keyword, or an endpoint with an empty resource or description, always counts as
        /// a match; otherwise a match on method, resource, description or, when requested, plot
        /// name is enough.
        /// </summary>
        internal static bool MatchesCurrentNode(Endpoint endpoint, string keywordForSearch, bool matchPlot = false)
        {
            if (NotSearchable(endpoint, keywordForSearch))
            {
                return true;
            }

            var isRestModule = IsRestDeployment(endpoint, keywordForSearch);
            var isPlot = IsPlot(endpoint, keywordForSearch, matchPlot);

            return isRestModule || isPlot;
        }

        /// <summary>
        /// The HTTP method must equal the keyword, ignoring case, so "get" matches GET but "ge"
        /// does not, while resource and description only need to contain the keyword.
        /// </summary>
        private static bool IsRestDeployment(Endpoint endpoint, string keywordForSearch)
        {
            return endpoint?.RestMethod.ToString().ToLower() == keywordForSearch.ToLower()
                   || endpoint.Resource.ToLower().Contains(keywordForSearch.ToLower())
                   || endpoint.Description.ToLower().Contains(keywordForSearch.ToLower());
        }

        private static bool NotSearchable(Endpoint endpoint, string keywordForSearch)
        {
            return string.IsNullOrWhiteSpace(keywordForSearch)
                   || string.IsNullOrEmpty(endpoint.Resource)
                   || string.IsNullOrEmpty(endpoint.Description);
        }

        private static bool IsPlot(Endpoint endpoint, string keywordForSearch, bool matchPlot)
            => matchPlot && endpoint.PlotName.ToLower().Contains(keywordForSearch.ToLower());
        
        /// <summary>
        /// An empty keyword matches every dashboard name.
        /// </summary>
        public static bool IsDashboard(string name, string keyword)
            => string.IsNullOrEmpty(keyword) || name.ToLower().Contains(keyword.ToLower());
    }
}
