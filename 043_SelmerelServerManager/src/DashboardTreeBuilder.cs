/*
 * Fills the server browser tree with dashboard nodes, parsing each DashboardDisplay's XML content
 * into a VisualizationDashboardDocument and skipping dashboards whose name fails the current
 * search keyword. BuildTree first moves to the tree's dispatcher thread and returns at once when
 * there are no dashboards. The plot view groups all matching dashboards under one top node. Every
 * other view adds one deployment node per dashboard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.VisualizationDashboard;
using Newtonsoft.Json.Linq;

namespace Selmerel.ServerManager
{
	public class DashboardTreeBuilder : IBuildTree
	{
		private delegate void                  NoParamsDelegate(DeploymentBrowserView view);
		private readonly ServerBrowserTreeWPF _View;

		public DashboardTreeBuilder(ServerBrowserTreeWPF tree, List<DashboardDisplay> dashboards)
		{
			Dashboards = dashboards;
			_View      = tree;
		}

		public List<DashboardDisplay> Dashboards { get;  }

		public void BuildTree(DeploymentBrowserView view)
		{
			// Re-enters BuildTree through a blocking Invoke when called off the UI thread, so the
			// tree's Items are only touched from the dispatcher thread.
			if (!_View.Dispatcher.CheckAccess())
			{
				_View.Dispatcher.Invoke(new Action(() => BuildTree(view)));
				return;
			}

			if (Dashboards.Count == 0)
				return;

			PopulateView(view);
		}

		private void PopulateView(DeploymentBrowserView view)
		{
			if (view == DeploymentBrowserView.PlotView)
			{
				BuildPlotView();
				return;
			}
			Dashboards.ForEach(Build);
		}

		private void BuildPlotView()
		{
			var topNode = new TreeNodeDashboardTop();
			Dashboards.ForEach(dashboard =>
				{
					var xmlDashboard = (VisualizationDashboardDocument)XmlConverter.XmlToClassObject(dashboard.DashboardContent, typeof(VisualizationDashboardDocument));
					if (!ServerBrowserSearch.IsDashboard(xmlDashboard.Name, _View.KeywordForSearch))
						return;

					var dashboardNode = new TreeNodeDashboard(xmlDashboard);
					topNode.Items.Add(dashboardNode);
				});
			// The top node is added only when at least one dashboard passed the keyword check, so
			// an empty search result leaves no bare header.
			if (topNode.Nodes.Count == 0)
				return;
			_View.Items.Add(topNode);
		}

		private void Build(DashboardDisplay dashboard)
		{
			// A new deployment node is made for every dashboard, so two dashboards of one
			// deployment give two separate deployment nodes.
			var deploymentNode   = new TreeNodeDeployment(dashboard.Deployment);
			var xmlDashboard     = (VisualizationDashboardDocument)XmlConverter.XmlToClassObject(dashboard.DashboardContent, typeof(VisualizationDashboardDocument));
			// Dashboards titled "API Monitoring", in any letter case, are dropped from this view
			// only; BuildPlotView does not apply this check.
			if (xmlDashboard.DashboardTitle.Equals("API Monitoring", StringComparison.CurrentCultureIgnoreCase))
				return;
			if (!ServerBrowserSearch.IsDashboard(xmlDashboard.Name, _View.KeywordForSearch))
				return;
			var dashboardNode = new TreeNodeDashboard(xmlDashboard);
			deploymentNode.Items.Add(dashboardNode);

			_View.Items.Add(deploymentNode);
			
		}

		
		
	}

}
