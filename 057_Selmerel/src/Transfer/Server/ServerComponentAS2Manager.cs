/*
 * Handles one inbound AS2 request: it checks the AS2-From and AS2-To headers, loads the sender's
 * client certificate and the server's private certificate, decrypts and verifies the signed MIME
 * message, writes the payload to disk and records a pending file drop for the matching AS2
 * listener job. ProcessAS2 drives these steps in a fixed order through shared fields, because each
 * step reads values the earlier ones set. Any exception is reported to the host and answered with
 * an Unauthorized response. Success is answered with OK, and both responses carry the same
 * metadata object.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.Files;
using static Selmerel.Localization.Localizable;
using Selmerel.Scheduler;
using WebTestPlugins.AS2Helpers;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server
{
    class ServerComponentAS2Manager
    {
        /// <summary>
        /// Both certificate lists are replaced on every call to CheckAndLoadSenderCertificate, so
        /// these initial empty lists are only seen before the first request.
        /// </summary>
        private ClientCertificateList _clientCertificates = new ClientCertificateList();
        private AS2CertificateList _as2Certificates = new AS2CertificateList();
        private EndpointRequest request;
        private ClusterSettings clusterSettings;
        private string as2Sender;
        private string as2Receiver;
        private string clientCertificatePath;
        private FilePath serverCertPath;
        private string serverCertPassword;
        private PendingFileDropPersister PendingFileDropPersister;
        /// <summary>
        /// Order matters: CheckIfSenderIdIsValid sets as2Sender, which the sender certificate
        /// lookup and the job lookup read, and CheckAndLoadServerCertificate sets serverCertPath
        /// and serverCertPassword, which Process uses for decryption. Each call overwrites the
        /// instance fields.
        /// </summary>
        public async void ProcessAS2(EndpointRequest request)
        {
            try
            {
                PendingFileDropPersister = new PendingFileDropPersister(request.Host?.DbInfo, 10);
                clusterSettings = JaldaLinContext.Client.Servers.Current.LoadClusterSettings();
                this.request = request;
                CheckIfSenderIdIsValid();
                CheckIfReceiverIdIsValid();
                await CheckAndLoadSenderCertificate();
                CheckAndLoadServerCertificate();
                Process();
                CreateResponse();
            }
            catch (Exception ex)
            {
                request.Host.RaiseErrorEvent(new ErrorInfo { Message = ex.Message });
                // Every failure, whatever its cause, is answered with HttpStatusCode.Unauthorized
                // and the exception message.
                CreateFailResponse(request, ex);
            }
        }

        private async Task CheckAndLoadSenderCertificate()
        {
            _clientCertificates = await JaldaLinContext.Client.Servers.CurrentAsync.GetCertificates();
            _as2Certificates = await JaldaLinContext.Client.Servers.CurrentAsync.GetAS2Certificates();

            // The path is found in two steps: the AS2 certificate whose AS2ID equals the sender
            // gives a ClientCertificateId, and the client certificate with that Id gives the file
            // path; if either step finds nothing, the path is null and the request is rejected.
            clientCertificatePath = _clientCertificates.FirstOrDefault(cc => cc.Id ==
                _as2Certificates.FirstOrDefault(ac => ac.AS2ID == as2Sender)?.ClientCertificateId)?.CertificateFilePath;
            if (string.IsNullOrWhiteSpace(clientCertificatePath))
            {
                throw new Exception(Strings.CheckAndLoadSenderCertificate);
            }
            // This check throws a CPException with a different message when no AS2 certificate
            // entry exists for the sender.
            var hasAs2Certificate = _as2Certificates
                .Where(certificate => certificate.AS2ID == as2Sender)
                .Any();
            if (!hasAs2Certificate)
            {
                throw new CPException(Strings.CheckIfSenderIsValid);
            }
        }
        private void CheckAndLoadServerCertificate()
        {
            serverCertPath = clusterSettings.AS2Setup.PrivateCertificate;
            serverCertPassword = clusterSettings.AS2Setup.CertificatePassword;
            // CheckServerCertificates returns true when something is missing, so true here means
            // reject.
            if (CheckServerCertificates())
            {
                throw new Exception(Strings.ServerCertificatesAreNotConfigured);
            }
        }
        /// <summary>
        /// True when the certificate path object is null, its path is blank, or the password is
        /// blank.
        /// </summary>
        private bool CheckServerCertificates()
        {
            return serverCertPath is null
                || string.IsNullOrWhiteSpace(serverCertPath.Path)
                || string.IsNullOrWhiteSpace(serverCertPassword);
        }
        private void CreateFailResponse(EndpointRequest request, Exception e)
        {
            var cDataObject = CreateMeta();
            request.RaiseCompleted(new EndpointResponse(HttpStatusCode.Unauthorized, new ErrorInfo { Message = e.Message })
            {
                Data = cDataObject
            });
        }
        public void Process()
        {
            // The decrypted bytes are read as ASCII, so any byte above 127 becomes '?' in the
            // message text.
            var bytes = AS2Encryption.Decrypt(request.RequestDataBytes, serverCertPath.Path, serverCertPassword);
            var message = Encoding.ASCII.GetString(bytes);
            var contentType = AS2MIMEUtilities.ExtractContentType(message);
            var boundary = AS2MIMEUtilities.GetBoundaryFromContentType(contentType);
            var dataToVerify = AS2MIMEUtilities.GetContentForSignature(message, boundary);
            // The boundary taken from the content type splits the signed content from the
            // signature; the out parameter also yields the file name used for saving.
            var signature = AS2MIMEUtilities.GetSignature(message, boundary, out string fileName);

            // Signature verification uses the sender's certificate and runs before the payload is
            // extracted and written to disk.
            AS2Encryption.VerifySign(dataToVerify, signature, clientCertificatePath);

            var content = AS2MIMEUtilities.ExtractPayload(dataToVerify);
            var path = SaveAS2File(content, fileName);
            GetAS2JobAndAddPendingFileDrop(path);
        }
        public string SaveAS2File(string message, string fileName)
        {
            // With no AS2Setup or no PathInServer, a null path is passed and the file goes to the
            // system temp folder.
            var path = GetFileSaveUrl(clusterSettings.AS2Setup?.PathInServer?.Path, fileName);

            // StreamWriter overwrites an existing file of the same name, and WriteLine adds a line
            // terminator after the payload.
            using (var file = new StreamWriter(path))
            {
                file.WriteLine(message);
            }
            return path;
        }
        /// <summary>
        /// Example: base "/data/as2" and name "in.edi" give "/data/as2/in.edi"; name "../x.edi"
        /// resolves to "/data/x.edi" and is rejected. A rooted name replaces the base in
        /// Path.Combine, so it is also rejected unless it lies inside the base.
        /// </summary>
        private string GetFileSaveUrl(string pathInServer, string fileName)
        {
            var temp = Path.GetTempPath();
            var baseFolder = string.IsNullOrWhiteSpace(pathInServer) ? temp : pathInServer;
            var pathToSave = Path.Combine(baseFolder, fileName);
            if (!IsInsideFolder(baseFolder, pathToSave))
            {
                throw new Exception(nameof(GetFileSaveUrl));
            }
            return pathToSave;
        }
        /// <summary>
        /// The trailing separator stops "/data/as2x/f" from passing as inside "/data/as2". The
        /// length test rejects the folder itself, and the ordinal comparison is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            var fullFolder = Path.GetFullPath(folder);
            if (!Path.EndsInDirectorySeparator(fullFolder))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.Ordinal) && fullPath.Length > fullFolder.Length;
        }
        private void GetAS2JobAndAddPendingFileDrop(string fileName)
        {
            var scheduledTasks = JaldaLinContext.Client.Servers.Current.GetScheduledJobs();
            var as2Jobs = scheduledTasks.Where(job => job.ScheduleType == ScheduleType.AS2.ToString());
            var jobSchedules = as2Jobs.Select(job => job.Schedule);
            // Only the first AS2 listener schedule whose Partner equals the sender is considered,
            // even if several match.
            var as2Schedule = jobSchedules.OfType<AS2ListenerSchedule>()
                .FirstOrDefault(schedule => schedule.Partner == as2Sender);
            var job = as2Jobs.FirstOrDefault(job => job.Schedule == as2Schedule);
            if (job != null)
            {
                // An empty filter accepts any file; otherwise the full saved path, not just the
                // file name, is matched against the wildcard. A missing job or a non-matching
                // filter both end in AS2JobNotFound.
                if (string.IsNullOrWhiteSpace(as2Schedule.Filter) || CloudHelper.MatchesWildcard(fileName, as2Schedule.Filter))
                {
                    AddPendingFileDrop(job.Id, fileName, job.CreatedBy);
                    return;
                }
            }
            throw new Exception(Strings.AS2JobNotFound);
        }
        private void AddPendingFileDrop(long itemId, string filePath, string createdBy)
        {
            var item = new PendingFileDrop()
            {
                ScheduledTaskId = itemId,
                DroppedFilePath = filePath,
                Status = DroppedFileStatus.DropCompleted,
                LastMonitored = System.DateTime.UtcNow,
                CreatedBy = createdBy
            };
            // The host's PendingFileDrop update time is set only after the save returns.
            using (var connection = request.Host.CreateAndOpenConnection(HostConnectionUsage.Scheduler))
            {
                PendingFileDropPersister.Save(item, connection);
                request.Host.LastUpdateDates.PendingFileDrop = DateTime.UtcNow;
            }
        }
        private void CheckIfReceiverIdIsValid()
        {
            var receiverHeader = request.RequestHeaders.Find(x => x.Name == "AS2-To");

            // The AS2-To value must equal the configured AS2 ID exactly, using ordinal,
            // case-sensitive comparison.
            if (receiverHeader is null || !clusterSettings.AS2Setup.AS2ID.Equals(receiverHeader.Value.ToString()))
            {
                throw new Exception(nameof(CheckIfReceiverIdIsValid));
            }
            as2Receiver = receiverHeader.Value;
        }
        private void CheckIfSenderIdIsValid()
        {
            var senderHeader = request.RequestHeaders.Find(x => x.Name == "AS2-From");
            if (senderHeader is null)
            {
                // The message is the literal key name "CheckIfSenderIsValid", not the localized
                // text.
                throw new CPException(nameof(Strings.CheckIfSenderIsValid));
            }
            as2Sender = senderHeader.Value;
        }
        public void CreateResponse()
        {
            var cDataObject = CreateMeta();
            request.RaiseCompleted(new EndpointResponse(HttpStatusCode.OK)
            {
                Data = cDataObject
            });
        }
        /// <summary>
        /// Builds the chain as2 → ResponseInfo → Body → root with fixed values, including status
        /// code 200 even on the failure path. If building throws, an empty CDataObject is returned
        /// instead.
        /// </summary>
        private CDataObject CreateMeta()
        {
            try
            {
                var root = new MetaObject("as2");
                var responseInfo = new MetaObject("ResponseInfo");
                var body = new MetaObject("Body");
                var parent = new MetaObject("root");
                responseInfo.AddElement("Response", DataType.String, "AS2 response");
                responseInfo.AddElement("ContentType", DataType.String, "JSON");
                responseInfo.AddElement("HttpStatusCode", DataType.Integer, ((int)HttpStatusCode.OK).ToString());
                responseInfo.AddElement("Content", DataType.String, "{a:b}");
                responseInfo.Referenced.Add(body);
                body.Referenced.Add(parent);
                root.Referenced.Add(responseInfo);

                var cDataObject = new CDataObject(root)
                {
                    DefaultValue = "Ok"
                };
                cDataObject.SetReferenced(new CDataObject(responseInfo));
                return cDataObject;
            }
            catch (Exception)
            {
                return new CDataObject();
            }
        }
    }
}
