/*
 * Defines a workflow item that looks up an organization's file server details. Its processor is a
 * GetOrganizationFileServerDetailsProcessor that receives this item. The item holds the API
 * address, credentials, organization and filter settings, with defaults of DownloadFile, Any
 * server type and ReturnFirst. CreateOutput reads the FileServerDetails list that has been filled
 * by the time it runs and picks one file-server entry and one email entry. The inbound class
 * carries the same inputs, with ids as strings, and OrganizationFileServerDetail holds the
 * connection settings of each server found.
 */
using System.Collections.Generic;
using Selmerel.Core;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("GetOrganizationFileServerDetails")]
    public class WorkflowItemDataGetOrganizationFileServerDetails : WorkflowItemDataBuiltIn, IFlowItemDataGetOrganizationFileServerDetails
    {
        public WorkflowItemDataGetOrganizationFileServerDetails()
        {
            AllowedOperation = ServerAllowedOperation.DownloadFile;
            ServerType = FileServerType.Any;
            InboundType = typeof(WorkflowItemDataGetOrganizationFileServerDetailsInbound);
            OutboundType = typeof(WorkflowItemDataGetOrganizationFileServerDetailsOutbound);
            MultipleRecordsMatchedOption = MultipleRecordsFoundOption.ReturnFirst;
        }

        /// <summary>
        /// Only ApiUrl, UserName, Password and OrganizationId are checked here. FileServerDetailId
        /// and the enum settings are not, even though they carry [Required].
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            VerifyRequiredStringProperty("Api Url", ApiUrl, verifier);
            VerifyRequiredStringProperty("Username", UserName, verifier);
            VerifyRequiredStringProperty("Password", Password, verifier);
            // OrganizationId is a long and is checked through its string form, so a default of 0
            // gives the string "0".
            VerifyRequiredLongProperty("OrganizationId", OrganizationId.ToString(), verifier);
        }
        /// <summary>
        /// FileServerDetails must be non-null here, because LINQ's FirstOrDefault throws on a null
        /// source. A missing type gives null for that property, and entries typed Any match neither
        /// filter.
        /// </summary>
        public override object CreateOutput(ITaskMonitoringInfo info)
        {
            var returnInfo = new WorkflowItemDataGetOrganizationFileServerDetailsOutbound()
            {
                FtpServerDetail = FileServerDetails.FirstOrDefault(x => x.ServerType == FileServerType.FileServer),
                EmailServerDetail = FileServerDetails.FirstOrDefault(x => x.ServerType == FileServerType.Email),
            };  

            return returnInfo;
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new GetOrganizationFileServerDetailsProcessor(context, this);
        }

        [Required]
        [Parameterize(93)]
        public string ApiUrl { get; set; }

        [Required]
        [Parameterize(95)]
        public string UserName { get; set; }

        [Required]
        [Parameterize(97)]
        public string Password { get; set; }

        [Required]
        [Parameterize(99)]
        public long OrganizationId { get; set; }

        [Required]
        [Parameterize(101)]
        public long FileServerDetailId { get; set; }

        [Required]
        [Parameterize(103)]
        public ServerAllowedOperation AllowedOperation { get; set; }
        
        [Required]
        [Parameterize(105)]
        public FileServerType ServerType { get; set; }
        [Required]
        [Parameterize(107)]
        public MultipleRecordsFoundOption MultipleRecordsMatchedOption { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until set from outside this class.
        /// </summary>
        public List<OrganizationFileServerDetail> FileServerDetails { get; set; }
    }

    /// <summary>
    /// The constructor gives the same defaults as the task item. OrganizationId and
    /// FileServerDetailId arrive as strings, unlike the long properties on the item.
    /// </summary>
    public class WorkflowItemDataGetOrganizationFileServerDetailsInbound
    {
        public WorkflowItemDataGetOrganizationFileServerDetailsInbound()
        {
            AllowedOperation = ServerAllowedOperation.DownloadFile;
            ServerType = FileServerType.Any;
        }
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OrganizationId { get; set; }
        public string FileServerDetailId { get; set; }
        public FileServerType ServerType { get; set; }
        public ServerAllowedOperation AllowedOperation { get; set; }
        public MultipleRecordsFoundOption MultipleRecordsMatchedOption { get; set; }
    }

    public class WorkflowItemDataGetOrganizationFileServerDetailsOutbound
    {
        public OrganizationFileServerDetail FtpServerDetail { get; set; }
        public OrganizationFileServerDetail EmailServerDetail { get; set; }
    }

    /// <summary>
    /// One server's connection settings. Timeout and RetryCount are nullable, so "not given" can be
    /// told apart from 0.
    /// </summary>
    public class OrganizationFileServerDetail
    {
        public OrganizationFileServerDetail()
        {
            AllowedOperation = ServerAllowedOperation.DownloadFile;
            ServerType = FileServerType.Any;
        }

        public bool RequireSSL { get; set; }
        public string ServerUrl { get; set; }
        public int Port { get; set; }
        public string WebProtocol { get; set; }
        public string RemotePath { get; set; }
        public int? Timeout { get; set; }
        public int? RetryCount { get; set; }
        public FtpProtocol FtpProtocol { get; set; }
        public EmailProtocol EmailProtocol { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public FileServerType ServerType { get; set; }
        public ServerAllowedOperation AllowedOperation { get; set; }
    }
}
