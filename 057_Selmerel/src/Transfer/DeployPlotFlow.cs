/*
 * Wraps ApiFlowDeploymentSupport for two cases: a batch of dataflow documents deployed together
 * under one deployment, and a single dashboard deployed on its own. Each call builds its own
 * deployer, so no project or file list carries over between calls.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.VisualizationDashboard;

namespace Selmerel.Transfer
{
	public class DeployPlotFlow : DisposableBase
	{
		private IServerComponentHost Host { get; }
		public string BasePath { get; }

		public DeployPlotFlow(string basePath, IServerComponentHost host)
		{
			Host = host;
			BasePath = basePath;
		}
		
		public void Deploy(IEnumerable<RDataflowDocument> documentsToDeploy)
		{
			// An empty sequence creates no deployment at all; null entries are skipped one by one
			// below.
			if (!documentsToDeploy.Any()) return;
			
			var deployer = new ApiFlowDeploymentSupport("PublishingDashboardGraphs", Host);
			documentsToDeploy.ForEach(document =>
			{
				if (document is null)
				{
					return;
				}
				
				// BasePath is prefixed to a random file name, so each document gets its own file
				// in the project.
				var name = BasePath + Path.GetRandomFileName();
				var path = deployer.GetPathInProject(name, FileType.Df.GetDescription());
				
				document.Save(path);
				deployer.AddForDeployment(path, document);
			});
			
			deployer.Deploy();
		}

		public void DeployDashboard(VisualizationDashboardDocument doc)
		{
			var deployer = new ApiFlowDeploymentSupport("Dashboards", Host);
			
			var path = deployer.GetPathInProject(doc.Name, FileType.Dashboard.GetDescription());
			// The dashboard's Name is overwritten with its full file path before serializing, and
			// that path is what gets archived.
			doc.Name = path;
			XmlConverter.ClassObjectToXml(doc, path);
			deployer.AddFilePathToProject(path);
			
			deployer.DeployDashboard(doc.Name);
		}
	}
}
