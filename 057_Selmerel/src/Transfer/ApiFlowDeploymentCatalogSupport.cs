/*
 * Deploys catalog documents the way the base class deploys flows. Each entry goes into the shared
 * path dictionary and the project, and the archive file is named after the deployment instead of
 * the fixed prefix.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
	public class ApiFlowDeploymentCatalogSupport : ApiFlowDeploymentSupport
	{
		private string DeploymentName { get; set; }

		public ApiFlowDeploymentCatalogSupport(string name, IServerComponentHost host) : base(name, host, false)
		{
			DeploymentName = name;
		}
		
		public void AddCatalogToProject(string path, CatalogDocument document)
		{
			GraphsToDeploy.Add(path, document);
			AddToProject(path);
		}

		protected override string GetDeploymentPath()
		{
			// When no host was given, this falls back to the instance for the current tenant.
			var serverHost = Host ?? JaldaLinContext.GetInstance(TenantContext.TenantName);
			var directoryName = serverHost?.ClusterSettings.DeploymentDirectory.Path;
			// The name is followed by a 17-digit local timestamp running from year to
			// milliseconds.
			var fileName = $"{DeploymentName}_{DateTime.Now:yyyyMMddHHmmssfff}";
			var path = $"{directoryName}{FilePath.DirectorySeparatorChar}{fileName}.{FileType.CDeploy}";

			return path;
		}
	}
}
