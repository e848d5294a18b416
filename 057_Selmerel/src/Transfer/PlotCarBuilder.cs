/*
 * Packages dataflow documents into a deployment archive and records the deployment with the
 * server. The constructor writes a temporary project file, and AddForDeployment registers each
 * document path with it. Deploy writes a REST API deployment config with one endpoint per
 * registered document, archives that config with the documents as dependent files, saves the
 * Deployment and deletes the temporary files. DeployDashboard archives one given file instead.
 * ArchiveInfo and Deployment are shared by both routes, and their paths are overwritten on each
 * call.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
    public class PlotCarBuilder
    {
        readonly Dictionary<string, RDataflowDocument> GraphsToDeploy;
        readonly Project CurrentProject;
        readonly Deployment Deployment;
        readonly ArchiveInfo ArchiveInfo;
        /// <summary>
        /// Fetched from the global context on every access rather than held.
        /// </summary>
        TransferServer Server => (TransferServer)JaldaLinContext.GetInstance(null);

        public PlotCarBuilder(Deployment deploymentInfo)
        {
            ArchiveInfo = new ArchiveInfo();
            GraphsToDeploy = new Dictionary<string, RDataflowDocument>();
            CurrentProject = CreateProject();
            Deployment = deploymentInfo;
        }

        /// <summary>
        /// A path added twice makes Dictionary.Add throw before the project is touched.
        /// </summary>
        public void AddForDeployment(string path, RDataflowDocument doc)
        {
            GraphsToDeploy.Add(path, doc);
            AddToProject(path);
        }

        void AddToProject(string path)
        {
            CurrentProject.TopFolder.AddMember(new ProjectItemFile { Name = FilePath.GetFileName(path) });
        }

        public void Deploy(string basePath)
        {
            // Gives the project path combined with "ApiDashboardDep.Dep".
            var depPath = GetPathInProject("ApiDashboardDep", "Dep");
            AddToProject(depPath);
            // Saved after the config entry is added, so the project file lists it along with the
            // registered documents.
            CurrentProject.Save();
            PopulateDepConfig(depPath, basePath);
            DeleteTempFiles(depPath);
        }

        public void DeployDashboard(string path)
        {
            Deployment.Status = DeploymentStatus.Running.GetDescription();

            string archiveFile = GetDeploymentPath();
            // The project's Name holds the full temp file path set by CreateProject, turned here
            // into a UNC path.
            var projectFile = new FilePath(CurrentProject.Name, true).UncPath;
            ArchiveInfo.ProjectFile = projectFile;
            ArchiveInfo.ArchiveFile = archiveFile;
            ArchiveInfo.SelectedFiles = new[] { path };

            new LorlaviaArchiveBuilder(ArchiveInfo).BuildSelectedFiles(ArchiveInfo.SelectedFiles, false);
            Deployment.UserArchiveFilePath = archiveFile;
            Deployment.ClusterArchiveFilePath = archiveFile;

            Server.Admin.SaveDeployment(Deployment, new UserInfo(true));
            // Deletes the temporary project, every registered document and the archived file
            // itself.
            DeleteTempFiles(path);
        }

        void PopulateDepConfig(string depPath, string basePath)
        {
            var persister = new DeploymentConfigDocumentPersister(DataContracts.DeploymentConfigType.RestAPI);
            persister.CreateAndSaveInstance(depPath, null);
            var instance = persister.LoadXmlFromFile(depPath);
            // If the loaded config is not a REST API config, nothing is archived or saved. Deploy
            // still deletes the temporary files afterwards.
            if (!(instance.Instance is DataContracts.DeploymentConfigRestApi depConfig))
                return;

            depConfig.Name = "GraphConfig";
            depConfig.Prefix = basePath;

            GraphsToDeploy.Keys.ForEach(path =>
            {
                var doc = GraphsToDeploy[path];
                // Each endpoint uses the document path relative to the project folder, together
                // with the document's method description and resource. Adding the path to
                // DependedFiles pulls the document into the archive next to the config.
                depConfig.AddEndpoint(GetPath(path), doc.GetEndPointMethod().GetDescription(), doc.GetResource());
                ArchiveInfo.DependedFiles.Add(path);
            });

            persister.SaveXmlToFile(instance, depPath, null);
            DeployGraphs(depPath);
        }

        void DeployGraphs(string depPath)
        {
            Deployment.Status = DeploymentStatus.Running.GetDescription();

            AddTrace(new TraceItem(Localizable.Messages.BuildingProjectArchiveFileFOrDeployment.Text, TraceSeverity.Info)
            {
                TraceSessionId = Deployment.TraceSessionId,
            });

            string archiveFile = GetDeploymentPath();
            var projectFile = new FilePath(CurrentProject.Name, true).UncPath;

            ArchiveInfo.ProjectFile = projectFile;
            ArchiveInfo.ArchiveFile = archiveFile;
            ArchiveInfo.SelectedFiles = new[] { depPath };

            new LorlaviaArchiveBuilder(ArchiveInfo).BuildSelectedFiles(ArchiveInfo.SelectedFiles, false);
            Deployment.UserArchiveFilePath = archiveFile;
            Deployment.ClusterArchiveFilePath = archiveFile;

            Server.Admin.SaveDeployment(Deployment, new UserInfo(true));
        }

        string GetDeploymentPath()
        {
            var sharedDirectory = JaldaLinContext.Host.ClusterSettings.DeploymentDirectory.Path;
            // Names the archive with a millisecond timestamp in local time, so two builds in the
            // same millisecond produce the same file name.
            var fileName = $"Plot_{DateTime.Now:yyyyMMddHHmmssfff}";
            return $"{sharedDirectory}{FilePath.DirectorySeparatorChar}{fileName}.{FileType.Car}";
        }

        FilePath GetPath(string flowPath)
        {
            return new FilePath
            {
                Path = flowPath,
                RelativePath = FilePath.GetRelativePath(flowPath, GetProjectPath())
            };
        }

        static Project CreateProject()
        {
            // The project is saved at once, so the file exists before any member is added. Its
            // Name keeps the temp path, which is later used for the archive and for deletion.
            string finalFilePath = TempFileManager.GetTempFileName(string.Empty, FileType.Project.ToString(), null);

            var project = new Project();
            project.ProjectFile = new ProjectItemFile(FilePath.GetFileName(finalFilePath))
            {
                ProjectType = ProjectType.Deployment
            };
            project.Name = finalFilePath;
            var projectPersister = new ProjectPersister();
            projectPersister.SaveXmlToFile(project, finalFilePath, new GlobalFileContext());

            return project;
        }

        public string GetPathInProject(string initials, string fileType)
        {
            return FilePath.Combine(GetProjectPath(), initials + "." + fileType);
        }

        string GetProjectPath() => CurrentProject.GetPath(CurrentProject.TopFolder);

        public static void AddTrace(TraceItem item)
        {
            // An item with a TraceSessionId below 1 is dropped. Otherwise the current server name
            // is stamped on it and it is written only if a job trace writer exists.
            if (item.TraceSessionId < 1)
                return;

            item.ServerName = JaldaLinContext.Client.Servers.Current?.ServerInfo.ServerName;
            JaldaLinContext.Host.JobTraceWriter?.Write(item);
        }

        void DeleteTempFiles(string depPath)
        {
            // This is best effort: the first failing delete stops the remaining ones, and the
            // exception is swallowed.
            try
            {
                FilePath.DeleteFileIfExists(CurrentProject.Name, null);
                GraphsToDeploy.Keys.ForEach(x => FilePath.DeleteFileIfExists(x, null));
                FilePath.DeleteFileIfExists(depPath, null);
            }
            catch (Exception) { }
        }
    }
}
