/*
 * Tree node for one deployment that holds it and adds a REST operation child for each endpoint.
 * PopulateRestEndpoints optionally filters endpoints by a search keyword before adding them. Its
 * Deployment node type selects the deployment popup menu.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class TreeNodeDeployment : TreeNodeWithPopupMenu
	{
		public readonly Deployment Deployment;

		public TreeNodeDeployment(Deployment deployment) : base(deployment.Name)
		{
			ImageKey = "TopNodeDepTree";
			Deployment = deployment;
		}

		protected override ApiDeploymentNodeType GetNodeType()
		{
			return ApiDeploymentNodeType.Deployment;
		}

		public void AddEndpoints(IEnumerable<Endpoint> endpoints, bool viewMode)
		{
			endpoints.ForEach(endpoint =>
			{
				var newChildNode = new TreeNodeRestOperation(endpoint, viewMode);
				Items.Add(newChildNode); 
			});
		}

		/// <summary>
		/// When the keyword is empty, every endpoint is passed on unfiltered. Otherwise only
		/// endpoints that ServerBrowserSearch matches are kept, and if none match, no children are
		/// added.
		/// </summary>
		public void PopulateRestEndpoints(Endpoint[] endpoints, bool viewMode, string keywordForSearch)
		{
			var filterEndpoints = !string.IsNullOrEmpty(keywordForSearch) ? endpoints?
				.Where(x => ServerBrowserSearch.MatchesCurrentNode(x, keywordForSearch, false)) : endpoints;
			
			// The filter is lazy, so Count() runs the match here and AddEndpoints runs it again.
			if (filterEndpoints != null && filterEndpoints.Count() == 0) return;

			AddEndpoints(filterEndpoints, viewMode);
		}
	}
}
