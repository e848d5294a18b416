/*
 * Prepares, checks and saves virtual data model deployments through a transfer server proxy. The
 * proxy comes from the client's current server, or from a host registered with SetHost.
 * CreateDeploymentsAndSaveCarFile creates one record per view, each with a unique name and its own
 * trace session. It then builds one archive in the temp directory, uploads it to the cluster
 * deployment directory and points every record at the uploaded file. StartDeployments verifies the
 * document, checks cluster settings, marks the records Scheduled and saves them, writing progress
 * and errors as trace items. SavingDeployment is raised while AddDeployments runs and lowered on
 * each of its handled exits.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.DataTransfer
{
    public class ModelDeploymentSupport : ISupportsTraceSession
    {
        /// <summary>
        /// Each read calls LoadClusterSettings again, so PerformCopyChecks asks the server for the
        /// settings several times per deployment. The value is null when there is no server proxy.
        /// </summary>
        private static ClusterSettings ClusterSettings => Server?.LoadClusterSettings();
        /// <summary>
        /// This property is write-only: assigning true clears the cached deployment array, and
        /// assigning false does nothing.
        /// </summary>
        public static bool RefreshDeployments
        {
            set
            {
                if (value)
                    _deployments = null;
            }
        }

        const string DefaultView = "Main";

        /// <summary>
        /// Cache of the last list loaded by GetDeployments.
        /// </summary>
        static VirtualDataModelInfo[] _deployments;

        /// <summary>
        /// In a client process this returns the client's current async proxy. In the server process
        /// it returns the registered host's proxy, or null if SetHost has not been called.
        /// </summary>
        public static ITransferServerProxyAsync ServerAsync
        {
            get
            {
                if (!JaldaLinContext.IsServer)
                    return JaldaLinContext.Client.Servers.CurrentAsync;

                return _host?.ProxyAsync;
            }
        }

        /// <summary>
        /// Unlike ServerAsync, this does not check IsServer. It tries the client's current server
        /// first and falls back to the host's proxy, returning null when neither exists.
        /// </summary>
        public static ITransferServerProxy Server
        {
            get
            {
                var host = JaldaLinContext.Client.Servers.Current;

                if (host == null)
                {
                    var serverHost = _host;
                    if (serverHost == null)
                        return null;
                    host = serverHost.Proxy;
                }

                return host;
            }
        }

        static IServerComponentHost _host;
        /// <summary>
        /// The server process must call this before ServerAsync or the Server fallback can return a
        /// proxy.
        /// </summary>
        public static void SetHost(IServerComponentHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Loads the list from the server and replaces the cache with it, then returns the same
        /// array.
        /// </summary>
        public static async Task<VirtualDataModelInfo[]> GetDeployments()
        {
            var deployments = await ServerAsync.LoadVirtualDataModelInfosAsync();

            _deployments = deployments;

            return _deployments;
        }

        /// <summary>
        /// Builds an unsaved record in Scheduled status. A blank name becomes
        /// "DataModelDeployment". A blank documentPath gives trace session -1; otherwise a new
        /// server trace session is created, named from the name as passed rather than the defaulted
        /// one.
        /// </summary>
        public static VirtualDataModelInfo CreateDeployment(string deploymentName, string deploymentUniqueID, string documentPath, string viewName = DefaultView)
        {
            var deployment = new VirtualDataModelInfo
            {
                Status = EnumProcessor.GetDescription(VirtualDbStatus.Scheduled),
                UpdateDtTm = DateTime.UtcNow,
                Name = string.IsNullOrWhiteSpace(deploymentName) ? "DataModelDeployment": deploymentName,
                IsActive = true,
                ServerName = $"{ServerConstants.ListenerServiceUri}:{ServerConstants.ListenerServiceDefaultPortNumber}",
                ViewName = viewName,
                TraceSessionId = string.IsNullOrWhiteSpace(documentPath) ? -1L : GetSessionId(deploymentName, documentPath),
                VirtualDataModelName = deploymentUniqueID
            };

            return deployment;
        }

        /// <summary>
        /// Example, if MakeValidName leaves "Sales" unchanged: with no "Sales" present it returns
        /// "Sales", and with {"Sales","Sales_1"} it returns "Sales_2". The suffix search starts at
        /// 1, so gaps are filled: with {"Sales","Sales_2"} it returns "Sales_1".
        /// </summary>
        public static string MakeNameUnique(string name, IEnumerable<string> deployments)
        {
            var uniqueName = Common.MakeValidName(name);

            // Materialising once stops the checks below from enumerating a lazy sequence again on
            // every pass.
            var deploymentNames = deployments as string[] ?? deployments.ToArray();
            // True when no existing name equals the cleaned name.
            bool nameFound = deploymentNames.All(dep => dep != uniqueName);

            if (nameFound)
                return uniqueName;

            int suffix = 1;
            while (deploymentNames.Any(dep => dep == $"{uniqueName}_{suffix}"))
                suffix++;

            uniqueName = $"{uniqueName}_{suffix}";

            return uniqueName;
        }

        /// <summary>
        /// Returns true for any non-null record, even when there is no server and nothing was sent.
        /// </summary>
        private static bool SaveDeployment(VirtualDataModelInfo deployment)
        {
            if (deployment == null)
                return false;

            Server?.SaveVirtualDataModelInfo(deployment);

            return true;
        }

        /// <summary>
        /// Set by AddDeployments while records are being verified and saved.
        /// </summary>
        public static bool SavingDeployment;

        /// <summary>
        /// Runs the name rules, model verification and cluster settings checks in that order. The
        /// first failure throws VirtualModelDeploymentException.
        /// </summary>
        public static void CheckDeploymentPreconditions(VirtualDataModelInfo deployment)
        {
            CheckDeploymentNameConditions(deployment);
            CheckVerification(deployment);
            PerformCopyChecks(deployment);
        }

        private static void CheckVerification(VirtualDataModelInfo deployment)
        {
            var verification = deployment.Verify();

            if (verification.Count > 0)
            {
                // Only the first verification message is put into the exception text.
                throw new VirtualModelDeploymentException(string.Format(Messages.ThereAreVerificationErrorsForThisModel_P01.Text, verification[0].Message));
            }
        }

        private static void CheckDeploymentNameConditions(VirtualDataModelInfo deployment)
        {
            if (string.IsNullOrWhiteSpace(deployment.Name))
            {
                throw new VirtualModelDeploymentException(Messages.PleaseSelectAVirtualModel.Text);
            }

            // Up to 90 characters is accepted, so 91 fails.
            if (deployment.Name.Length > 90)
            {
                throw new VirtualModelDeploymentException(Messages.PleaseCheckTheDeploymentNameLength.Text);
            }

            // The name must also be a valid file name on this platform.
            if (deployment.Name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new VirtualModelDeploymentException(Messages.PleaseCheckTheDeploymentNameForInvalidCharacters.Text);
            }

            if (string.IsNullOrEmpty(deployment.ViewName))
            {
                throw new VirtualModelDeploymentException(Messages.ViewNameForDeploymentNotFound.Text);
            }
        }

        /// <summary>
        /// Reads the data model back out of the record's archive. It returns null when the archive
        /// path's extension, compared in lower case, is not the Mdl extension, including when no
        /// archive path is set.
        /// </summary>
        public static DataModelDocument GetDataModelDocument(VirtualDataModelInfo deployment)
        {
            var fileContext = JaldaLinContext.GLobalFileContext;

            var archiveFileExtension = Path.GetExtension(deployment?.ArchiveFilePath?.Path)?.ToLower();

            if (archiveFileExtension != FileType.Mdl.GetExtention().ToLower())
            {
                return null;
            }

            var archivePath = deployment?.ArchiveFilePath?.UncPath;

            if (archivePath == null)
            {
                throw new VirtualModelDeploymentException(Messages.ArchiveFilePathIsNull.Text);
            }

            var archive = LorlaviaArchive.Create(archivePath);

            // The archive item is looked up by the record's VirtualDataModelName, which
            // CreateDeployment fills with the model's unique id.
            using var stream = archive.CreateArchiveItemReadStream(deployment.VirtualDataModelName, fileContext);

            // The item's XML is deserialised into a DataModelDocument.
            var document = (DataModelDocument)XmlConverter.XmlToClassObject(stream, typeof(DataModelDocument));

            archive.Close();

            return document;
        }

        public static void DeleteDeployment(VirtualDataModelInfo deployment)
        {
            if(deployment == null)
                return;

            Server?.DeleteVirtualDataModelInfo(deployment);
        }

        /// <summary>
        /// Checks the cluster settings and the name before anything is saved. When both directories
        /// are missing, a combined message is thrown before the single-directory checks.
        /// </summary>
        private static void PerformCopyChecks(VirtualDataModelInfo deployment)
        {
            if (ClusterSettings == null)
            {
                throw new VirtualModelDeploymentException(Messages.Clustersettingsnotfound.Text);
            }

            if (string.IsNullOrWhiteSpace(ClusterSettings.DeploymentDirectory?.UncPath) && string.IsNullOrWhiteSpace(ClusterSettings.StagingDirectory?.UncPath))
            {
                throw new VirtualModelDeploymentException(Messages.ClusterDeploymentAndStagingisnotspecifiedPleasespecifydeploymentAndStagingdirectoryinClusterSettings.Text);
            }            

            if (string.IsNullOrWhiteSpace(ClusterSettings.DeploymentDirectory?.UncPath))
            {
                throw new VirtualModelDeploymentException(Messages.ClusterDeploymentisnotspecifiedPleasespecifydeploymentdirectoryinClusterSettings.Text);
            }

            if (string.IsNullOrWhiteSpace(ClusterSettings.StagingDirectory?.UncPath))
            {
                throw new VirtualModelDeploymentException(Messages.ClusterStagingisnotspecifiedPleasespecifyStagingdirectoryinClusterSettings.Text);
            }

            if (string.IsNullOrEmpty(deployment.Name))
            {
                // Reuses the server-name message: the word for server becomes the one for
                // deployment and the name fills {0}. TrimEnd removes any trailing run of the
                // characters space, '{', '1' and '}', not only the literal " {1}".
                throw new VirtualModelDeploymentException(Messages.P0IsNotAValidServerName_P1.Text
                        .Replace(Strings.server, Strings.deployment)
                        .Replace("{0}", deployment.Name)
                        .TrimEnd(" {1}".ToCharArray()));
            }
        }

        private static string BuildProjectCar(string uniqueName, string projectPath, string documentPath)
        {
            var tempDir = TempFileManager.TempDirectory;
            // A new GUID is used as the base name, so each build gets its own temp archive file.
            var fileName = FilePath.GetUniqueFileName(tempDir, Guid.NewGuid().ToString(), FileType.Mdl);
            var archiveFile = Path.Combine( tempDir, fileName);

            LorlaviaArchive.BuildIndependent(uniqueName, archiveFile, documentPath);

            return archiveFile;
        }

        private static void AddTracesToDeployments(List<VirtualDataModelInfo> deployments,
            string traceMessage,
            TraceSeverity severity = TraceSeverity.Info)
        {
            // Each deployment gets its own copy of the trace, written into its own session.
            deployments.ForEach(dep => AddTrace(new TraceItem(traceMessage) { TraceSessionId = dep.TraceSessionId, Severity = severity }));
        }

        static void AddTrace(TraceItem item)
        {
            // The item is stamped with this machine's server name; without a server proxy it is
            // dropped.
            item.ServerName = ServerNameResolver.ServerName;
            Server?.WriteTrace(item);
        }

        /// <summary>
        /// Save errors are caught and written as error traces, so one failed save does not stop the
        /// others in SaveDeploymentAndAddTraceForAll.
        /// </summary>
        private static void SaveDeploymentAndAddTrace(VirtualDataModelInfo deployment, long traceSessionId)
        {
            try
            {
                if (SaveDeployment(deployment))
                {
                    AddTrace(new TraceItem(string.Format(Messages.DeploymentViewHasBeenSuccessfullyCreated.Text, deployment.ViewName)) { TraceSessionId = traceSessionId });
                }
            }
            catch (Exception exception)
            {
                var item = new TraceItem(string.Format(Messages.ErrorInDeployment.Text, exception.Message))
                {
                    TraceSessionId = traceSessionId,
                    ErrorInfo = new ErrorInfo(exception),
                    Severity = TraceSeverity.Error
                };

                AddTrace(item);
            }
        }

        public static void StartDeployments(List<VirtualDataModelInfo> deployments, string documentPath, DataModelDocument dataModelDocument)
        {
            // A null or empty list returns at once and writes no traces.
            if (deployments == null || deployments.Count == 0)
            {
                return;
            }

            AddDeployments(deployments, dataModelDocument);
        }

        /// <summary>
        /// A null document skips verification. Copy-check failures throw and are caught below, so
        /// if any record fails no record is saved. Only VirtualModelDeploymentException and
        /// ServerException are caught; other exceptions propagate.
        /// </summary>
        private static void AddDeployments(List<VirtualDataModelInfo> deployments, DataModelDocument document)
        {
            try
            {
                SavingDeployment = true;

                deployments.ForEach(dep => AddTrace(new TraceItem(Messages.VerifyingDataModelForDeployment.Text) { TraceSessionId = dep.TraceSessionId }));

                if (document != null && !VerifyDocumentAndAddTrace(document, deployments))
                {
                    // A failed verification ends the run here, and every deployment gets the
                    // failure trace, not only the one with errors.
                    AddTracesToDeployments(deployments, Messages.VerificationForReadAndWriteDeploymentFailed.Text, TraceSeverity.Error);
                    SavingDeployment = false;
                    return;
                }

                PerformCopyChecksAndAddTrace(deployments);

                UpdateDeploymentStatus(deployments, VirtualDbStatus.Scheduled);

                SaveDeploymentAndAddTraceForAll(deployments);

                SavingDeployment = false;
            }
            catch (VirtualModelDeploymentException ex)
            {
                SavingDeployment = false;
                deployments.ForEach(dep => AddTrace(new TraceItem(ex.Message, TraceSeverity.Error) { TraceSessionId = dep.TraceSessionId, ErrorInfo = new ErrorInfo(ex) }));
            }
            catch (ServerException ex)
            {
                SavingDeployment = false;
                deployments.ForEach(dep => AddTrace(new TraceItem(ex.Message, TraceSeverity.Error) { TraceSessionId = dep.TraceSessionId, ErrorInfo = new ErrorInfo(ex) }));
            }
        }

        /// <summary>
        /// Stops at the first deployment whose verification has errors, so later deployments are
        /// not verified. Warnings alone do not fail the check.
        /// </summary>
        private static bool VerifyDocumentAndAddTrace(DataModelDocument document, List<VirtualDataModelInfo> deployments)
        {
            foreach (var deployment in deployments)
            {
                var verifier = VerifyDocument(document, deployment);

                if (verifier.Messages.Count > 0)
                {
                    verifier.Messages.WarningMessages.ForEach(item => AddTrace(new TraceItem(item.FullPath + " : " + item.Message, TraceSeverity.Warning) { TraceSessionId = deployment.TraceSessionId }));
                    verifier.Messages.ErrorMessages.ForEach(item => AddTrace(new TraceItem(item.FullPath + " : " + item.Message, TraceSeverity.Error) { TraceSessionId = deployment.TraceSessionId }));

                    if (verifier.Messages.ErrorCount > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static FlowDocumentVerifier VerifyDocument(DataModelDocument document, VirtualDataModelInfo deployment)
        {
            // Each deployment is verified against its own view of the document.
            var verifier = new DataModel2DocumentVerifier(new FlowDocumentContext(document)) { View = deployment.ViewName };
            verifier.Verify(null);

            return verifier;
        }

        /// <summary>
        /// The description is computed once and assigned to every record.
        /// </summary>
        private static void UpdateDeploymentStatus(List<VirtualDataModelInfo> deployments, VirtualDbStatus status)
        {
            var desc = status.GetDescription();

            deployments.ForEach(dep => dep.Status = desc);
        }

        private static void SaveDeploymentAndAddTraceForAll(List<VirtualDataModelInfo> deployments)
        {
            deployments.ForEach(dep => SaveDeploymentAndAddTrace(dep, dep.TraceSessionId));
        }

        private static void PerformCopyChecksAndAddTrace(List<VirtualDataModelInfo> deployments)
        {
            // Every record is checked before any "saving" trace is written; the first failure
            // throws out of the loop.
            deployments.ForEach(PerformCopyChecks);

            deployments.ForEach(dep => AddTrace(new TraceItem(Messages.SavingDeploymentInRepository.Text) { TraceSessionId = dep.TraceSessionId }));
        }

        static async Task<string> CreateAndSaveArchiveFile(string uniqueName, string documentPath, List<long> traceSessionIds, string projectPath)
        {
            // Uses raw session ids because no deployment records are passed in.
            traceSessionIds.ForEach(id => AddTrace(new TraceItem(Messages.BuildingProjectArchiveFileForDeployment.Text) { TraceSessionId = id }));

            var carFilePath = new FilePath(BuildProjectCar(uniqueName, projectPath, documentPath), true);

            // The message names the deployment directory, but it is written only after the upload
            // has finished.
            var traceMsg = string.Format(Messages.CheckingAndCOpyingFilesToDeploymentDir.Text, ClusterSettings.DeploymentDirectory.UncPath);

            var file = await SaveCarFileToClusterAsync(carFilePath);

            traceSessionIds.ForEach(id => AddTrace(new TraceItem(traceMsg) { TraceSessionId = id }));

            return file;
        }

        private static async Task<string> SaveCarFileToClusterAsync(FilePath archiveFilePath)
        {
            // Target path: the deployment directory's string form, a separator, a new GUID and
            // ".Car". The name given to the cluster never repeats the temp file's name.
            var fileName = $"{ClusterSettings.DeploymentDirectory}{FilePath.DirectorySeparatorChar}{Guid.NewGuid()}.Car";

            var settings = new FileUploadSettings(archiveFilePath.UncPath, FileType.Mdl, fileName);

            var file = await ServerAsync.UploadFileOnCluster(settings);

            return file;
        }

        /// <summary>
        /// Creates a server trace session named and described after the deployment. Returns -1 when
        /// there is no server proxy.
        /// </summary>
        static long GetSessionId(string deployment, string documentPath)
        {
            var session = new TraceSession
            {
                Document = documentPath,
                SessionName = GetDescription(deployment),
                Description = GetDescription(deployment)
            };

            return Server?.CreateNewTraceSession(session) ?? -1L;
        }

        private static string GetDescription(string deployment)
        {
            return string.Format(Messages.VirtualModelDeploymentForP0.Text, deployment);
        }

        /// <summary>
        /// Views default to Main alone. The model's unique id names the archive item and model.Name
        /// is passed as the document path. All returned records share one uploaded archive.
        /// </summary>
        public static async Task<List<VirtualDataModelInfo>> CreateDeploymentsAndSaveCarFile(string deploymentName,
            DataModelDocumentBase model, string projectPath, List<string> views = null)
        {
            views ??= new List<string> { Strings.Main };
            var deployments = await CreateDeploymentInfos(views, deploymentName, model.UniqueId.ToString(), model.Name);

            var traceSessionIds = deployments.Select(d => d.TraceSessionId).ToList();

            var carFilePath = await CreateAndSaveArchiveFile(model.UniqueId.ToString(), model.Name, traceSessionIds, projectPath);

            deployments.ForEach(deployment => deployment.ArchiveFilePath = new FilePath(carFilePath, true));

            return deployments;
        }

        private static async Task<List<VirtualDataModelInfo>> CreateDeploymentInfos(List<string> views, string deploymentName, string modelUniqueID, string modelPath)
        {
            // This reloads the server list and refreshes the cache, so uniqueness is checked
            // against the current names.
            var deployments = await GetDeployments();
            var existingDeploymentNames = new HashSet<string>(deployments.Select(d => d.Name));
            var infos = new List<VirtualDataModelInfo>();

            foreach (var view in views)
            {
                // Example: name "Sales" with views Main and Audit gives "Sales" and "Sales_Audit"
                // before MakeNameUnique runs.
                var uniqueDeploymentName = deploymentName + (view != Strings.Main ? "_" + view : string.Empty);

                var validName = MakeNameUnique(uniqueDeploymentName, existingDeploymentNames);

                var info = CreateDeployment(validName, modelUniqueID, modelPath, view);
                info.ViewName = view;
                infos.Add(info);
                // Recording the chosen name stops a later view in the same call from getting the
                // same name.
                existingDeploymentNames.Add(validName);
            }

            return infos;
        }

        /// <summary>
        /// This instance method always returns -1 and is separate from the static GetSessionId that
        /// creates server sessions.
        /// </summary>
        public int GetSessionId()
        {
            return -1;
        }
    }
}
