/*
 * Fills the server browser tree from the data source's deployment dictionary in one of two
 * layouts. BuildTree moves to the dispatcher thread, returns when the data source is empty, stores
 * the view and hands off to LoadView. The active endpoint view builds a single RestApiSet from all
 * active endpoints and lets ActiveEndpointTreeBuilder make the nodes. The other layout adds a
 * deployment node per dictionary entry, fills it with keyword-filtered endpoints, and removes it
 * again if nothing remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager
{
	public class DeploymentTreeBuilder : IBuildTree
	{
		private delegate void             NoParamsDelegate(DeploymentBrowserView view);
		private          ServerBrowserTreeWPF _View;

		/// <summary>
		/// Written by BuildTree before LoadView reads it, so it always reflects the view of the
		/// latest build.
		/// </summary>
		public DeploymentBrowserView CurrentView { get; set; }

		public DeploymentTreeBuilder(ServerBrowserTreeWPF tree)
		{
			_View = tree;
		}

		public void BuildTree(DeploymentBrowserView view)
		{
			if (_View.Dispatcher.CheckAccess())
			{
				if (_View.TreeDataSource.Count == 0)
					return;
				CurrentView = view;
				AddDeploymentsToTree();
			}
			else
				_View.Dispatcher.Invoke(new Action(() => BuildTree(view)));
		}

		private void AddDeploymentsToTree()
		{
			LoadView();
		}

		private void LoadView()
		{
			if (CurrentView == DeploymentBrowserView.ActiveEndpointView)
				AddActiveEndpointsToTree();
			else
			{
				LoadDeploymentsView();
			}
		}

		private void AddActiveEndpointsToTree()
		{
			var activeEndpoints = _View.TreeDataSource.DeploymentDictionary.GetActive();
			var activeEndpointsArray = activeEndpoints.ToArray();

			if(!activeEndpointsArray.Any()) {
				return;
			}
			
			// The base URL is taken from the first active endpoint alone and applies to the whole
			// set.
			var restApiSet = new RestApiSet {
				BaseUrl = activeEndpointsArray.First().GetBaseUrl("")
			};

			// Fills restApiSet with one path and one operation per active endpoint before any
			// nodes are made.
			GetRestPaths(restApiSet, activeEndpointsArray);

			System.Windows.Application.Current.Dispatcher.Invoke(() => AddItems(restApiSet));
		}

		private void AddItems(RestApiSet restApiSet)
		{
			// Each root is taken out of its parent's Items before being added to the view, so it
			// sits in only one items collection at a time.
			foreach (TreeViewNode root in new ActiveEndpointTreeBuilder(restApiSet, _View.KeywordForSearch).Build().Nodes.Cast<TreeViewNode>())
			{
				var treeNodeParent = root.Parent as TreeViewNode;
				treeNodeParent?.Items.Remove(root);
				_View.Items.Add(root);
			}
		}


		private List<RestPath> GetRestPaths(RestApiSet restApiSet, IEnumerable<Endpoint> endpoints)
		{
			var result = new List<RestPath>();
			foreach (var endpoint in endpoints)
			{
				var restOperation = BuildRestOperation(endpoint);
				var restPath = BuildRestPath(endpoint);
				// Paths are not merged: two endpoints with the same Resource give two separate
				// RestPath entries.
				restApiSet.Paths.Add(restPath);
				restApiSet.AddNewOperation(restPath, restOperation, false);
			}

			return result;
		}

		private RestPath BuildRestPath(Endpoint endpoint)
		{
			var restPath = new RestPath()
			{
				UrlTemplate = endpoint.Resource,
			};
			return restPath;
		}

		private RestOperation BuildRestOperation(Endpoint endpoint)
		{
			// Method is the text form of the endpoint's RestMethod value, and the endpoint itself
			// is kept so the tree node can reach it later.
			var restOperation = new RestOperation()
			{
				ResourcePath = endpoint.Resource,
				Method = endpoint.RestMethod.ToString(),
				Summary = endpoint.Description,
				Endpoint = endpoint,
				
			};
			return restOperation;
		}

		private void LoadDeploymentsView()
		{
			 _View.TreeDataSource.DeploymentDictionary.ForEach(BuildNode);
		}
		
		private void BuildNode(KeyValuePair<long, Endpoint[]> pair)
		{
			// Dictionary keys with no matching deployment in the data source are skipped without a
			// node.
			var deployment = GetDeploymentByID(pair.Key);
			if (deployment == null)
				return;

			var deploymentNode = AddDeploymentNode(deployment);
			PopulateDeploymentNode(pair.Value, deploymentNode);
			// The node is added to the view before filling, so ValidateChilds must remove it again
			// when keyword filtering left it without children.
			ValidateChilds(deploymentNode);
		}

		private Deployment GetDeploymentByID(long id)
		{
			return _View.TreeDataSource.Deployments.FirstOrDefault(deployment => deployment.Id == id);
		}

		private void PopulateDeploymentNode(Endpoint[] endpoints, TreeNodeDeployment treeNodeDeployment)
			=> treeNodeDeployment.PopulateRestEndpoints(endpoints, false, _View.KeywordForSearch);

		private TreeNodeDeployment AddDeploymentNode(Deployment deployment)
		{
			var restDeploymentNode = new TreeNodeDeployment(deployment);
			_View.Items.Add(restDeploymentNode);
			return restDeploymentNode;
		}

		private void ValidateChilds(TreeNodeDeployment node)
		{
			if (node.Nodes.Count == 0)
			{
				_View.Items.Remove(node);
			}
		}
	}
}
