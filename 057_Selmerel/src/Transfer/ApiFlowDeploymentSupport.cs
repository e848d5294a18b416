/*
 * Collects generated files into a temporary deployment project, packs chosen files into an archive
 * in the cluster deployment directory and records a Deployment for it. The constructor creates and
 * saves the project file at once. Callers then add files and finish with Deploy or
 * DeployDashboard. GraphsToDeploy maps each added path to its document and drives both the archive
 * contents and the deletion of temp files afterwards.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
	public class ApiFlowDeploymentSupport : DisposableBase
	{
		public IServerComponentHost Host { get; }
		protected readonly Project CurrentProject;
		protected readonly Deployment Deployment;
		/// <summary>
		/// Keys are file paths; Dictionary.Add throws if the same path is added twice.
		/// </summary>
		protected readonly Dictionary<string, object> GraphsToDeploy;
		private UserInfo _User;
		/// <summary>
		/// When set, every flow added through AddForDeployment also gets a catalog file written
		/// beside it.
		/// </summary>
		private readonly bool EnableCatalog;

		public ApiFlowDeploymentSupport(string name, IServerComponentHost host, bool enableCatalog = false)
		{
			Host = host;
			GraphsToDeploy = new Dictionary<string, object>();
			CurrentProject = CreateProject();
			Deployment = GetNewDeploymentObject(name);
			_User = new UserInfo(JaldaLinContext.UserAccess.CurrentlyLoggedInUser);
			EnableCatalog = enableCatalog;
		}

		private static Deployment GetNewDeploymentObject(string name)
		{
			return new Deployment
			{
				Name = name,
				CurrentServerUriResolved = JaldaLinContext.Client.Servers.Current?.ServerUri,
				CreatedBy = JaldaLinContext.UserContext.Name,
				UpdatedBy = JaldaLinContext.UserContext.Name,
				CreateDtTm = DateTime.Now,
				UpdateDtTm = DateTime.Now,
				TraceSessionId = -1,
				IsActive = true,
				IsInternal = true
			};
		}

		/// <summary>
		/// Only the path goes into the archive; the document is kept just as the dictionary value.
		/// The file should therefore already be saved at path, as DeployPlotFlow does before
		/// calling this.
		/// </summary>
		public void AddForDeployment(string path, RDataflowDocument doc)
		{
			GraphsToDeploy.Add(path, doc);
			AddToProject(path);

			if (EnableCatalog)
			{
				CreateCatalog(path);
			}
		}
		
		public void CreateCatalog(string flowPath)
		{
			var catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(flowPath);

			CreateCatalogFile(flowPath, catalogFilePath);
		}
		
		/// <summary>
		/// Only the file name, not the full path, becomes a member of the project's top folder.
		/// </summary>
		protected void AddToProject(string path)
		{
			CurrentProject.TopFolder.AddMember(new ProjectItemFile
			{
				Name = FilePath.GetFileName(path),
			});
		}
		
		/// <summary>
		/// The project is saved before archiving so that it lists every added member. Temp files
		/// are removed only after the deployment record is saved, so an exception earlier leaves
		/// them on disk.
		/// </summary>
		public void Deploy()
		{
			CurrentProject.Save();
			DeployItems();
			DeleteTempFiles();
		}

		/// <summary>
		/// Archives only the one path given, not the GraphsToDeploy entries. It then deletes that
		/// file along with the usual temp files.
		/// </summary>
		public void DeployDashboard(string path)
		{
			CurrentProject.Save();
			Deployment.Status = EnumProcessor.GetDescription(DeploymentStatus.InProgress);

			var deploymentPath = GetDeploymentPath();
			var projectFilePath = new FilePath(CurrentProject.Name, true).UncPath;
			
			LorlaviaArchive.BuildSelectedFiles( projectFilePath, deploymentPath, new[] { path },
				false, null);

			Deployment.UserArchiveFilePath = Deployment.ClusterArchiveFilePath = deploymentPath;
			Host.Admin.SaveDeployment(Deployment, _User);
			DeleteTempDashboardFiles(path);
		}

		private void DeleteTempDashboardFiles(string path)
		{
			FilePath.DeleteFileIfExists(path);
			DeleteTempFiles();
		}
		
		private void DeployItems()
		{
			Deployment.Status = EnumProcessor.GetDescription(DeploymentStatus.InProgress);
			AddTrace(new TraceItem(Messages.BuildingProjectArchiveFileForDeployment.Text)
			{
				TraceSessionId = Deployment.TraceSessionId
			});

			var deploymentPath = GetDeploymentPath();
			var projectFilePath = new FilePath(CurrentProject.Name, true).UncPath;
			// Every key added so far goes into the archive.
			var filesToDeploy = GraphsToDeploy.Keys.ToArray();
			
			LorlaviaArchive.BuildSelectedFiles( projectFilePath, deploymentPath, filesToDeploy,
				false, null);

			// The user and cluster archive paths both point at the same file.
			Deployment.UserArchiveFilePath = Deployment.ClusterArchiveFilePath = deploymentPath;
			Host.Admin.SaveDeployment(Deployment, _User);
		}

		protected virtual string GetDeploymentPath()
		{
			var directoryName = Host.ClusterSettings.DeploymentDirectory.Path;
			// Gives Plot_ followed by a 17-digit local timestamp running from year to
			// milliseconds.
			var fileName = $"Plot_{DateTime.Now:yyyyMMddHHmmssfff}";
			var path = $"{directoryName}{FilePath.DirectorySeparatorChar}{fileName}.{FileType.CDeploy}";

			return path;
		}

		private static Project CreateProject()
		{
			// A fresh temp file name with the project extension serves as both the project name
			// and its location on disk.
			var projectName = TempFileManager.GetTempFileName(string.Empty, FileType.CProject.ToString());
			var project = new Project();
			// The project file item is named from the temp file name.
			project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(projectName))
			{
				ProjectType = ProjectType.Deployment
			};
			project.Name = projectName;

			var persister = new ProjectPersister();
			// The project is written immediately, so the file exists before any member is added or
			// Save is called.
			persister.SaveXmlToFile(project, projectName);

			return project;
		}
		
		public string GetPathInProject(string initials, string fileType)
		{
			// For example, initials abc and type df give abc.df inside the project's top folder
			// path.
			return FilePath.Combine(GetProjectPath(), initials + "." + fileType);
		}
		
		private string GetProjectPath()
		{
			return CurrentProject.GetPath(CurrentProject.TopFolder);
		}

		public void AddTrace(TraceItem item)
		{
			AddTrace(Host, item);
		}
		
		public static void AddTrace(IServerComponentHost host, TraceItem item)
		{
			// Session ids below 1 mean no tracing. New deployments here start at -1, so their
			// build trace is dropped unless the id is changed.
			if (item.TraceSessionId < 1)
			{
				return;
			}
			
			item.ServerName = JaldaLinContext.Client.Servers.Current?.ServerInfo.ServerName;
			// If the host has no trace writer, the item is skipped.
			host.JobTraceWriter?.Write(item);
		}
		
		private void DeleteTempFiles()
		{
			try
			{
				FilePath.DeleteFileIfExists(CurrentProject.Name);
				// Each added flow is deleted together with the catalog file path derived from it,
				// whether or not catalogs were enabled; files that do not exist are allowed.
				GraphsToDeploy.Keys.ForEach(graph => FilePath.DeleteFileIfExists(graph));
				GraphsToDeploy.Keys.ForEach(catalog => FilePath.DeleteFileIfExists(ResourceCatalogPathHandler.GetCatalogFilePath(catalog)));
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
		}

		public void AddFilePathToProject(string graphPath)
		{
			AddToProject(graphPath);
		}
		
		private CatalogDocument GetCatalogDocumentWithDefaults(string catalogFilePath, string flowPath)
		{
			var handler = new ResourceCatalogPathHandler(null);
			var doc = CatalogDocument.Create();

			doc.Name = handler.GetValidArtifactName(FilePath.GetFileNameWithoutExtension(catalogFilePath));
			// The namespace comes from where the catalog file sits relative to the project folder.
			doc.Namespace = handler.GetValidArtifactNamespace(catalogFilePath, GetProjectPath());
			doc.ArtifactFileType = FilePath.GetFileType(flowPath);
			// Marks the document to be published under its own name.
			doc.PublishToCatalog.Add(new SerialKeyValuePair<string, bool>(doc.Name, true));

			return doc;
		}

		private string CreateCatalogFile(string filePath, string catalogFilePath)
		{
			// Creates the empty file and closes the handle first, so that Save can write to it.
			FilePath.Create(catalogFilePath).Close();
			var catalogDoc = GetCatalogDocumentWithDefaults(catalogFilePath, filePath);
			catalogDoc.Save(catalogFilePath);

			return catalogFilePath;
		}
	}
}
