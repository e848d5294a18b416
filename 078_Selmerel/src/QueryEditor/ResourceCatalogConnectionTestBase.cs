/*
 * Base class for test cases that build an archive for each project stored under a per-test-case
 * directory, deploy it to the current server, and can remove those deployments again. Subclasses
 * supply TestCaseId and an Execute body. TestCaseId selects the folder under RegressionPath, the
 * temporary archive folder and the deployment names. GetAllProjectPaths feeds both
 * GetDocsFromProjects and CreateDeployments, and the names CreateDeployments returns are the ones
 * DeleteDeployments looks up. Messages and errors go to the shared TestLogger, tagged with
 * TestCaseId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.QueryEditor;
using Selmerel.ServerManager;
using Selmerel.TransferControls;
using Selmerel.Versioning;

namespace Selmerel.QueryEditor
{
	public abstract class ResourceCatalogConnectionTestBase : ITestCase
	{
		const string RegressionPath = @"\\fileserver.example\share\general\Jane Doe\AutoRegression";

		#region Test case properties

		public abstract long TestCaseId { get; }

		public abstract void Execute(TestLogger logger);

		#endregion

		#region Logging
		void AddLogMessage(TestLogger testLogger, string message)
		{
			testLogger.AddMessage(message, TestCaseId);
		}

		protected void AddLogError(TestLogger testLogger, string message)
		{
			testLogger.AddError(message, TestCaseId);
		}

		#endregion

		#region Models

		/// <summary>
		/// Maps each project path from GetAllProjectPaths to the file paths listed in that project,
		/// as read by ProjectPersister.
		/// </summary>
		protected Dictionary<string, IEnumerable<string>> GetDocsFromProjects(TestLogger logger)
		{
			var paths = GetAllProjectPaths(logger);
			var persister = new ProjectPersister();

			var docs = paths.ToDictionary(p => p,
				projectPath => (IEnumerable<string>)persister.LoadXmlFromFile(projectPath)
							  .GetFilePaths());

			return docs;
		}
		#endregion

		static bool TryGetProjectPath(out string projectPath)
		{
			var dialog = new BaseControls.FileSelectionDialogWPF(FileType.LorlaviaProject, FileUsage.Read, null);

			if (dialog.Show() != MessageBoxResult.OK)
			{
				projectPath = null;

				return false;
			}

			projectPath = dialog.FilePath;

			return true;
		}

		/// <summary>
		/// Deletes all the deployments corresponding to the passed names
		/// </summary>
		/// <param name="deploymentNames"></param>
		protected static void DeleteDeployments(IEnumerable<string> deploymentNames, TestLogger logger)
		{
			var server = JaldaLinContext.Client.Servers.CurrentAsync;
			// Loads the server's deployment list once and blocks on the result; each name is then
			// looked up in that list, and First throws InvalidOperationException if a name has no
			// deployment.
			var deployments = Task.Run(server.LoadDeploymentsAsync).Result;

			deploymentNames.ForEach(n =>
			{
				// Deletions run one name after another, and each is waited on for at most 20
				// seconds before the loop moves to the next name.
				Task.Run(() => server.DeleteDeploymentAsync(deployments.First(d => d.Name == n)))
					.Wait(20000);
			});
		}

		/// <summary>
		/// Deploys all projects of the test case on the server
		/// </summary>
		/// <param name="logger"></param>
		/// <returns>Deployment names</returns>
		protected IEnumerable<string> CreateDeployments(TestLogger logger)
		{
			// ToArray makes every archive build and deployment happen before the method returns,
			// not later when the result is enumerated.
			return GetAllProjectPaths(logger)
				.Select(BuildArchive)
				.Select(p => DeployArchive(p, logger))
				.ToArray();
		}

		/// <summary>
		/// Deploys archive at the specified path and returns the archive name
		/// </summary>
		/// <param name="archivePath"></param>
		/// <param name="logger"></param>
		/// <returns>Name of the deployment</returns>
		string DeployArchive(string archivePath, TestLogger logger)
		{
			var deploymentSupport = new DeploymentTracingSupport();
			var deployment = CreateDeployment();

			// Blocks for up to 20 seconds on starting the deployment; the name is returned whether
			// or not the start finished in that time.
			Task.Run(() => deploymentSupport.StartDeployment(deployment))
				.Wait(20000);

			AddLogMessage(logger, $"Deployment <{deployment.Name}> sent to the server.");

			return deployment.Name;

			Deployment CreateDeployment()
			{
				// Ticks of the local clock keep names distinct between calls; for test case 42 the
				// name is Deployment_42_ followed by the tick count.
				var deploymentName = $"Deployment_{TestCaseId}_{DateTime.Now.Ticks}";
				var d = new Deployment
				{
					Status = VirtualDbStatus.Active.GetDescription(),
					Name = deploymentName,
					UserArchiveFilePath = archivePath,
					Options = null,
					UserArchiveFilePathResolved = new FilePath(archivePath, true),
					EncryptFiles = false,
					IsActive = true,
					ServerName = JaldaLinContext.Client.Servers.Current.ServerInfo.ServerName
				};
				return d;
			}
		}

		/// <summary>
		/// Builds Project archive fot the project at specified path
		/// </summary>
		/// <param name="projectPath"></param>
		/// <returns>Archive path</returns>
		string BuildArchive(string projectPath)
		{
			// Archives go into a subfolder of the temp directory named after the test case; for
			// test case 42 and project Sales, the archive is <temp>\42\Sales with the Car
			// extension.
			string tempPath = FilePath.Combine(TempFileManager.TempDirectory, TestCaseId.ToString());
			string file = FilePath.GetFileNameWithoutExtension(projectPath) + FileType.Car.GetExtention();
			string archivePath = FilePath.Combine(tempPath, file);
			FilePath.CreateDirectory(tempPath);

			Transfer.Server.LorlaviaArchive.Build(projectPath, archivePath);

			return archivePath;
		}

		IEnumerable<string> GetAllProjectPaths(TestLogger logger)
		{
			// Each subdirectory of the test case folder is expected to hold a project, and the
			// first file with the project extension is taken from its top level; First throws when
			// a subdirectory has none. The query is lazy, so the folders are read again each time
			// the result is enumerated.
			var directory = FilePath.Combine(RegressionPath, TestCaseId.ToString());

			return from directoryPath in FilePath.GetDirectories(directory)
				   select FilePath.GetFiles(directoryPath, "*." + FileType.LorlaviaProject.GetDescription(), SearchOption.TopDirectoryOnly).First();
		}
	}
}
