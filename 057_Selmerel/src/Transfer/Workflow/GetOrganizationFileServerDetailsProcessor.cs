/*
 * Fetches an organization's file server records from a remote API and stores them on the step's
 * item data as OrganizationFileServerDetail objects. StartTask blocks on
 * GetOrganizationFileServers, which gets a bearer token, posts the filter built by GetFormData,
 * and deserializes the JSON reply into FileServerDetail items. The implicit conversion on
 * FileServerDetail decrypts credentials and maps the fields. Exceptions, empty results and
 * non-success replies are recorded as ErrorInfo plus a status on TaskMonitoringInfo rather than
 * thrown, and completion is raised in every case.
 */
using System.Net.Http.Headers;
using Selmerel.Core;
using Selmerel.Transfer.General;
using Selmerel.DataTransfer.General;
using Newtonsoft.Json;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow;

internal class GetOrganizationFileServerDetailsProcessor : TaskProcessorBase
{
    private WorkflowItemDataGetOrganizationFileServerDetails ItemData { get; }

    public GetOrganizationFileServerDetailsProcessor(WorkflowRuntimeContext context,
        WorkflowItemDataGetOrganizationFileServerDetails data)
        : base(context, data.Name)
    {
        ItemData = data;
        TaskMonitoringInfo = new FileTaskMonitoringInfo
        {
            Name = Name
        };
    }
    
    /// <summary>
    /// Shape of each JSON element in the reply; credentials arrive as encrypted bytes and are
    /// exposed decrypted through Username and Password.
    /// </summary>
    internal class FileServerDetail
    {
        public static implicit operator OrganizationFileServerDetail(FileServerDetail fileServerDetail)
        {
            var organizationFileServerDetail = new OrganizationFileServerDetail
            {
                ServerUrl = fileServerDetail.ServerUrl,
                ServerType = fileServerDetail.ServerType,
                WebProtocol = fileServerDetail.WebProtocol,
                Port = fileServerDetail.Port,
                AllowedOperation = fileServerDetail.AllowedOperation,
                RequireSSL = fileServerDetail.RequireSSL,
                Timeout = fileServerDetail.Timeout,
                RetryCount = fileServerDetail.RetryCount,
                Username = fileServerDetail.Username,
                Password = fileServerDetail.Password,
                RemotePath = fileServerDetail.RemotePath
            };


            // WebProtocol is parsed case-insensitively into both enums; a value matching neither
            // leaves both at their defaults, and since Enum.TryParse also accepts numeric strings,
            // a number fills both.
            if (Enum.TryParse(fileServerDetail.WebProtocol, true, out FtpProtocol ftpProtocol))
            {
                organizationFileServerDetail.FtpProtocol = ftpProtocol;
            }

            if (Enum.TryParse(fileServerDetail.WebProtocol, true, out EmailProtocol emailProtocol))
            {
                organizationFileServerDetail.EmailProtocol = emailProtocol;
            }

            return organizationFileServerDetail;
        }

        public long OrganizationId { get; set; }
        public long Id { get; set; }
        public string ServerUrl { get; set; }
        public string RemotePath { get; set; }
        public byte[] EncryptedServerUsername { get; set; }
        public byte[] EncryptedServerPassword { get; set; }
        public int Port { get; set; }
        public int? Timeout { get; set; }
        public int? RetryCount { get; set; }
        public bool RequireSSL { get; set; }
        public string WebProtocol { get; set; }
        public FileServerType ServerType { get; set; }
        public ServerAllowedOperation AllowedOperation { get; set; }

        public string Username
        {
            get
            {
                // Decrypts on every read; a null or empty byte array returns an empty string
                // without calling Decrypt.
                var isEncrypted = EncryptedServerUsername is { Length: > 0 };

                if (isEncrypted)
                {
                    return UtilityContext.Decrypt(EncryptedServerUsername);
                }

                return string.Empty;
            }
        }

        public string Password
        {
            get
            {
                // Same rule as Username, applied to the password bytes.
                var isEncrypted = EncryptedServerPassword is { Length: > 0 };

                if (isEncrypted)
                {
                    return UtilityContext.Decrypt(EncryptedServerPassword);
                }

                return string.Empty;
            }
        }
    }
    
    protected override void StartTask()
    {
        try
        {
            // Wait blocks the calling thread until the request ends; an exception surfacing
            // through Wait arrives wrapped in an AggregateException.
            GetOrganizationFileServers().Wait();
        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new Selmerel.Core.ErrorInfo(ex);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
        finally
        {
            RaiseCompleted();
        }
    }

    private async Task GetOrganizationFileServers()
    {
        try
        {
            var token = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);

            // The path is appended directly, so ApiUrl must end with a slash.
            var baseUrl = ItemData.ApiUrl + "api/FileServerDetail/";
            var values = GetFormData();
            var content = new FormUrlEncodedContent(values);

            using var client = new HttpClient();

            // Without a usable token the request is sent with no Authorization header.
            if (!string.IsNullOrWhiteSpace(token?.access_token))
            {
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token!.access_token);
            }

            var response = await client.PostAsync(baseUrl, content);
            if (response.IsSuccessStatusCode)
            {
                var allFileServerDetail =
                    JsonConvert.DeserializeObject<List<FileServerDetail>>(
                        AsyncHelpers.RunAndResult<string>(response.Content.ReadAsStringAsync));

                // A null list from a JSON null body and an empty list both take the no-data
                // branch.
                if (allFileServerDetail is { Count: > 0 })
                {
                    Context.AddTrace($"File Server Details: {allFileServerDetail.Count} found",
                        Selmerel.Core.TraceSeverity.Info);

                    // The list is replaced, not appended to; each element goes through the
                    // implicit conversion as it is added.
                    ItemData.FileServerDetails = new List<OrganizationFileServerDetail>(allFileServerDetail.Count);

                    foreach (var organizationFileServerDetail in allFileServerDetail)
                    {
                        ItemData.FileServerDetails.Add(organizationFileServerDetail);
                    }
                }
                else
                {
                    Context.AddTrace(Messages.FileServerDetails0Found.Text, Selmerel.Core.TraceSeverity.Info);
                    TaskMonitoringInfo.ErrorInfo =
                        new Selmerel.Core.ErrorInfo(Messages.NoDataFound.Text);
                    // An empty result is marked AbortedByUser, not TerminatedDueToError.
                    TaskMonitoringInfo.Status = JobStatus.AbortedByUser;
                }
            }
            else
            {
                // Non-success replies record only the reason phrase; the response body is not
                // read.
                TaskMonitoringInfo.ErrorInfo = new Selmerel.Core.ErrorInfo(response.ReasonPhrase);
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
            }
        }
        catch (Exception exp)
        {
            TaskMonitoringInfo.ErrorInfo = new Selmerel.Core.ErrorInfo(exp.Message);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
    }

    private List<KeyValuePair<string, string>> GetFormData()
    {
        // Ids of zero or less are sent as empty values, so OrganizationId 42 posts 42 and 0 posts
        // nothing; both enums are sent as their numeric values through format "D".
        return new List<KeyValuePair<string, string>>
        {
            new("OrganizationID",
                ItemData.OrganizationId > 0 ? ItemData.OrganizationId.ToString() : string.Empty),
            new("FileServerDetailId", ItemData.FileServerDetailId > 0
                ? ItemData.FileServerDetailId.ToString()
                : string.Empty),
            new("ServerType",
                ItemData.ServerType.ToString("D")),
            new("AllowedOperation",
                ItemData.AllowedOperation.ToString("D"))
        };
    }
}
