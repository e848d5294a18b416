/*
 * Exposes the tenant server's administration and runtime operations as an HTTP API under the "api"
 * route. Most actions are thin relays: they hand their bound arguments to the tenant's Server, its
 * Admin configuration interface or the service provider's helpers, and return the result through
 * the inherited RunAsync and RunAsyncV wrappers. A few actions do their own work: multipart
 * uploads write the first form file to a computed path, job and event queries build filter objects
 * from query-string values, and several configuration saves also publish a queue message carrying
 * the tenant name. The user captured at construction is passed as the acting user to job,
 * schedule, deployment and profile calls. GetUser looks up the full account record so that
 * returned settings can be masked according to who is asking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.Server;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.DataContracts.Server.Server_Entities;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.MultitenantLandlordService;
using Selmerel.Oql;
using Selmerel.Parsers.Atl;
using Selmerel.Services;
using Selmerel.Sdk;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.TransferServiceSkeleton.Extensions;
using Selmerel.TransferServiceSkeleton.Services;
using DataModelDesigner.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Endpoint = Selmerel.DataContracts.Endpoint;
using AtlServerDataObject = Selmerel.Transfer.AtlServerDataObject;
using AtlReaderMetadata = Selmerel.Transfer.AtlReaderMetadata;
using CertificateSettings = Selmerel.Core.Multitenancy.CertificateSettings;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    [Route("api")]
    [ApiController]
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Authorize(Policy = "TenantRequirement")]
    public partial class ServerApis : ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Request user held as the concrete UserInfo type. It is passed to job, schedule,
        /// deployment and profile calls and is copied onto monitoring and preview requests.
        /// </summary>
        private readonly UserInfo user;
        /// <summary>
        /// Account store used only by GetUser to resolve the signed-in name to a User record.
        /// </summary>
        private readonly AUserManager _selmerelUserManager;

        /// <summary>
        /// The tenant service and the provider both go to the base class. The injected IUserInfo is
        /// cast directly, so any implementation other than UserInfo throws InvalidCastException
        /// when the controller is constructed.
        /// </summary>
        public ServerApis(IUserInfo _user, ServiceProvider serviceProvider, AUserManager aUserManager) : base(serviceProvider.TenantService, serviceProvider)
        {
            user = (UserInfo)_user;
            _selmerelUserManager = aUserManager;
        }

        /// <summary>
        /// Expression-bodied property, so it is re-read from Server.Admin on every access rather
        /// than cached at construction.
        /// </summary>
        private IServerComponentConfigUiSupport Admin => Server.Admin;

        [HttpGet]
        [AllowAnonymous]
        public IEnumerable<string> Get()
        {
            // Anonymous probe on the bare api route that returns two fixed localized strings and
            // touches no server state.
            return new[] { Strings.value1, Strings.value2 };
        }

       
        [HttpPost("Trace/NewTraceSession")]
        public async Task<ActionResult<long>> CreateNewTraceSession(TraceSession traceSession)
        {
            // The long that Admin produces for the new session is the response body. RunAsync
            // turns the call into the action result.
            return await RunAsync(() => Admin.CreateNewTraceSession(traceSession));
        }

        [HttpPost("Trace/WriteTrace")]
        public async Task<ActionResult> WriteTrace(TraceItem traceItem)
        {
            // Actions declared as plain ActionResult use RunAsyncV, so only the status of the call
            // reaches the client and no payload is returned.
            return await RunAsyncV(() => Admin.WriteTrace(traceItem));
        }

        [HttpPost("Event")]
        public async Task<ActionResult> LogEvent([FromBody] ServerEvent serverEvent)
        {
            // The event is bound from the JSON body and raised on the server as it is.
            return await RunAsyncV(() => Server.RaiseServerEvent(serverEvent));
        }
        
        [HttpGet("Functions")]
        [AllowAnonymous]
        public async Task<ActionResult<FunctionInfo[]>> GetFunctions()
        {
            // Anonymous, so clients can list the server's functions without credentials.
            return await RunAsync(() => Server.GetFunctionList());
        }
        
        [HttpGet("Function/{functionSignature}")]
        [AllowAnonymous]
        public async Task<ActionResult<FunctionInfo>> GetFunction([FromRoute(Name = "functionSignature")] string signature)
        {
            // The route segment named functionSignature is bound to signature and passed
            // unchanged; no decoding or validation happens here.
            return await RunAsync(() => Server.GetFunction(signature));
        }
        
        [HttpPost("License/Key")]
        public async Task<ActionResult> SetLicenseKey([FromBody] LicenseKeyRegistrationModel registration)
        {
            // The registration model from the body goes straight to Server.SetLicense; this action
            // returns only a status.
            return await RunAsyncV(() => Server.SetLicense(registration));
        }

        [HttpGet("License/Deactivate")]
        public async Task<ActionResult> DeactivateLicense()
        {
            return await RunAsyncV(() => Server.DeactivateLicense());
        }
        
        [HttpGet("License/Update")]
        public async Task<ActionResult<LicenseActivationStatus>> UpdateLicense([FromQuery] bool restartTenant)
        {
            // restartTenant comes from the query string and, like the other parameters, is not
            // interpreted here.
            return await RunAsync(() => Server.UpdateLicense(restartTenant));
        }

        [HttpPost("License/Activate")]
        public async Task<ActionResult> ActivateLicense([FromBody] LicenseKeyActivateModel model)
        {
            return await RunAsyncV(() => Server.ActivateLicense(model));
        }
        
        [HttpGet("License/IsDGLicensed")]
        [AllowAnonymous]
        public async Task<ActionResult<bool>> IsDGLicensed()
        {
            // Anonymous check whose boolean answer is the response body.
            return await RunAsync(() => Server.IsDGLicensed());
        }

        [HttpGet("License/Info")]
        [AllowAnonymous]
        public async Task<ActionResult<LicenseInfo2>> GetServerLicenseInfo()
        {
            // Resolved before masking. This is null for anonymous callers and also when the
            // repository is not usable, as GetUser shows.
            var user = await GetUser();
            
            // Unlike most actions, this one skips RunAsync. The current licensing info is returned
            // directly after MaskFields, which receives both the authentication flag and the
            // possibly null User, so anonymous callers get the masked form.
            return Host.LicenseManager.CurrentLicensingInfo.MaskFields(HttpContext.User.Identity.IsAuthenticated, user);
        }

        [HttpPost("RegisterOnline")]
        [AllowAnonymous]
        public async Task<ActionResult<bool>> ActivateServerWithLogin([FromBody] LicenseKeyRegistrationModel registrationModel)
        {
            // Anonymous so that a server can be registered before any account exists to
            // authenticate with.
            return await RunAsync(() => Server.ActivateServerWithLogin(registrationModel));
        }

        [HttpPost("CommandLineProcessor")]
        public async Task<ActionResult<CommandLineClientResponse>> ProcessCommandLineRequest(CommandLineClientRequest request) =>
            await new CommandLineRequestProcessor(Server).ProcessRequest(request);

        [HttpPost("SendTestEmail")]
        public async Task<ActionResult<bool>> SendTestEmail([FromBody] MailRequest mailRequest)
        {
            // The mail request is passed as it is. RunAsyncV is used even though the declared type
            // is bool, so only the status is sent.
            return await RunAsyncV(() => Server.SendTestEmail(mailRequest));
        }

        [HttpGet("RemoveArchiveCache")]
        public async Task<ActionResult> RemoveArchiveCache(string path)
        {
            // path is bound from the query string.
            return await RunAsyncV(() => Server.RemoveArchiveCache(path));
        }

        [HttpDelete("PurgeStaleJobs")]
        public Task<ActionResult> PurgeStaleJobs()
        {
            // Purging runs on a background task that is not awaited, so the client gets 200 at
            // once. The null-conditional skips the work when the server has no PurgeManager, and
            // failures inside PurgeLog never reach this response.
            _ = Task.Run(() => Server.PurgeManager?.PurgeLog());
            // The method is not async, so the result is wrapped in a completed task.
            return Task.FromResult<ActionResult>(Ok());
        }
        
        [HttpPost("TestApi")]
        public async Task<ActionResult<Guid>> ExecuteReaderAtl(AtlContext query)
        {
            // Starts a reader for the posted query. The returned Guid is the kind of id that
            // FetchNextAtl and GetReaderMetaData take in their routes.
            return await RunAsync(() => Server.ExecuteReader(query));
        }

        [HttpGet("FetchNextAtl/{id}/{count}")]
        [AllowAnonymous]
        public async Task<ActionResult<AtlServerDataObject[]>> FetchNextAtl(Guid id, int count)
        {
            // count is taken from the route and limits how many rows this call asks
            // Server.FetchNext for.
            return await RunAsync(() => Server.FetchNext(id, count));
        }

        [HttpGet("Reader/{id}/Schema")]
        [AllowAnonymous]
        public async Task<ActionResult<AtlReaderMetadata>> GetReaderMetaData(Guid id)
        {
            // Returns the schema metadata for the reader identified by the route Guid.
            return await RunAsync(() => Server.GetReaderMetadata(id));
        }

        [HttpGet("RunAutoLayoutScript/{SourceFile}/{OutputFile}/{scriptType}")]
        public async Task<ActionResult<RunPythonResponse>> RunAutoLayoutScript(string sourceFile,
            string outputFile, PythonScriptType scriptType)
        {
            // Both file segments are URL-decoded once more here, so a client can percent-encode
            // path separators to keep a whole path inside one route segment.
            return await RunAsync(() => AutoLayoutServerHelper.RunAutoLayoutScript(WebUtility.UrlDecode(sourceFile), WebUtility.UrlDecode(outputFile), scriptType));
        }

        [HttpPost("UploadFileToServer")]
        [RequestFormLimits(ValueLengthLimit = int.MaxValue, MultipartBodyLengthLimit = long.MaxValue)]
        public async Task<ActionResult<string>> UploadFileOnServer()
        {
            // An absent query key leaves its StringValues empty, and the string casts below turn
            // an empty value into null.
            Request.Query.TryGetValue("TargetFileName", out var targetFileName);
            Request.Query.TryGetValue("TargetFilePath", out var targetFilePath);
            Request.Query.TryGetValue("IsTempDirectory", out var isTempDirectory);

            // With IsTempDirectory true, the file goes to TargetFileName inside the temp
            // directory, and that directory bounds the write. Any other value, including one that
            // fails to parse such as "yes", sets isTemp to false; then TargetFilePath is used as
            // the full path, bounded by the general connect settings' cache path. Files[0] is
            // indexed directly, so a form without a file fails here.
            var info = new UploadFileInfo
            {
                FileStream = Request?.Form?.Files[0],
                HasFileType = true,
                OutputFilePath = bool.TryParse(isTempDirectory, out var isTemp) && isTemp
                    ? Path.Combine(TempFileManager.TempDirectory, (string)targetFileName)
                    : (string)targetFilePath,
                // A full target path is the Azure SQL token cache's, which clients put in the server's AzureSqlCachePath
                // (ActiveDirectoryAuthProvider.GetServerFilePath).
                Directory = isTemp ? TempFileManager.TempDirectory : Admin.LoadServerConnectPropertiesGeneral().Result?.AzureSqlCachePath
            };

            // Returns the written path, or an empty string when CheckDirectoryAndWriteToPath
            // declined the write.
            return await CheckDirectoryAndWriteToPath(info);
        }

        [HttpPost("SetCertificateSetting")]
        public ActionResult<bool> SetCertificateSetting(CertificateSettings certificateSetting)
        {
            try
            {
                // The settings file sits beside the executing assembly, so every tenant served by
                // this process shares the same file.
                var pathToCertificateFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "certificateSettings.json");
                var certificateFileContent = FilePath.ReadAllText(pathToCertificateFile);
                // The whole file is deserialized, so the fields that are not overwritten below
                // keep their values when the object is serialized back.
                var certificate = JsonConvert.DeserializeObject<CertificateSettings>(certificateFileContent);

                // The request's plain Password is wrapped here, and the value stored in the file
                // is taken from the wrapper's E property, not from the request.
                var encryptedPassword = new EncryptedString() { Value = certificateSetting.Password };

                certificate.FileName = certificateSetting.FileName;
                certificate.Password = encryptedPassword.E;

                string updatedCertificate = JsonConvert.SerializeObject(certificate);
                // Overwrites the file in place with the updated JSON.
                FilePath.WriteAllText(pathToCertificateFile, updatedCertificate);
            }
            catch (Exception ex)
            {
                // Any read, parse or write failure is rethrown as a generic exception with the
                // original as its inner exception, so no partial result is reported as success.
                throw new Exception("Error in updating Certificate Settings, Please re-try or contact Selmerel support. Exception detail: " + ex.Message, ex);
            }

            // Success is signalled by a bodiless 200, even though the declared payload type is
            // bool.
            return Ok();
        }

        [HttpGet("GetCertificate")]
        public ActionResult<ClientCertificate> GetClientCertificate(string domain)
        {
            try
            {
                // For an unknown domain, TryGetValue leaves certificate at its default, so the
                // reply is 200 with an empty body rather than 404.
                Host.ClientCertificates.TryGetValue(domain, out var certificate);
                return Ok(certificate);
            }
            catch (Exception e)
            {
                // Any exception becomes 400 with the exception object as the body.
                return BadRequest(e);
            }
        }

        [HttpPost("GenerateTestFlow/{isBulkGeneration}")]
        public async Task<ActionResult<TestflowGenerationResponse>> GenerateTestFlow(Endpoint endpoint,
            bool isBulkGeneration)
        {
            // isBulkGeneration is bound from the route segment and the endpoint from the body.
            return await RunAsync(() => Server.GenerateTestFlow(endpoint, isBulkGeneration));
        }

        [HttpDelete("RemoveAllDeployments")]
        public async Task<ActionResult> RemoveAllDeployments()
        {
            // Removes every deployment through Admin with no filter and no per-user check at this
            // level.
            return await RunAsyncV(() => Admin.RemoveAllDeployments());
        }

        [HttpPost("PublishingGraphs")]
        public async Task<ActionResult> DeployApiDashboardGraphs()
        {
            // Passed as a method group because the call takes no arguments.
            return await RunAsyncV(Server.AddApiPublishingDefaultGraphs);
        }

        [HttpPost("WriteDefaultAiPrompts")]
        public async Task<ActionResult> AddDefaultAiPrompts()
        {
            // A new AiPromptsInfoManager is created over the current Server each time, and it
            // writes the default prompts.
            return await RunAsyncV(() => new AiPromptsInfoManager(Server).AddDefaultAiPrompts());
        }

        [HttpPost("GeneratePlot")]
        public async Task<ActionResult<PlotGenerationResponse>> GeneratePlot(
            [FromBody] PlotGenerationConfiguration configuration)
        {
            // GeneratePlot returns a task, and .Result blocks inside the delegate so that RunAsync
            // receives the finished response.
            return await RunAsync(() => Server.GeneratePlot(configuration).Result);
        }

        [HttpPost("FetchActiveEndpoints")]
        public async Task<ActionResult<Endpoint[]>> LoadActiveEndpointForTestFlowGeneration([FromBody] string[] artifactPaths)
        {
            // The posted artifact paths select which active endpoints are loaded. As in
            // GeneratePlot, the task is completed with .Result inside the delegate.
            return await RunAsync(() => Admin.LoadActiveEndpointForTestFlowGeneration(artifactPaths).Result);
        }

        [HttpPost("GenerateAdvancedFilterQuery")]
        public async Task<ActionResult<string>> GenerateQueryFromAdvancedFilterParams([FromBody] Dictionary<string, string> filterObj)
        {
            // The posted key/value pairs are turned into a where-clause string by the dashboard
            // filter helper. This controller only relays that text.
            return await RunAsync(() => _serviceProvider.DashboardFilterWhereClause.GenerateWhereClause(filterObj));
        }

        [HttpGet("FetchIPAddresses")]
        public async Task<ActionResult<List<string>>> GetIPAddress()
        {
            // The address list comes from the same dashboard filter helper as the query builders
            // around it.
            return await RunAsync(() => _serviceProvider.DashboardFilterWhereClause.GetIpAddresses());
        }

        [HttpPost("TGenerateDateQuery")]
        public async Task<ActionResult<string>> GenerateQueryFromDate([FromBody] DateFromTo fromTo)
        {
            // Builds the date part of a dashboard query from the posted from/to pair.
            return await RunAsync(() =>  _serviceProvider.DashboardFilterWhereClause.GenerateDateQuery(fromTo));
        }

        /// <summary>
        /// Carries one upload from UploadFileOnServer to CheckDirectoryAndWriteToPath: the form
        /// file, the full target path, the directory it must stay inside, and a flag that must be
        /// true for any write.
        /// </summary>
        internal class UploadFileInfo
        {
            public IFormFile FileStream { get; set; }
            public string OutputFilePath { get; set; }
            public string Directory { get; set; }
            public bool HasFileType { get; set; }
        }

        private async Task<string> CheckDirectoryAndWriteToPath(UploadFileInfo info)
        {
            // Stays empty unless the file is non-empty, a directory is known, HasFileType is set
            // and the target passes the containment test.
            var filePath = string.Empty;
            
            // The file is written only inside the upload's directory: a path that resolves outside it is not written.
            if (info.FileStream?.Length > 0 && !string.IsNullOrEmpty(info.Directory) && info.HasFileType
                && Path.GetFullPath(info.OutputFilePath).StartsWith(Path.GetFullPath(info.Directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                // Reached only for targets strictly inside the directory. With Directory C:\temp,
                // C:\temp\a.txt passes, C:\temp\..\a.txt resolves to C:\a.txt and fails, and
                // C:\tempx\a.txt fails because the appended separator makes the prefix C:\temp\.
                filePath = await WriteStreamToFile(info.FileStream, info.OutputFilePath);
            }

            return filePath;
        }

        private static async Task<string> WriteStreamToFile(IFormFile file, string filePath)
        {
            // The stream is created without a context and is disposed when the method returns,
            // after the copy below has finished.
            await using var stream = CPFileStream.CreateWrite(filePath, null, null);
            await file.CopyToAsync(stream);
            return filePath;
        }

        [HttpGet("File/{startIndex}/{maxCount}/{filename}/{deleteAfterFetch}")]
        public async Task<ActionResult<FileGetPostArgs>> GetFileData(int startIndex, int maxCount, string fileName,
            bool deleteAfterFetch = true)
        {
            // Asks for a slice of a server-side file: StartIndex and MaxCount choose the range,
            // and the file name segment is URL-decoded once more before use.
            var request = new FileDataRequest
            {
                StartIndex = startIndex,
                MaxCount = maxCount,
                FileToFetch = WebUtility.UrlDecode(fileName)
            };

            // deleteAfterFetch is a route segment in the template, so its value comes from the URL
            // and is passed to the server with the request.
            return await RunAsync(() => Server.GetFileData(request, deleteAfterFetch));
        }

        [HttpPost("GenerateCrudFlow")]
        public async Task<ActionResult<string>> GenerateCrudFlow(DbEndpointCrudInfo epInfo) =>
             await RunAsync(() => Server.GenerateCrudFlow(epInfo));

        [HttpPost("DeploymentAndFlowGeneration")]
        public async Task<ActionResult<TestflowGenerationResponse>> SaveDeploymentAndGenerateTestflows(Deployment deployment)
            => await RunAsync(() => Server.SaveDeploymentAndGenerateTestflows(deployment, user));

        [HttpPost("AgentPingWithSwagger")]
        [AllowAnonymous]
        public async Task<ActionResult<AgentPingResponse>> GetNextItemToRun()
        {
            // The whole body is read into a string first, blocking on the read task, and then
            // parsed from that text.
            var body = new StreamReader(Request.Body).ReadToEndAsync().Result;

            using var txtReader = new JsonTextReader(new StringReader(body));
            // DateParseHandling.None keeps date-looking strings in the agent's swagger as plain
            // strings instead of converting them to DateTime.
            var jsonSerializer = new JsonSerializer
            {
                DateParseHandling = DateParseHandling.None
            };

            // An empty body gives a null list, which is passed on unchanged.
            var swagger = jsonSerializer.Deserialize<EndpointSwaggerInfoList>(txtReader);
            var serviceName = GetServiceNameHeader();
            // The service name comes from the ProcessingServiceName header, so agents with
            // different names can get different work.
            return await RunAsync(() => Server.GetRequestsToRun(swagger, serviceName));
        }

        string GetDestinationPath(string fileName, string specifiedTargetPath, string type, string targetFileName = null)
        {
            // An explicit target path wins and is returned without any check against the
            // deployment directory.
            if (!string.IsNullOrEmpty(specifiedTargetPath))
            {
                return specifiedTargetPath;
            }

            // With no target path, the file is placed in the cluster deployment directory. The
            // type string is parsed into a FileType that supplies the extension.
            var directoryPath = Server.ClusterSettings?.DeploymentDirectory?.Path;
            var fileType = (FileType)EnumProcessor.Parse(typeof(FileType), type);

            var customFilename = !string.IsNullOrEmpty(targetFileName);
            var outputFilename = !string.IsNullOrEmpty(targetFileName) ? targetFileName : fileName;


            // The chosen name's own extension is dropped so that only the one from fileType
            // remains; for example, data.csv becomes data before the new extension is added.
            outputFilename = FilePath.GetFileNameWithoutExtension(outputFilename);
            // A custom name is used exactly as given with the type's extension. Without one, the
            // uploaded name is made unique in the directory by FilePath.GetUniqueFileName.
            var fileNameGenerated = customFilename ? (outputFilename + fileType.GetExtention()) : FilePath.GetUniqueFileName(directoryPath, outputFilename, fileType);
            var destinationFilePath = Path.Combine(directoryPath, fileNameGenerated);
            return destinationFilePath;
        }

        string GetServiceNameHeader()
        {
            // A missing header leaves empty StringValues, whose ToString is an empty string, so
            // callers always get a non-null name.
            Request.Headers.TryGetValue("ProcessingServiceName", out var serviceName);
            return serviceName.ToString();
        }

        [HttpGet("AgentPing")]
        [AllowAnonymous]
        public async Task<ActionResult<AgentPingResponse>> GetNextItemsToRun()
        {
            var serviceName = GetServiceNameHeader();
            // Body-less agent poll; only the service name header selects the work returned.
            return await RunAsync(() => Server.GetRequestsToRun(serviceName));
        }

        [HttpGet("TestAgentConnection")]
        [AllowAnonymous]
        public ActionResult TestAgentConnection()
        {
            // Anonymous connectivity check that always answers 200 with no body and touches no
            // server state.
            return Ok();
        }

        [HttpPost("WriteJobResult")]
        [AllowAnonymous]
        public async Task<ActionResult> WriteJobProcessingResult()
        {
            // The body is handled the same way as in GetNextItemToRun: read fully, then parsed
            // with date strings kept as text.
            var body = new StreamReader(Request.Body).ReadToEndAsync().Result;

            using var txtReader = new JsonTextReader(new StringReader(body));
            var jsonSerializer = new JsonSerializer
            {
                    DateParseHandling = DateParseHandling.None
            };
            var result = jsonSerializer.Deserialize<AsyncEndpointResult>(txtReader);

            // An empty body deserializes to null, which is passed to WriteJobResult unchanged.
            return await RunAsyncV(() => Server.WriteJobResult(result));
        }

        [HttpGet("GetAgentSwagger")]
        [AllowAnonymous]
        public async Task<ActionResult<string>> GetAgentSwagger()
        {
            // Anonymous, so agents can fetch the swagger text without credentials.
            return await RunAsync(() => Server.GenerateAgentSwagger());
        }

        [HttpPost("ClientCertificateDelete")]
        public async Task<ActionResult> RemoveCertificate(CertificateDTO certificateDTO)
        {
            // The certificate to remove is identified by the posted DTO.
            return await RunAsyncV(() => Admin.RemoveCertificate(certificateDTO));
        }

        [HttpGet("ClientCertificate")]
        public async Task<ActionResult<ClientCertificateList>> GetAllCertificates()
        {
            // Lists client certificates through Admin.
            return await RunAsync(() => Admin.GetCertificates());
        }

        [HttpGet("PartnerCertificate")]
        public async Task<ActionResult<AS2CertificateList>> GetAS2Certificates()
        {
            // Partner certificates are read separately from client certificates, through their own
            // Admin call.
            return await RunAsync(() => Admin.GetAS2Certificates());
        }

        [HttpPost("ClientCertificate")]
        public async Task<ActionResult<ClientCertificate>> SaveClientCertificate()
        {
            try
            {
                // The handler reads the uploaded certificate from the current Request, so it must
                // be built inside the action while the request is live.
                CertificatesHandler certificatesHandler = new(Server, Admin, Request);
                var response = await certificatesHandler.SaveCertificate("ClientCertificate", null);

                // A response carrying ErrorInfo becomes 400 with that info. Otherwise the saved
                // certificate is returned, which is null when the handler returned nothing.
                return response?.ErrorInfo != null ? BadRequest(response.ErrorInfo) : Ok(response?.Result);
            }
            catch (Exception ex)
            {
                // Unlike the RunAsync actions, exceptions are caught here and returned as 400 with
                // an ErrorInfo built from the exception.
                return BadRequest(new ErrorInfo(ex));
            }
        }

        [HttpPost("PartnerCertificate")]
        public async Task<ActionResult<ClientCertificate>> SavePartnerCertificate()
        {
            try
            {
                CertificatesHandler certificatesHandler = new(Server, Admin, Request);

                // The partner's AS2 id comes from the AS2ID header; when the header is absent, its
                // value is empty.
                Request.Headers.TryGetValue("AS2ID", out var ID);

                var response = await certificatesHandler.SaveCertificate("PartnerCertificate", ID);

                // Success returns a bodiless 200 here, unlike the client-certificate action, which
                // returns the saved certificate.
                return response?.ErrorInfo != null ? BadRequest(response.ErrorInfo) : Ok();
            }
            catch (Exception ex)
            {
                return BadRequest(new ErrorInfo(ex));
            }
        }

        [HttpPost("GenerateCertificate")]
        public async Task<ActionResult<bool>> GenerateClientCertificate([FromBody] CertificateDetails CertificateDetails)
        {
            // Generates a certificate from the posted details; the boolean from Admin is the
            // response body.
            return await RunAsync(() => Admin.GenerateNewCertificate(CertificateDetails));
        }

        [HttpDelete("ClearEtagsCache")]
        public async Task<ActionResult> ClearEtagsCache()
        {
            // Clears the ETag cache held by Admin; the action returns no payload.
            return await RunAsyncV(() => Admin.ClearEtagsCache());
        }

        [HttpPost("IsUpgradedRepo")]
        public async Task<ActionResult<bool>> IsUpgradedRepository(DatabaseInfo dbInfo)
        {
            // The posted DatabaseInfo names the repository to inspect, which need not be the
            // server's own.
            return await RunAsync(() => Admin.IsUpgradedRepository(dbInfo));
        }

        [HttpPost("GetLegacyServerProfiles")]
        public async Task<ActionResult<List<LegacyServerProfile>>> GetLegacyServerProfiles(DatabaseInfo dbInfo)
        {
            // Reads legacy server profiles from the repository described by the posted
            // DatabaseInfo.
            return await RunAsync(() => Admin.GetLegacyServerProfiles(dbInfo));
        }      
        
        [HttpPost("CountOfTablesInDb")]
        public async Task<ActionResult<int>> GetCountOfTablesInDb(DatabaseInfo dbInfo)
        {
            // Counts the tables in the database described by the body and returns the integer.
            return await RunAsync(() => Admin.GetCountOfTablesInDb(dbInfo));
        }

        [AllowAnonymous]
        [HttpGet("IsClusterDbConfigured")]
        public async Task<ActionResult<bool>> IsClusterDbConfigured() => await RunAsync(() => Host.Proxy.IsClusterDbConfigured());

        [HttpPost("UpgradeServerProfile")]
        public async Task<ActionResult> UpgradeServerProfiles(ServerProfileUpgradeRequest request)
        {
            // The request describes which profiles to upgrade and is passed to Admin unchanged.
            return await RunAsyncV(() => Admin.UpgradeServerProfile(request));
        }

        [HttpGet("ReloadServerConfigurations")]
        public async Task<ActionResult> ReloadServerConfigurations()
        {
            // Reloads cluster settings and server profiles from storage without restarting the
            // server.
            return await RunAsyncV(() => Server.ReloadClusterSettingAndServerProfiles());
        }

        [HttpGet("DoesRecordExistInRepository/{nameOrPath}/{itemType}")]
        public async Task<ActionResult<bool>> DoesRecordExistInRepository(string nameOrPath, MonitorableItemTypes itemType)
        {
            // itemType is bound from the route as a MonitorableItemTypes value; nameOrPath is not
            // URL-decoded here.
            return await RunAsync(() => Server.DoesRecordExistInRepository(nameOrPath, itemType));
        }

        [AllowAnonymous]
        [HttpGet("GetLlmFunctions")]
        public async Task<ActionResult<FunctionDefinition[]>> GetAllFunctions()
        {
            // Not wrapped in RunAsync, so exceptions from the host propagate to the framework.
            return new ActionResult<FunctionDefinition[]>(await Host.GetLlmMFunctionDefinitionsAsync());
        }

        [AllowAnonymous]
        [HttpGet("GetLlmClientFunctions")]
        public ActionResult<FunctionDefinition[]> GetClientFunctions()
        {
            var assembly = Assembly.GetAssembly(typeof(IAttributeOperations));
            
            // Returns a snapshot array of the additional definitions registered on the
            // McpMethodHandler instance at call time.
            return new ActionResult<FunctionDefinition[]>(McpMethodHandler.Instance.AdditionalFunctionDefinitions.ToArray());
        }

        [HttpPost("GetDeployedAiTemplate")]
        public async Task<ActionResult<object>> GetDeployedAiTemplate([FromBody] string catalogPath)
        {
            // catalogPath is bound from a JSON string body. The template comes back as an untyped
            // object.
            return new ActionResult<object>(await Host.GetDeployedAiTemplate(catalogPath));
        }

        [HttpGet("Job/{jobId}")]
        public async Task<ActionResult<JobMonitoringInfoBase>> GetJobMonitoringInfo(long jobId, long traceSessionId,
            bool returnActionLevelInfo, long minTraceId, long maxTraceId, int maxItems, string orientation,
            string orderBy, string severity, string searchText)
        {
            // All filter values come from the query string. The arguments follow
            // BuildMonitoringRequest's parameter order, which puts searchText before severity and
            // orderBy.
            var requestInfo = BuildMonitoringRequest(jobId, traceSessionId, returnActionLevelInfo, minTraceId,
                maxTraceId, maxItems, orientation, searchText, severity, orderBy);

            // AsyncHelpers.Start runs the synchronous lookup, and BuildActonResult turns its
            // response into the action result.
            var response = await AsyncHelpers.Start(() => Server.JobManager.GetJobMonitoringInfo(requestInfo));

            return BuildActonResult(response);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        MonitoringRequestInfo BuildMonitoringRequest(long processId, long traceSessionId, bool returnActionLevelInfo,
            long minTraceId, long maxTraceId, int maxTraceCount, string orientation, string searchText, string severity,
            string orderByList)
        {
            var requestInfo = new MonitoringRequestInfo();
            // MaxItems is capped at 500: a request for 2000 becomes 500, 50 stays 50, and a
            // missing value binds as 0 and stays 0.
            var traceItemFilter = new TraceItemFilter { MaxItems = Math.Min(maxTraceCount, 500), MinTraceId = minTraceId, MaxTraceId = maxTraceId, TraceSessionId = traceSessionId};
            

            // Orientation and severity are applied only when they parse as enum names or numbers,
            // and the match is case-sensitive. Otherwise the filter keeps its defaults.
            if (Enum.TryParse<FilterOrientation>(orientation, out var filterOrientation))
            {
                traceItemFilter.Orientation = filterOrientation;
            }

            // orderByList arrives as a serialized string and is decoded into the filter's ordering
            // list.
            traceItemFilter.OrderByList = OrderbyExtensionMethods.DeserializeOrderByList(orderByList);

            if (Enum.TryParse<TraceSeverity>(severity, out var jobSeverity))
            {
                traceItemFilter.Severity = jobSeverity;
            }

            traceItemFilter.SearchText = searchText;
            requestInfo.ProcessId = processId;
            traceItemFilter.SearchText = searchText;
            requestInfo.ReturnActionLevelInfo = returnActionLevelInfo;
            requestInfo.TraceFilter = traceItemFilter;
            // The caller is attached so the job manager can apply its own per-user rules.
            requestInfo.UserInfo = user;

            return requestInfo;
        }

        [HttpPost("UploadFileOnCluster")]
        [RequestFormLimits(ValueLengthLimit = int.MaxValue, MultipartBodyLengthLimit = long.MaxValue)]
        public async Task<ActionResult<string>> UploadFileOnCluster()
        {
            try
            {
                // _ records whether a FileType key was present in the query. It is checked below
                // together with the file's length.
                var _ = Request.Query.TryGetValue("FileType", out var fileType);
                Request.Query.TryGetValue("TargetFilePath", out var specifiedTargetPath);
                Request.Query.TryGetValue("TargetFileName", out var targetFileName);
                Request.Query.TryGetValue("EncryptFile", out var encryptFile);

                // Only the first form file is taken.
                var file = Request?.Form?.Files[0];
                
                // Without a cluster deployment directory, every upload is refused. The exception
                // is caught below and returned as 400.
                if (string.IsNullOrEmpty(Host.ClusterSettings?.DeploymentDirectory?.Path))
                {
                    throw new Exception(Messages
                        .ClusterDeploymentisnotspecifiedPleasespecifydeploymentdirectoryinClusterSettings.Text);
                }

                // Returns 400 when FileType is missing or the file has zero length.
                if ((file != null && file.Length <= 0) || !_)
                {
                    return this.BadRequest(Messages.BadRequestPleaseRectifyTheParameters.Text);
                }

                // Saving file to Cloud site
                var fileUploadSettings = new FileUploadSettings {TargetFilePath = specifiedTargetPath, TargetFileName = targetFileName};

                // The destination is worked out from the query's target path and name, the
                // uploaded file name and the file type string.
                var filePath = fileUploadSettings.GetCloudDestinationPath(Server, file.FileName, fileType);

                // Unlike UploadFileOnServer, this write goes through a ResourceCatalogContext
                // carrying the caller's user name and the host proxy.
                var context = new ResourceCatalogContext(user.UserName, Host.Proxy)
                {
                    Host = Host
                };
                // The output stream is disposed before any encryption, so the file is complete and
                // closed when FileEncrypt opens it.
                await using (var outputStream = CPFileStream.CreateWrite(filePath, context))
                {
                    await file.CopyToAsync(outputStream);
                }

                // Only an EncryptFile value that parses to true, in any letter case, triggers
                // encryption. The file is encrypted in place, with the same path as source and
                // target.
                if (bool.TryParse(encryptFile, out var result) && result)
                {
                    Encrypt.FileEncrypt( filePath, filePath);
                }

                return filePath;
            }
            catch (Exception e)
            {
                // Any failure, including the missing deployment directory, becomes 400 with the
                // exception as the body.
                return BadRequest(e);
            }
        }

        [HttpPost("DeleteFilesFromCluster")]
        public async Task<ActionResult<bool>> DeleteFileFromCluster()
        {
            try
            {
                // The array is sized to the whole query count, not to the number of TargetFilePath
                // keys, so unused slots stay null.
                var targetFilePathMap = new string[Request.Query.Count];

                foreach (var (key, value) in Request.Query)
                {
                    if (key.StartsWith("TargetFilePath"))
                    {
                        // The numeric suffix becomes the array index. For
                        // TargetFilePath0=a&TargetFilePath1=b&x=1 the array is [a, b, null]. A
                        // bare TargetFilePath key fails to parse and maps to 0. An index at or
                        // beyond the query count throws and becomes 400.
                        int.TryParse(key.Substring("TargetFilePath".Length), out int index);
                        targetFilePathMap[index] = value;
                    }
                }

                // An empty query gives an empty array, and true is returned without calling the
                // server.
                var sendResult = targetFilePathMap.Length == 0 || await Server.DeleteFilesFromCluster(targetFilePathMap);

                return sendResult;
            }
            catch (Exception e)
            {
                return BadRequest(e);
            }
        }

        [HttpGet("Job/{jobId}/Visual")]
        public async Task<ActionResult<VisualMonitorDocumentInfo>> GetJobMonitoringVisualInfo(long jobId)
        {
            // Returns the visual monitoring document for the job through the job manager.
            return await RunAsync(() => Server.JobManager.GetJobVisualMonitoringInfo(jobId));
        }

        [HttpGet("Job/{jobId}/Status")]
        public async Task<ActionResult<JobStatus>> GetJobStatus(long jobId)
        {
            var response = await AsyncHelpers.Start(() => Server.JobManager.GetJobStatus(jobId));

            // JobStatus.Unknown is answered as 404; any other status is returned as the body.
            return response == JobStatus.Unknown ? NotFound() : response;
        }

        [HttpGet("Job/{jobId}/Error")]
        public async Task<ActionResult<ErrorInfo>> GetJobErrorInfo(long jobId)
        {
            // A null ErrorInfo becomes 404. The cast lets ?? combine the value and the NotFound
            // result into one ActionResult type.
            return await AsyncHelpers.Start(() => Server.JobManager.GetJobErrorInfo(jobId)) ?? (ActionResult<ErrorInfo>)NotFound();
        }

        [HttpGet("Jobs")]
        public async Task<ActionResult<JobInfo[]>> GetJobs(int page, long startJobId, long endJobId, string jobLevel,
            string jobStatus, string jobType, int count, string orderByColumn, SortOrder sortOrder, 
            DateRangeType jobStartDateRange, string serverName, int StartAt, string ownerType)
        {
            // The literal All means no server filter, so it is turned into null before the filter
            // is built.
            if (serverName == "All")
            {
                serverName = null;
            }
            
            // The id range and the enum-typed fields come from BuildJobFilter. Paging, ordering,
            // date range and server are set on the result below.
            JobListFilter filter = BuildJobFilter(startJobId,endJobId, jobLevel, jobStatus, jobType);

            filter.Page = page;
            filter.Count = count;
            filter.OrderByColumn = orderByColumn;
            filter.SortOrder = sortOrder;
            filter.JobStartDateRange = jobStartDateRange;
            filter.ServerName = serverName;
            filter.StartAt = StartAt;

            // Both the GET and POST job listings end in the same private GetJobs.
            return await GetJobs(filter);
        }

        [HttpPost("Jobs")]
        public async Task<ActionResult<JobInfo[]>> GetJobsService([FromBody] JobListFilter filter)
        {
            // The posted filter gets the same All-to-null mapping as the query-string variant.
            if (filter.ServerName == "All")
            {
                filter.ServerName = null;
            }
            
            return await GetJobs(filter);
        }

        [HttpPost("JobShorts")]
        public async Task<ActionResult<JobInfoShort[]>> GetJobsShortsService([FromBody] JobListFilter filter)
        {
            if (filter.ServerName == "All")
            {
                filter.ServerName = null;
            }

            // Hands the filter to GetJobShorts, which passes on only its JobIds.
            return await GetJobShorts(filter);
        }

        [HttpPost("Job")]
        public async Task<ActionResult<long>> StartJob([FromBody] Job job)
        {
            try
            {
                // Runs before the job is handed to the server, inside the try so that its failures
                // are mapped too.
                SetTokenAndUserName();
                var jobId = await Server.StartJobAsync(job);
                return Ok(jobId);
            }
            catch (SecurityException)
            {
                // The SecurityException clause must stay above the general one. A security failure
                // becomes 403, and every other exception becomes 400 with the exception.
                return Forbid();
            }
            catch (Exception e)
            {
                return BadRequest(e);
            }
        }

        [HttpPost("TestCaseJob")]
        public async Task<ActionResult<long>> StartTestCaseJob([FromBody] Job job)
        {
            // Test-case jobs are started with the controller's user passed explicitly.
            return await RunAsync(() => Server.StartTestCaseJob(job, user));
        }

        [HttpPost("RegressionInfo")]
        public async Task<ActionResult<IEnumerable<RegressionInfo>>> GetRegressionInfo([FromBody] RegressionInfoQueryFilter filter)
        {
            // Regression info is filtered by the posted query filter and the current user.
            return await RunAsync(() => Server.GetRegressionInfo(filter, user));
        }
        
        [ApiExplorerSettings(IgnoreApi = true)]
        static JobListFilter BuildJobFilter(long startJobId, long endJobId, string jobLevel, string jobStatus, string jobType)
        {
            var filter = new JobListFilter() {StartJobId =  startJobId, EndJobId =  endJobId};
            // jobLevel parses ignoring case, while status and type parse case-sensitively. Empty
            // or unrecognised values leave those filter properties at their defaults.
            if (!string.IsNullOrEmpty(jobLevel) && Enum.TryParse<JobLevelType>(jobLevel, true, out var typeJobLevel))
            {
                filter.JobLevelType = typeJobLevel;
            }

            if (!string.IsNullOrEmpty(jobStatus) && Enum.TryParse<JobStatusGroups>(jobStatus, out var typeJobStatusGroup))
            {
                filter.JobStatus = typeJobStatusGroup;
            }

            if (!string.IsNullOrEmpty(jobType) && Enum.TryParse<BatchJobType>(jobType, out var typeJobType))
            {
                filter.JobType = typeJobType;
            }

            return filter;
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        async Task<ActionResult<JobInfo[]>> GetJobs(JobListFilter filter)
        {
            // Job infos are returned for the filter together with the current user.
            return await RunAsync(() => Server.JobManager.GetJobInfos(filter, user));
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        async Task<ActionResult<JobInfoShort[]>> GetJobShorts(JobListFilter filter)
        {
            // Only JobIds is taken from the filter, so a filter without JobIds fails in ToArray.
            return await RunAsync(() => Server.JobManager.GetJobInfosShort(filter.JobIds.ToArray()));
        }

        [HttpPut("Job/{jobId}/Stop")]
        public async Task<ActionResult> StopJob(long jobId)
        {
            // Stopping and terminating both pass the caller, so the job manager decides whether
            // this user may act on the job.
            return await RunAsyncV(() => Server.JobManager.StopProcess(jobId, user));
        }

        [HttpPut("Job/{jobId}/Terminate")]
        public async Task<ActionResult> TerminateJob(long jobId)
        {
            return await RunAsyncV(() => Server.JobManager.TerminateProcess(jobId,user));
        }

        [HttpPut("Job/{jobId}/Resume")]
        public async Task<ActionResult<long>> ResumeJob(long jobId, long parentId = 0)
        {
            // parentId defaults to 0 when the query does not supply it.
            return await RunAsync(() => Server.JobManager.ResumeJob(jobId, parentId, user));
        }

        [HttpPut("Job/{jobId}/Rerun")]
        public async Task<ActionResult<long>> RerunJob(long jobId, long parentId = 0)
        {
            // Like resume, a rerun returns the long produced by the job manager and takes
            // parentId, which defaults to 0.
            return await RunAsync(() => Server.JobManager.RerunJob(jobId, parentId, user));
        }

        [HttpPut("Jobs")]
        public async Task<ActionResult> DeleteJobInfos([FromBody] JobListFilter filter)
        {
            // PUT on Jobs deletes the job infos matched by the posted filter for this user.
            return await RunAsyncV(() => Server.JobManager.DeleteJobInfos(filter, user));
        }

        [HttpPost("Schedule")]
        public async Task<ActionResult<ScheduledJobTransfer>> SaveScheduledJob([FromBody] ScheduledJobTransfer ScheduledJob)
        {

            ScheduledJob.IsFile = ScheduledJob.IsFile;
            // The schedule is saved under the current user, and the returned transfer object is
            // the response body.
            return await RunAsync(() => Server.ScheduledJobManager.SaveScheduledJob(ScheduledJob, user));
        }

        [HttpPut("Schedule/{scheduleId}/StartJob")]
        public async Task<ActionResult<long>> StartScheduledJob([FromRoute(Name = "scheduleId")] long scheduledJobId)
        {
            // The route segment scheduleId is bound to scheduledJobId, and
            // StartScheduledJobInternal does the work.
            return await StartScheduledJobInternal(scheduledJobId);
        }

        [HttpDelete("Schedule/{scheduleId}")]
        public async Task<ActionResult> DeleteScheduledJob(long scheduleId)
        {
            // Deletes the schedule identified by the route id, acting as the current user.
            return await RunAsyncV(() => Server.ScheduledJobManager.DeleteScheduledJob(scheduleId, user));
        }

        [HttpGet("Schedule/{scheduleId}")]
        public async Task<ActionResult<ScheduledJobTransfer>> GetScheduledJob(long scheduleId)
        {
            // Loads one schedule by its route id, with the current user passed along.
            return await RunAsync(() => Server.ScheduledJobManager.GetScheduledJob(scheduleId, user));
        }

        [HttpGet("Schedules")]
        public async Task<ActionResult<ScheduledJobTransfer[]>> GetScheduledJobs()
        {
            // Returns the schedules visible to the current user.
            return await RunAsync(() => Server.ScheduledJobManager.GetScheduledJobs(user));
        }

        [HttpGet("ServerInfo")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerMonitoringInfo>> GetServerInfo()
        {
            // This local User shadows the user field and is null for anonymous callers.
            var user = await GetUser();

            // Anonymous: the server info is masked according to the authentication flag and the
            // looked-up User.
            return await RunAsync(() =>
                Server.GetServerInfo().MaskFields<Response<ServerMonitoringInfo>>(
                    HttpContext.User.Identity.IsAuthenticated, user));
        }
        
        [HttpGet("IsRepositoryConfigured")]
        [AllowAnonymous]
        public async Task<ActionResult<(bool, ErrorInfo)>> IsRepositoryConfigured()
        {
            // The tuple carries the configured flag and any ErrorInfo describing why the
            // repository is not configured.
            return await RunAsync(() => Admin.IsRepositoryConfigured());
        }

        [HttpGet("ServerInfo/Detailed")]
        public async Task<ActionResult<ServerInfo>> GetServerInfoDetailed(string diagnosticsFilePath)
        {
            // Detailed info is gathered for the current user, and diagnosticsFilePath is passed
            // through from the query.
            var result = await RunAsync(() => Server.HealthMonitor.GetServerInfoDetailed(user, diagnosticsFilePath));

            // In cloud deployments, ActiveConnectionDetail is cleared when the wrapped result
            // holds a ServerInfo. Error results and other shapes are returned unchanged.
            if (JaldaLinContext.IsCloudDeployment)
            {
                if (result.Result is ObjectResult objectResult)
                {
                    if (objectResult.Value is ServerInfo serverInfo)
                    {
                        serverInfo.ActiveConnectionDetail = null;
                        return serverInfo;
                    }
                }
            }

            return result;
        }

        [HttpPost("ServerInfo/Diagnostics/Start")]
        public ActionResult StartServerDiagnosticsGeneration(string diagnosticsFilePath)
        {
            // Starts generation and answers 200 at once. There is no RunAsync wrapping, so
            // exceptions propagate to the framework.
            Server.HealthMonitor.StartServerDiagnosticsGeneration(user, diagnosticsFilePath);
            return Ok();
        }

        [HttpGet("ServerInfo/Health")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerHealthInfo[]>> GetServerHealthInfos()
        {
            // Anonymous, though the health call still receives the controller's user.
            return await RunAsync(() => Server.HealthMonitor.GetServerHealthInfos(user));
        }

        [HttpGet("ServerProfile/{name}")]
        public async Task<ActionResult<ServerProfile>> LoadServerProfile(string name)
        {
            // Loads one server profile by name through Admin.
            return await RunAsync(() => Admin.LoadServerProfile(name));
        }

        [HttpPost("ServerProfile")]
        public async Task<ActionResult> SaveServerProfile([FromBody] ServerProfile profile)
        {
            return await RunAsyncV(() =>
            {
                // The profile is saved first, then published with the tenant name. Unlike cluster
                // and connect settings, this publishes even when running as a monolith server.
                var response = Admin.SaveServerProfile(profile, user);
                var queMessage = new ServerProfileQueueMessage()
                {
                    ServerProfile = profile,
                    TenantName = Host.Name
                };
                JaldaLinContext.MassTransitBus.Publish(queMessage);
                return response;
            });
        }

        [HttpDelete("ServerProfile/{name}")]
        public async Task<ActionResult> DeleteServerProfile(string name)
        {
            // Deletes the named profile, acting as the current user.
            return await RunAsyncV(() => Admin.DeleteServerProfile(name, user));
        }

        [HttpGet("ServerProfiles")]
        public async Task<ActionResult<ServerProfile[]>> GetServerProfiles()
        {
            // Lists all server profiles through Admin.
            return await RunAsync(() => Admin.GetServerProfiles());
        }

        [HttpPost("RefreshPythonEnvironment")]
        public async Task<ActionResult> RefreshPythonEnvironment() =>
            await RunAsyncV(() => JaldaLinContext.PythonEnvironmentManager.InitializeEnvironmentAsync(true));

        [HttpPost("VerifyPythonCode")]
        public async Task<ActionResult<string>> VerifyPythonCode([FromBody] PythonRunSettings settings) =>
            await PythonCodeHelpers.CompilePythonCodeAsync(settings);

        [HttpPost("RunPythonCode")]
        public async Task<ActionResult<object>> RunPythonCode([FromBody] PythonRunSettings settings) =>
            await PythonCodeHelpers.RunPythonCodeAsync(settings, this.Host);

        [HttpGet("RunOCRPytesseractScript")]
        public ActionResult<Response<RunPythonResponse>> RunOCRPytesseractScript(string sourceFile, string outputFile, int confidence, bool removeTables, int dpi) =>
            OCRServerHelper.RunOCRPytesseractScript(sourceFile, outputFile, confidence, removeTables, dpi);

        [HttpGet("Cluster")]
        [AllowAnonymous]
        public async Task<ActionResult<ClusterSettings>> LoadClusterSettings()
        {
            // Anonymous read of the cluster settings through Admin.
            return await RunAsync(() => Admin.LoadClusterSettings());
        }
        
        [HttpGet("GeneralConfigurations")]
        [AllowAnonymous]
        public async Task<ActionResult<GeneralConfigurations>> LoadGeneralConfigurations()
        {
            // Anonymous read of the general configurations through Admin.
            return await RunAsync(() => Admin.LoadGeneralConfigurations());
        }

        [HttpPost("Cluster")]
        public async Task<ActionResult> SaveClusterSettings([FromBody] ClusterSettings properties)
        {
            return await RunAsyncV(() =>
            {
                // The message is built and published before the save, and only outside monolith
                // mode, so it goes out even if the local save then fails.
                var queMessage = new ClusterSettingsQueueMessage()
                {
                    ClusterSettings = properties,
                    TenantName = Host.Name
                };
                if (!JaldaLinContext.RunMonolithServer)
                {
                    JaldaLinContext.MassTransitBus.Publish(queMessage);
                }
                return Admin.SaveClusterSettings(properties, user);
            });
        }

        [HttpPost("GeneralConfigurations")]
        public async Task<ActionResult> SaveGeneralConfigurations([FromBody] GeneralConfigurations properties)
        {
            return await RunAsyncV(() =>
            {
                // Saved through Admin only; no queue message is published for general
                // configurations.
                return Admin.SaveGeneralConfigurations(properties, user);
            });
        }

        [HttpPut("Server/Operation/{operation}")]
        public async Task<ActionResult> ServerOperation(string operation)
        {

            // The operation name is parsed ignoring case, so serverrestart matches ServerRestart.
            // Unrecognised names get 400 without reaching the server.
            if (Enum.TryParse<ServerRequestType>(operation, true, out var serverRequestType))
            {
                return await RunAsyncV(() => Server.ServerOperation(serverRequestType,user));
            }
            
            return BadRequest();
        }

        [HttpPut("Server/Restart")]
        [ApiExplorerSettings(IgnoreApi = true)]
        public async Task<ActionResult> ServerRestart()
        {
            // Shortcut for the restart operation, hidden from the API explorer.
            return await RunAsyncV(() => Server.ServerOperation(ServerRequestType.ServerRestart, user));
        }

        [HttpPost("Server/DatabaseInfo")]
        public async Task<ActionResult> SaveServerDatabaseInfo([FromBody] DatabaseInfo serverDatabaseInfo)
        {
            return await RunAsyncV(() =>
            {
                // Order matters here: publish, save to ServerDbInfoFilePath, persist the
                // multitenant config, update the tenant row in cloud multi-tenant setups, then
                // raise the Modified event. The save's response is what is returned.
                var queMessage = new ServerDatabaseInfoQueueMessage(serverDatabaseInfo, Host.Name);
                JaldaLinContext.MassTransitBus.Publish(queMessage);
                var response = Admin.SaveServerDatabaseInfo(Server.ServerDbInfoFilePath, serverDatabaseInfo);
                MultitenantConfigPersister.SaveMultitenantConfig(JaldaLinContext.MultitenantConfig);
                

                if (JaldaLinContext.IsCloudDeployment && JaldaLinContext.IsMultiTenantDbSetup)
                {
                    SaveTenantInfoInDb(serverDatabaseInfo);
                }

                Host.RaiseConfigInfoModified(ConfigInfoType.ServerDatabaseInfo, ConfigInfoAction.Modified);
                
                return response;
            });
        }

        private void SaveTenantInfoInDb(DatabaseInfo serverDatabaseInfo)
        {
            // The tenant row is stored in the shared tenant database named by the multitenant
            // config, not in this server's own repository.
            var tenantPersister = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            
            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection())
            {
                // Looks up the tenant by this host's name and keeps the first match.
                var tenant = tenantPersister.Query(new TenantInfoFilter()
                {
                    Name = Host.Name
                }, connection).FirstOrDefault();

                if (tenant is null)
                {
                    // A missing tenant row throws CPException, which propagates out of the
                    // delegate in SaveServerDatabaseInfo.
                    throw new CPException(Messages.TenantNotFound.Text);
                }
                
                tenant.ServerDbInfo = serverDatabaseInfo;
                // Only ServerDbInfo is replaced; the rest of the tenant record is written back as
                // it was read.
                tenantPersister.Update(tenant, connection);
            }
        }

        [HttpGet("Server/DatabaseInfo")]
        [AllowAnonymous]
        public async Task<ActionResult<DatabaseInfo>> LoadServerDatabaseInfo()
        {
            if (JaldaLinContext.IsCloudDeployment)
            {
                // Cloud deployments refuse before anything is read. Elsewhere the info is loaded
                // from ServerDbInfoFilePath.
                throw new SelmerelApiForbiddenException(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
            }
            return await RunAsync(() => Admin.LoadServerDatabaseInfo(Server.ServerDbInfoFilePath));
        }
        
        [AllowAnonymous]
        [HttpPost("Server/ConfigGeneral")]
        public async Task<ActionResult> SaveServerConnectPropertiesGeneral([FromBody] ServerConnectPropertiesGeneral propertiesGeneral)
        {
            if (JaldaLinContext.IsCloudDeployment)
            {
                // In cloud deployments, a caller without a resolvable User is refused. Elsewhere
                // this anonymous save goes ahead without a user.
                var user = await GetUser();
                if (user is null)
                {
                    throw new Exception(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
                }
            }
            return await RunAsyncV(() =>
            {
                // As with cluster settings, publishing happens only outside monolith mode and
                // before the local save.
                var queMessage = new ServerConnectPropertiesGeneralQueueMessage(propertiesGeneral, Host.Name);
                if (!JaldaLinContext.RunMonolithServer)
                {
                    JaldaLinContext.MassTransitBus.Publish(queMessage);
                }
                return Admin.SaveServerConnectPropertiesGeneral(propertiesGeneral);
            });
        }

        [HttpGet("Server/ConfigGeneral")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerConnectPropertiesGeneral>> LoadServerConnectPropertiesGeneral()
        {
            var user = await GetUser();

            // The returned settings are masked according to the authentication flag and the
            // caller's User.
            return await RunAsync(() => Admin.LoadServerConnectPropertiesGeneral().MaskFields<Response<ServerConnectPropertiesGeneral>>(HttpContext.User.Identity.IsAuthenticated, user));
        }

        [HttpPost("Server/Config")]
        public async Task<ActionResult> SaveServerConnectProperties(
            [FromBody] ServerConnectProperties properties)
        {
            // Resolved before the delegate so that the save's response can be masked for this
            // caller.
            var user = await GetUser();

            return await RunAsyncV(() =>
            {
                var queMessage = new ServerConnectPropertiesQueueMessage()
                {
                    TenantName = Host.Name,
                    ServerConnectProperties = properties
                };
                
                if (!JaldaLinContext.RunMonolithServer)
                {
                    JaldaLinContext.MassTransitBus.Publish(queMessage);
                }
                
                // The saved settings go back through the same masking as
                // LoadServerConnectProperties, so a save does not return more than a load would.
                return Admin.SaveServerConnectProperties(Server.AdminFilePath, properties).MaskFields<Response<ServerConnectProperties>>(HttpContext.User.Identity.IsAuthenticated, user);
            });
        }

        [HttpGet("Server/Config")]
        [AllowAnonymous]
        public async Task<ActionResult<ServerConnectProperties>> LoadServerConnectProperties()
        {
            var user = await GetUser();

            // Anonymous read, masked according to the authentication flag and the caller's User.
            return await RunAsync(() => Admin.LoadServerConnectProperties().MaskFields<Response<ServerConnectProperties>>(HttpContext.User.Identity.IsAuthenticated, user));
        }

        [HttpGet("Events")]
        public async Task<ActionResult<ServerEvent[]>> GetServerEvents(int MaxItems, string ServerNames, long FromId,
            long FromIdDescending, ServerEventSeverity Severity,
            DateRangeType DataRange, int StartAt, string OrderByList, string SearchText, DateTime? FromDate,
            DateTime? ToDate)
        {
            // Each query parameter is copied into the filter, and OrderByList is decoded from its
            // serialized form.
            var filter = new ServerEventFilter()
            {
                MaxItems = MaxItems,
                FromId = FromId,
                FromIdDescending = FromIdDescending,
                Severity = Severity,
                DataRange = DataRange,
                StartAt = StartAt,
                SearchText = SearchText,
                FromDate = FromDate,
                ToDate= ToDate,
                OrderByList = OrderbyExtensionMethods.DeserializeOrderByList(OrderByList)
            };

            if (!string.IsNullOrWhiteSpace(ServerNames))
            {
                // ServerNames is split on commas with no trimming: "a,b" gives a and b, while "a,
                // b" keeps " b" with its leading space. A blank value leaves the list as the
                // filter built it.
                filter.ServerNames.AddRange(ServerNames.Split(","));
            }

            return await RunAsync(() => Server.HealthMonitor.GetServerEvents(filter));

        }

        [ApiExplorerSettings(IgnoreApi = true)]
        [HttpPut("Job/{jobId}/Priority/{newPriority}")]
        public async Task<ActionResult<int>> ChangeJobPriority(long jobId, JobPriority newPriority)
        {
            // Hidden from the API explorer. The new priority is bound from the route as a
            // JobPriority.
            return await RunAsync(() => Server.JobManager.ChangeJobPriority(jobId, newPriority));
        }

         /// <summary>
        ///     Load The Deployments
        /// </summary>
        /// <returns>An Array of <see cref="Deployment">Deployment</see></returns>
        [HttpGet("Deployments")]
        public async Task<ActionResult<Deployment[]>> LoadDeployments()
        {
            // Returns every deployment known to Admin.
            return await RunAsync(()=>Admin.LoadDeployments());
        }
        
        /// <summary>
        ///     Load The Start Items of a deployment
        /// </summary>
        /// <returns>The start items of the deployment</returns>
        [HttpGet("StartItemsForDeployment/{deploymentId}/{fileTypes}")]
        public async Task<ActionResult<Dictionary<string,string>>> LoadStartItemsForDeployment(long deploymentId, JobFileTypes fileTypes)
        {
            // The route's JobFileTypes is converted by ToFileTypes before Admin sees it.
            return await RunAsync(()=>Admin.LoadStartItemsForDeployment(deploymentId,fileTypes.ToFileTypes()));
        }

        /// <summary>
        ///     Load The Items in active deployments
        /// </summary>
        /// <returns>The start item files of the given type in the deployments</returns>
        [HttpGet("StartItemsInDeployments/{fileType}")]
        public async Task<ActionResult<IReadOnlyList<DeploymentFileDetails>>> LoadStartItemsForDeployment(string fileType)
        {
            // Enum.Parse ignores case but throws for an unknown name. That happens before
            // RunAsync, so the failure is not turned into a result by the wrapper.
            var fileTypeEnum = (FileType) Enum.Parse(typeof(FileType), fileType, true);
            
            // A single-element collection expression asks for that one type. The task is completed
            // with .Result inside the delegate.
            return await RunAsync(()=>Admin.LoadStartItemsInDeployments([fileTypeEnum]).Result);
        }

        /// <summary>
        ///     Load The Deployment
        /// </summary>
        /// <returns> <see cref="Deployment">Deployment</see></returns>
        [HttpGet("Deployment/{name}")]
        public async Task<ActionResult<Deployment>> LoadDeployment(string name)
        {
            // The name comes from the route and is passed unchanged.
            return await RunAsync(()=>Admin.LoadDeployment(name));
        }

        /// <summary>
        ///     Load The Deployment
        /// </summary>
        /// <returns><see cref="Deployment">Deployment</see></returns>
        [HttpGet("Deployment/Prefix/{prefix}")]
        public async Task<ActionResult<Deployment>> LoadDeploymentByPrefix(string prefix)
        {
            // Resolves the deployment whose prefix matches the route value.
            return await RunAsync(()=>Admin.LoadDeploymentByPrefix(prefix));
        }
        
        /// <summary>
        ///     Load The Non API Deployments
        /// </summary>
        /// <returns>The non API <see cref="Deployment">Deployments</see></returns>
        [HttpGet("LoadNonAPIDeployments")]
        public async Task<ActionResult<IEnumerable<Deployment>>> LoadNonAPIDeploymentsAsync()
        {
            // The asynchronous Admin call is handed to RunAsync as it is.
            return await RunAsync(()=>Admin.LoadNonAPIDeploymentsAsync());
        }

        [HttpPost("Deployment")]
        public async Task<ActionResult> SaveDeployment([FromBody] Deployment deployment)
        {
            // The deployment is saved with the current user recorded as the actor. Only the
            // wrapper's non-generic Result is returned.
            var response = await RunAsync(()=>Admin.SaveDeployment(deployment, user));
            return response.Result;
        }

        [HttpGet("GenerateTestFlowFromDeployment")]
        public async Task<ActionResult<bool>> GenerateTestFlowFromDeployment(string deploymentName,
            string destinationFolder)
        {
            // When deploymentName is not bound, the first query value is used, and
            // destinationFolder falls back to the last one. With a single query entry, both get
            // the same value.
            deploymentName ??= Request.Query.FirstOrDefault().Value;

            destinationFolder ??= Request.Query.LastOrDefault().Value;

            return await RunAsyncV(() => Admin.GenerateTestFlowFromDeployment(deploymentName, destinationFolder, user));
        }

        [HttpPost("DeleteDeployment")]
        public async Task<ActionResult> DeleteDeployment([FromBody] Deployment deployment)
        {
            return await RunAsyncV(() => Admin.DeleteDeployment(deployment));
        }

        [HttpGet("LoadServerBrowserTreeDeployables/{returnLast}")]
        public async Task<ActionResult<ServerBrowserResource>> LoadServerBrowserTreeDeployables(bool returnLast)
        {
            // The user name scopes the server browser tree. returnLast is bound from the route.
            return await RunAsync(() => Admin.LoadServerBrowserTreeDeployables(returnLast, user.UserName).Result);
        }
        
        [HttpPost("UploadCarFile")]
        public async Task<ActionResult<string>> UploadCarFile()
        {
            // Only the first form file is considered. A zero-length file falls through and returns
            // null.
            var file = Request?.Form?.Files[0];
            if (file != null && file.Length > 0)
            {
                var directoryPath = Server.ClusterSettings?.DeploymentDirectory?.Path;

                if (string.IsNullOrEmpty(directoryPath))
                {
                    // Uploads are refused when no cluster deployment directory is configured.
                    throw new TransferException(Messages
                        .ServerDeploymentDirectoryNotSpecified.Text);
                }

                // Any extension on the uploaded name is replaced by the .car extension through
                // GetUniqueFileName.
                var outputFilePath = GetUniqueFileName(directoryPath, FilePath.GetFileNameWithoutExtension(file.FileName));

                // FileMode.Create would truncate an existing file, but the path was chosen by
                // GetUniqueFileName because no file existed there when it was checked.
                await using var outputStream = new FileStream(outputFilePath, FileMode.Create);
                await file.CopyToAsync(outputStream);

                return outputFilePath;
            }

            return null;
        }

        internal static string GetUniqueFileName(string dir, string fileName)
        {
            // Tries name.car first, then name_2.car, name_3.car and so on; there is never a
            // name_1. With flow.car and flow_2.car present, the result is flow_3.car.
            var index = 1;
            var filePath = FilePath.Combine(dir, fileName + FileType.Car.GetExtention());

            while (FilePath.FileExists(filePath))
            {
                index++;
                filePath = FilePath.Combine(dir, $"{fileName}_{index}{FileType.Car.GetExtention()}");
            }

            return filePath;
        }

        [HttpPost("AllEndpoints")]
        public async Task<ActionResult<IEnumerable<Endpoint>>> GetAllEndpointsForDeployment(
            [FromBody] string deployment)
        {
            // The deployment name is posted as a JSON string body.
            return await RunAsync(() => Admin.GetAllEndpointsForDeployment(deployment));
        }

        [HttpPost("GetEndpoint")]
        public async Task<ActionResult<Endpoint>> GetEndpoint(
            [FromBody] EndpointsLoadDetails endpoint)
        {
            // The load details in the body identify which endpoint Admin returns.
            return await RunAsync(() => Admin.GetEndpoint(endpoint));
        }

        [HttpGet("GenerateSwagger/{deploymentId}")]
        [AllowAnonymous]
        public async Task<ActionResult<string>> GetSwaggerDefinitionById(long deploymentId)
        {
            // Anonymous: the swagger text for the deployment with the route id is generated on
            // request.
            return await RunAsync(() => Admin.GenerateSwaggerDefinition(deploymentId));
        }

        [HttpGet("GenerateSwaggerForClientApp/{id}/{resource}")]
        [AllowAnonymous]
        public async Task<ActionResult<string>> GetSwaggerDefinitionByClientAppId(long id, string resource)
        {
            // Anonymous swagger generation for a client app id and resource taken from the route.
            return await RunAsync(() => Admin.GenerateSwaggerDefinitionForAPIProduct(id, resource));
        }

        [HttpPut("UpdateRestApiEndpoint")]
        public async Task<ActionResult<Response>> UpdateActiveEndpointStatus(
            [FromBody] Endpoint endpointDetails)
        {
            // The endpoint's new status travels in the body, and the server's Response is
            // returned.
            return await RunAsync(() => Server.UpdateEndpointStatus(endpointDetails));
        }

        [HttpGet("GetAccessTokens/{userId}")]
        public async Task<ActionResult<AccessToken[]>> GetAccessTokens(string userId)
        {
            // Tokens are listed for the user id in the route, not for the calling user.
            return await RunAsync(() => Admin.GetAccessTokens(userId));
        }

        [HttpPost("SaveAccessToken")]
        public async Task<ActionResult<long>> SaveAccessToken(AccessToken accessToken)
        {
            // The saved token's id is returned as the body.
            return await RunAsync(() => Admin.SaveAccessToken(accessToken));
        } 
        
        [HttpDelete("DeleteAccessToken/{accessTokenId}")]
        public async Task<ActionResult> DeleteAccessToken(long accessTokenId)
        {
            // Deletes the access token with the route id.
            return await RunAsyncV(() => Admin.DeleteAccessToken(accessTokenId));
        }

        [HttpGet("Job/Count")]
        public async Task<ActionResult<JobCountDTO>> GetJobCount(long id, string resource)
        {
            // The count comes from the job manager as a JobCountDTO.
            return await RunAsync(() => Server.JobManager.GetJobCount());
        }

        [HttpPut("Preview/Start")]
        public async Task<ActionResult<long>> StartPreviewJob([FromBody] Job job) =>
            await RunAsync(() => _serviceProvider.JobService.StartPreviewJob(job, Host));


        [HttpPut("Preview/{jobId}/Terminate")]
        public async Task TerminatePreviewJob(long jobId) =>
            await RunAsync(() => _serviceProvider.JobService.TerminatePreviewProcess(jobId, user, Host));

        [HttpPut("Preview/{jobId}")]
        public async Task<ActionResult<JobMonitoringInfoBase>> GetPreviewJobMonitoringInfo(
            [FromBody] MonitoringRequestInfo requestInfo)
        {
            // Whatever user the body carried is replaced by the caller before the request is used.
            requestInfo.UserInfo = user;
            return await RunAsync(() => _serviceProvider.JobService.GetPreviewJobMonitoringInfo(requestInfo, Host));
        }

        [HttpDelete("Preview/{jobId}")]
        public async Task<ActionResult> DisposePreviewJob(long jobId) =>
            await RunAsyncV(() => _serviceProvider.JobService.DisposePreviewProcess(jobId, Host));

        [HttpGet("Preview/{jobId}")]
        public async Task<ActionResult<PreviewResponse>> GetPreviewData(long jobId, int startIndex, int maxCount,
            bool returnMetaData)
        {
            // The page of preview rows starts at startIndex and holds at most maxCount rows.
            // ReturnMetaData asks for the schema along with the rows.
            var request = new PreviewDataRequest()
            {
                ProcessId = jobId,
                StartIndex = startIndex,
                MaxCount = maxCount,
                ReturnMetaData = returnMetaData,
                UserInfo = user
            };

            return await RunAsync(() => _serviceProvider.JobService.GetPreviewData(request, Host));
        }

        [HttpGet("Visualize/{jobId}")]
        public async Task<ActionResult<VisualizeResponse>> GetVisualizeData(long jobId, int startIndex, int maxCount,
            bool returnMetaData)
        {
            // Same paging fields as preview data, but the request is served by Server instead of
            // JobService.
            var request = new PreviewVisualizeRequest()
            {
                ProcessId = jobId,
                StartIndex = startIndex,
                MaxCount = maxCount,
                ReturnMetaData = returnMetaData,
                UserInfo = user
            };

            return await RunAsync(() => Server.GetVisualizeData(request));
        }

        [HttpGet("GetLineageGraph")]
        public async Task<ActionResult<LineageGraphResponse>> GetLineageGraph(string itemPath)
        {
              // The item path from the query becomes the lineage root.
              var request = new LineageGraphReqeust()
            {
                LineagePath = itemPath
            };

            return await RunAsync(() =>Server.GetLineageGraph(request));
        }

         [HttpGet("GenerateLineageOnServer")]
        public void GenerateLineageOnServer()
        {
        
            // Synchronous void action, so exceptions propagate and the client gets no payload.
            Server.GenerateLineageOnServer();
           
        }


        /// <summary>
        /// The VdmRequirement policy applies in addition to the three class-level policies, so all
        /// four must pass.
        /// </summary>
        [Authorize(Policy = "VdmRequirement")]
        [HttpGet("VirtualModel/{databaseName}")]
        public async Task<ActionResult<VirtualDataModelInfo>> LoadVirtualModelInfo(string databaseName)
        {
            return await RunAsync(() => Admin.LoadVirtualDataModelInfo(databaseName));
        }

        [Authorize(Policy = "VdmRequirement")]
        [HttpGet("VirtualModels")]
        public async Task<ActionResult<VirtualDataModelInfo[]>> LoadVirtualModelInfos()
        {
            // Lists the virtual models visible to the current user.
            return await RunAsync(() => Admin.LoadVirtualDataModelInfos(user));
        }

        [Authorize(Policy = "VdmRequirement")]
        [HttpPost("VirtualModel/{databaseName}/{id}")]
        public async Task<ActionResult> SaveVirtualDataModelInfo(VirtualDataModelInfo info)
        {
            // The model info is taken from the body; the route values databaseName and id are not
            // bound to parameters here.
            return await RunAsyncV(() => Admin.SaveVirtualDataModelInfo(info, user));
        }

        [Authorize(Policy = "VdmRequirement")]
        [HttpDelete("VirtualModel/{databaseName}")]
        public async Task<ActionResult> DeleteVirtualDataModelInfo(string databaseName)
        {
            // Deletes the model for the route database name, acting as the current user.
            return await RunAsyncV(() => Admin.DeleteVirtualDataModelInfo(databaseName, user));
        }

        [HttpGet("LoadDeploymentVersions")]
        public async Task<ActionResult<IEnumerable<string>>> LoadDeploymentVersions()
        {
            // An absent NamespaceKey leaves empty values, which are passed on as they are.
            Request.Query.TryGetValue("NamespaceKey", out var namespaceName);
            return await RunAsync(() => Server.LoadDeploymentVersions(namespaceName));
        }

        [HttpPost("SaveDeploymentVersion")]
        public async Task<ActionResult> SaveDeploymentVersion(DeploymentVersion[] deploymentVersion)
        {
            // The posted array of versions is saved in one server call.
            return await RunAsyncV(() => Server.SaveDeploymentVersion(deploymentVersion));
        }


        [HttpGet("LoadAllCatalogVersions")]
        public async Task<ActionResult<IEnumerable<DeploymentVersion>>> LoadAllCatalogVersions()
        {
            // Returns all catalog versions through Server.
            return await RunAsync(() => Server.LoadAllCatalogVersions());
        }

        [HttpGet("CanMakeLlmCall")]
        public async Task<ActionResult<bool>> CanMakeLlmCalls()
        {
            // A new interaction service counts this month's stored LLM interaction rows.
            var numRows = await new LlmInteractionService(Server).GetTotalNoOfRowsThisMonth();
            // The lifted comparison is false when the server, license manager or limit is null.
            // With a limit of 100, 100 rows gives true and 120 gives false.
            return numRows <= Server?.LicenseManager?.AiTokenLimitPerMonth;
        }

        private async Task<User> GetUser()
        {
            var userName = HttpContext?.User?.Identity?.Name ?? "";
            
            // Returns null when there is no name or the repository is not usable, so every caller
            // must accept a null User.
            if (string.IsNullOrWhiteSpace(userName) || !Server.IsRepositoryWorking || Server.Status == ServerMonitoringStatus.RepositoryUnavailable)
            {
                return null;
            }

            // Names shaped like an email are looked up by email, and others by user name.
            return userName.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(userName) : await _selmerelUserManager.FindByNameAsync(userName);
        }
        
        /// <summary>
        ///     Starts a job for each flow found in the given directory
        /// </summary>
        [HttpGet("ExecuteFlowsInDirectory")]
        public async Task<ActionResult> GetFlows(string folderPath, string projectPath)
        {
            // Only the top level of folderPath is searched. The patterns are passed as one string
            // for FilePath.GetFilesAsync to interpret.
            var flows = await FilePath.GetFilesAsync(folderPath, "*.df*, *.wfs*,*.api*,*.ai*", SearchOption.TopDirectoryOnly);

            foreach (var flowPath in flows)
            {
                // Without a request user, the job is built with new UserInfo(true). Each job
                // records projectPath as its archive path and this Server as its host.
                var job = new Job(new FilePath(flowPath, true), user ?? new UserInfo(true), false, false)
                {
                    ArchivePath = projectPath,
                    RegressionType = RegressionType.None,
                    Host = Server
                };

                // Each flow is handed to StartJob in turn, and Ok is returned after the loop, not
                // after the jobs finish.
                Server.JobManager.StartJob(job, user);
            }

            return Ok();
        }
    }
}
