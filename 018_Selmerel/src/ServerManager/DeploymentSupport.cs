/*
 * Runs a deployment in a fixed order: load cluster settings, upload files to the cluster, save the
 * record, post-process. AddDeployment catches any exception from these steps and passes it to
 * RaiseException, so failures are reported rather than thrown to the caller. Each step is virtual
 * so a derived class can add work around it without changing the order.
 */
using System;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class DeploymentSupport
	{
		private static ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;
		protected static ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;

		protected virtual async Task AddDeployment(Deployment deployment)
		{
			try
			{
				await PerformDeploymentSteps(deployment);
			}
			catch (Exception e)
			{
				RaiseException(e);
			}
		}

		protected virtual void RaiseException(Exception ex) => InfoBoxWPF.ShowError(ex);

		private async Task PerformDeploymentSteps(Deployment deployment)
		{
			// cprj stays null; PostDeployment gets deleteCarAfterDeployment false and returns
			// before using it.
			string cprj = null;
			var clusterSettings = JaldaLinContext.Client.Servers.Current.LoadClusterSettings();
			await CopyFiles(deployment, clusterSettings);

			await Deploy(deployment);

			PostDeployment(deployment, deleteCarAfterDeployment: false, cprj);
		}

		protected virtual void PostDeployment(Deployment deployment, bool deleteCarAfterDeployment, string cprj)
		{
			if (!deleteCarAfterDeployment) return;

			FilePath.DeleteFile(deployment.UserArchiveFilePath);
			deployment.UserArchiveFilePath = new FilePath(cprj).UncPath;
		}

		protected virtual async Task Deploy(Deployment deployment)
		{
			// Status and both user names are stamped just before the save.
			deployment.Status = EnumProcessor.GetDescription(DeploymentStatus.InProgress);
			deployment.CreatedBy = JaldaLinContext.UserContext.Name;
			deployment.UpdatedBy = JaldaLinContext.UserContext.Name;
			await ServerAsync.SaveDeploymentAsync(deployment);
		}

		protected virtual async Task CopyFiles(Deployment deployment, ClusterSettings settings)
		{
			// The config file is optional: without one the cluster path is empty, otherwise it is
			// uploaded using the deployment's EncryptFiles setting.
			if (!string.IsNullOrEmpty(deployment.UserConfigFilePath))
			{
				var configFileuploadSettings =
					new FileUploadSettings(deployment.UserConfigFilePath,
																 deployment.Name, FileType.SelmerelClusterMetadata, deployment.EncryptFiles);
				var clusterConfigPath = await ServerAsync.UploadFileOnCluster(configFileuploadSettings);
				deployment.ClusterConfigFilePath = clusterConfigPath;
			}
			else
			{
				deployment.ClusterConfigFilePath = string.Empty;
			}

			// The archive is always uploaded, with encryption false, and its cluster path is kept
			// for the save in Deploy.
			var clusterUploadSettings = new FileUploadSettings(deployment.UserArchiveFilePath,
																												 deployment.Name, FileType.SelmerelClusterFile, false);
			var carPath = await ServerAsync.UploadFileOnCluster(clusterUploadSettings);
			deployment.ClusterArchiveFilePath = carPath;
		}

		public virtual async Task StartDeployment(Deployment deployment)
		{
			if (deployment == null) return;
			await AddDeployment(deployment);
		}
	}
}
