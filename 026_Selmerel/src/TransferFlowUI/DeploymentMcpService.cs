/*
 * Exposes deployment management as MCP tools: listing, creating, updating, deleting, exporting and
 * importing deployment records, deploying the open project or a single file, and listing or
 * searching the files held by deployments. Server calls go to whichever server the shared client
 * marks as current. Every tool catches all exceptions and returns them as an error response
 * instead of throwing. Tools that act on an existing deployment load the full list and pick the
 * record by Id, so an unknown Id gives a not-found response before anything changes. Real
 * deployments run through an orchestrator on a thread-pool thread.
 */
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.AIFeatures.MCPs.Deployment;
using Selmerel.IDE;
using Selmerel.Transfer;
using System.ComponentModel;

namespace Selmerel.TransferFlowUI;

public class DeploymentMcpService : McpServiceBase, IDeploymentMcpService
{
    /// <summary>
    /// Both proxies are resolved on every access, so a change of current server takes effect on the
    /// next call; the synchronous one is used only for the catalog artifact check in DeployFile.
    /// </summary>
    private ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers.CurrentAsync;
    private ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;
    public Guid ClientId { get; set; }
    public override string ServiceName => "Deployment";
    public override string Category => "Deployment";

    #region Read Operations

    [McpTool]
    public async Task<McpToolResponse> GetDeployments()
    {
        try
        {
            // The server's list is returned as loaded, with no filtering.
            var deployments = await ServerAsync.LoadDeploymentsAsync();
            return BuildSuccessResponse(deployments);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    #endregion

    #region Data Modification

    [McpTool]
    public async Task<McpToolResponse> CreateDeployment(
        string name,
        string archiveFilePath,
        string configFilePath = null,
        string comment = "",
        bool encryptFiles = false)
    {
        try
        {
            // The new record gets no Id here. configFilePath may stay null, and the object passed
            // to SaveDeploymentAsync is what is returned.
            var deployment = new Core.Deployment()
            {
                Name = name,
                UserArchiveFilePath = archiveFilePath,
                UserConfigFilePath = configFilePath,
                Comment = comment,
                EncryptFiles = encryptFiles
            };

            await ServerAsync.SaveDeploymentAsync(deployment);

            return BuildSuccessResponse(deployment);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool]
    public async Task<McpToolResponse> UpdateDeployment(
        long deploymentId,
        string name = null,
        string archiveFilePath = null,
        string configFilePath = null,
        string comment = null,
        bool encryptFiles = false)
    {
        try
        {
            var deployments = await ServerAsync.LoadDeploymentsAsync();
            var deployment = deployments.FirstOrDefault(d => d.Id == deploymentId);

            if (deployment == null)
                return BuildErrorResponse($"Deployment with ID {deploymentId} not found");

            // Only non-null arguments overwrite fields, so omitted ones keep their stored values;
            // an empty string counts as a value and replaces the field.
            if (name != null)
                deployment.Name = name;
            if (archiveFilePath != null)
                deployment.UserArchiveFilePath = archiveFilePath;
            if (configFilePath != null)
                deployment.UserConfigFilePath = configFilePath;
            if (comment != null)
                deployment.Comment = comment;
            // encryptFiles has no "not given" state: this test sets the field whenever it differs,
            // so afterwards it always equals the argument, and a call that omits it saves false.
            if (encryptFiles != deployment.EncryptFiles)
                deployment.EncryptFiles = encryptFiles;

            // The whole modified record is saved back, including the fields that were left
            // unchanged.
            await ServerAsync.SaveDeploymentAsync(deployment);

            return BuildSuccessResponse(deployment);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    #endregion

    #region Deletion Methods

    [McpTool]
    public async Task<McpToolResponse> DeleteDeployment(long deploymentId)
    {
        try
        {
            var deployments = await ServerAsync.LoadDeploymentsAsync();
            var deployment = deployments.FirstOrDefault(d => d.Id == deploymentId);

            if (deployment == null)
                return BuildErrorResponse($"Deployment with ID {deploymentId} not found");

            // CanRemove is checked on the loaded record; a refusal returns an error without
            // calling the delete endpoint.
            if (!deployment.CanRemove())
                return BuildErrorResponse("Cannot remove this deployment");

            await ServerAsync.DeleteDeploymentAsync(deployment);

            // A successful delete returns the payload true, not the removed record.
            return BuildSuccessResponse(true);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    #endregion

    #region Additional Methods

    [McpTool]
    public async Task<McpToolResponse> GetDeploymentLog(long deploymentId)
    {
        try
        {
            var deployments = await ServerAsync.LoadDeploymentsAsync();
            var deployment = deployments.FirstOrDefault(d => d.Id == deploymentId);

            if (deployment == null)
                return BuildErrorResponse($"Deployment with ID {deploymentId} not found");

            // The payload is the deployment's TraceSessionId itself; no log text is fetched.
            var log = deployment.TraceSessionId;

            return BuildSuccessResponse(log);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool]
    public async Task<McpToolResponse> ExportDeployment(long deploymentId, string filePath)
    {
        try
        {
            var deployments = await ServerAsync.LoadDeploymentsAsync();
            var deployment = deployments.FirstOrDefault(d => d.Id == deploymentId);

            if (deployment == null)
                return BuildErrorResponse($"Deployment with ID {deploymentId} not found");

            // The record is written to filePath as XML exactly as loaded; any I/O error becomes an
            // error response through the catch.
            XmlConverter.ClassObjectToXmlFile(deployment, filePath);

            return BuildSuccessResponse(true);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool]
    public async Task<McpToolResponse> ImportDeployment(string filePath)
    {
        try
        {
            // The file is read and cast before the server is contacted, so a missing or unreadable
            // file fails without any server call.
            var deployment = (Core.Deployment)XmlConverter.XmlFileToClassObject(filePath, typeof(Core.Deployment));

            var deployments = await ServerAsync.LoadDeploymentsAsync();
            // Names are compared with ==, so the check is exact and case-sensitive.
            var existingDeployment = deployments.Any(d => d.Name == deployment.Name);

            if (existingDeployment)
                return BuildErrorResponse($"A deployment with name '{deployment.Name}' already exists");

            // The archive path is required and must exist on disk; the config path is optional,
            // but if given it must exist too.
            if (string.IsNullOrWhiteSpace(deployment.UserArchiveFilePath) || !FilePath.FileExists(deployment.UserArchiveFilePath))
                return BuildErrorResponse($"Archive file does not exist: {deployment.UserArchiveFilePath}");

            if (!string.IsNullOrWhiteSpace(deployment.UserConfigFilePath) && !FilePath.FileExists(deployment.UserConfigFilePath))
                return BuildErrorResponse($"Config file does not exist: {deployment.UserConfigFilePath}");

            // The Id read from the file is dropped before saving, so the saved record does not
            // reuse the exported Id.
            deployment.Id = 0;

            await ServerAsync.SaveDeploymentAsync(deployment);

            return BuildSuccessResponse(deployment);

        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool]
    public async Task<McpToolResponse> DeployCurrentProject(
        string deploymentName,
        string configFilePath = "",
        bool verifyBuild = false)
    {
        try
        {
            // The orchestrator builds the initial record from the name, and the config path is
            // then set, even when it is empty.
            var orchestrator = new DeploymentOrchestratorProject();
            var deployment = orchestrator.SetDeploymentInitialInfo(deploymentName);
            deployment.UserConfigFilePath = configFilePath;

            // DeployProject is synchronous; Task.Run keeps it off the calling thread, and any
            // exception it throws surfaces at the await and reaches the catch.
            await Task.Run(() => { orchestrator.DeployProject(deployment, verifyBuild); });

            return BuildSuccessResponse(deployment);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
    
    [McpTool]
    public async Task<McpToolResponse> DeployFile(
        string deploymentName,
        string filePath,
        string configFilePath = "",
        bool monitorDeployment = true,
        bool verifyBuild = false,
        bool overwriteExisting = false)
    {
        try
        {
            // The duplicate check runs only when overwriting is off and the file's catalog
            // document has its first PublishToCatalog entry set; otherwise deployment goes ahead
            // without checking the server.
            if (!overwriteExisting)
            {
                string artifactName;
                string artifactNamespace;

                var catalogPathHandler = new ResourceCatalogPathHandler();
                var document = (CatalogDocument)ObservedDocument.Load(ResourceCatalogPathHandler.GetCatalogFilePath(filePath),
                    IdeManager.Instance.ProjectController.GetProjectContext());

                if (document.PublishToCatalog[0].Value)
                {
                    artifactName = document.Name;
                    artifactNamespace = document.Namespace;

                    // Each server artifact's path is compared with the path built from the
                    // document's Name and Namespace, using the synchronous proxy.
                    var catalogArtifact = Server.GetArtifacts().FirstOrDefault(item => item.ArtifactPath == catalogPathHandler.GetArtifactPath(artifactName, artifactNamespace));
                    if (catalogArtifact != null)
                    {
                        return BuildErrorResponse(
                            $"Artifact '{catalogArtifact.Name}' already exists. Set overwriteExisting to true to overwrite.");
                    }
                }
            }

           // This orchestrator type differs from the one used by DeployCurrentProject and deploys
           // the single file given in filePath.
           var orchestrator = new DeploymentOrchestrator();
            var deployment = orchestrator.SetDeploymentInitialInfo(deploymentName);
            deployment.UserConfigFilePath = configFilePath;

            await Task.Run(() =>
            {
                // monitorDeployment and verifyBuild are passed straight to the orchestrator.
                orchestrator.DeployArtifact(deployment, new[] { filePath },
                    monitorDeployment, verifyBuild);
            });

            // The returned record is the one created by SetDeploymentInitialInfo, with its config
            // path set.
            return BuildSuccessResponse(deployment);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Lists the deployed files of a deployment using the server's file name lookup dictionary.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetDeploymentFiles(long deploymentId)
    {
        try
        {
            // Get itemName->internalPath from getFileNames endpoint (no archive download)
            var internalPathLookup = await ServerAsync.GetFileMappingAsync(deploymentId);

            // A null or empty mapping is reported as an error, not as an empty list.
            if (internalPathLookup == null || internalPathLookup.Count == 0)
                return BuildErrorResponse("No files found in deployment archive");

            // Each entry maps a file name to its internal path; FileType comes from the file
            // name's extension handling, not from the deployment.
            var files = internalPathLookup.Select(kvp => new
            {
                FileName = kvp.Key,
                InternalPath = kvp.Value,
                FileType = kvp.Key.GetFileType().ToString()
            }).ToList();

            return BuildSuccessResponse(files);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Finds deployed assets by file name fragment and returns their InternalPath.
    /// Searches the getFileNames lookup dictionary of each DataPrep flow deployment.
    /// </summary>
    [Description(@"Locate deployed files by name fragment and return DeploymentId + InternalPath (ArchiveStartItem).")]
    [McpTool]
    public async Task<McpToolResponse> SearchDeployedFile(string fileNameFragment)
    {
        try
        {
            // The filter holds only DataPrepFlow, so the length test below is always true and only
            // DataPrep flow deployments are searched.
            var fileTypes = new[] { FileType.DataPrepFlow };

            var deployments = await ServerAsync.LoadDeploymentsAsync();
            var results = new List<object>();

            // One mapping request is made for each matching deployment, and each is awaited in
            // turn, so run time grows with the number of deployments.
            foreach (var deployment in deployments)
            {
                if (fileTypes.Length > 0 && !fileTypes.Contains(deployment.FileType))
                    continue;

                // Lookup dictionary from getFileNames (no archive download)
                var lookup = await ServerAsync.GetFileMappingAsync(deployment.Id);

                if (lookup != null && lookup.Count > 0)
                {
                    foreach (var match in lookup)
                    {
                        // The substring match ignores case. An empty fragment matches every file,
                        // and a null fragment makes Contains throw ArgumentNullException, which
                        // the catch turns into an error response.
                        if (!match.Key.Contains(fileNameFragment, StringComparison.OrdinalIgnoreCase))
                            continue;

                        results.Add(new
                        {
                            FileName = match.Key,
                            InternalPath = match.Value,
                            FileType = match.Key.GetFileType().ToString()
                        });
                    }
                }
            }

            // No match gives a success with an empty list, unlike GetDeploymentFiles, which
            // reports an empty mapping as an error.
            return BuildSuccessResponse(results);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    #endregion
}
