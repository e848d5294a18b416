/*
 * Defines a workflow step that sends one email. The step holds sender, recipients, subject, body,
 * five attachment slots and a WebConnectInfo. It opens a Rebex SMTP client either with a password
 * or with an OAuth2 bearer token, and builds the MailMessage. Cloud attachment paths are replaced
 * by local copies before they are attached. Fields can be filled from an inbound map by element
 * name or from a JSON state object. CreateTaskProcessor must run before CreateMessage for cloud
 * paths to be resolved, because it stores the runtime context that resolution needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Newtonsoft.Json;
using RebexCore = Rebex.Net.Smtp;
using SmtpAuthentication = Rebex.Net.SmtpAuthentication;
using LogLevel = Rebex.LogLevel;
using Rebex.Mail;
using Rebex.Mime.Headers;
using Rebex.Net;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("SendMail")]
    public class WorkflowItemDataSendEmail : WorkflowItemDataBuiltIn, IFlowItemDataSendEmail, ISupportSmtpOAuth2Connection, ISupportOauth2Connection, ISupportMcpTool
    {
        /// <summary>
        /// Excluded from XML serialization; CreateSmtpOAuth2Connection overwrites it with the
        /// client it has just logged in.
        /// </summary>
        [XmlIgnore]
        public RebexCore SmtpObject { get; set; } = new RebexCore();

        /// <summary>
        /// Set only in CreateTaskProcessor; while null, CreateMessage attaches paths exactly as
        /// stored without resolving cloud paths.
        /// </summary>
        [XmlIgnore]
        private WorkflowRuntimeContext Context { get; set; }

        /// <summary>
        /// Supplies the host for the OAuth2 connect and is handed to the authenticator factory when
        /// the token is refreshed.
        /// </summary>
        public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; } = new OAuth2AutheticatorInfoBase();

        /// <summary>
        /// The inbound type tells the mapping layer to shape values as
        /// WorkflowItemDataSendEmailInbound before ApplyInboundMapValues receives them.
        /// </summary>
        public WorkflowItemDataSendEmail()
        {
            EmailConnection               = new WebConnectInfo();
            EmailConnection.EmailProtocol = EmailProtocol.Smtp;
            InboundType                   = typeof(WorkflowItemDataSendEmailInbound);
        }

        /// <summary>
        /// Null slots are filtered out, but a slot whose path is empty still appears in the
        /// sequence.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { AttachmentPath, AttachmentPath2, AttachmentPath3, AttachmentPath4, AttachmentPath5 }.Where(fp => fp != null));

        public string DisplayText => ToString();

        [Parameterize(SupportsInterpolation = true), Required]
        public string From { get; set; }

        [Parameterize(SupportsInterpolation = true), Required]
        public string To { get; set; }

        [Parameterize(SupportsInterpolation = true)]
        public string CC { get; set; }

        [Parameterize(SupportsInterpolation = true)]
        public string BCC { get; set; }

        [Parameterize(SupportsInterpolation = true), Required]
        public string Subject { get; set; }

        [Parameterize(SupportsInterpolation = true), Required]
        public string Body { get; set; }

        /// <summary>
        /// Chooses whether Body goes into BodyHtml or BodyText in CreateMessage.
        /// </summary>
        public bool IsBodyHtml { get; set; }

        [ParameterContainer]
        public WebConnectInfo EmailConnection { get; set; }

        [Parameterize(SupportsInterpolation = true)]
        public FilePath AttachmentPath { get; set; }
        
        [Parameterize(SupportsInterpolation = true)]
        public FilePath AttachmentPath2 { get; set; }

        [Parameterize(SupportsInterpolation = true)]
        public FilePath AttachmentPath3 { get; set; }

        [Parameterize(SupportsInterpolation = true)]
        public FilePath AttachmentPath4 { get; set; }

        [Parameterize(SupportsInterpolation = true)]
        public FilePath AttachmentPath5 { get; set; }

        /// <summary>
        /// Base checks run only inside workflow documents, while connection checks always run and
        /// are reported under this item's Name.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            if (verifier.Document is WorkflowDocumentBase)
            {
                base.Verify(name, verifier);
            }

            var vContext = new VerificationContext();
            EmailConnection.Verify(vContext, -1, null);
            verifier.AddMessages(Name, vContext.Messages);
        }

        /// <summary>
        /// Selects an authenticator by protocol and refreshes the token held in
        /// EmailConnection.Authentication, whose AccessToken the OAuth2 login reads afterwards.
        /// </summary>
        public async Task RefreshToken()
        {
            var authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(EmailConnection.EmailProtocol, OAuth2AuthenticatorInfo);
            await authenticator.RequestRefreshTokenAsync(EmailConnection.Authentication);
        }

        /// <summary>
        /// Opens and logs in a password-based client. With an empty or whitespace password it
        /// connects without logging in.
        /// </summary>
        public RebexCore CreateSmtpConnection()
        {
            // RequireSSL selects implicit TLS here, so the port is expected to speak TLS from the
            // first byte.
            var sslMode = EmailConnection.RequireSSL ? SslMode.Implicit : SslMode.None;
            var client = new RebexCore();
            var logLevel = (LogLevel)EmailConnection.LogLevel;

            if (logLevel != LogLevel.Off)
            {
                client.LogWriter = EmailLogWriter.Instance;
                EmailLogWriter.SetLogLevel(logLevel);
            }
            
            // A blank password, including whitespace only, takes the no-login path, which is also
            // the only path that applies Timeout.
            if (string.IsNullOrWhiteSpace(EmailConnection.Password.Value))
            {
               return GetDefaultCredentialClient(client, sslMode);
            }
                      
            client.Connect(EmailConnection.Url, EmailConnection.Port, sslMode);
            client.Login(EmailConnection.UserName.Value, EmailConnection.Password.Value);

            return client;
        }
        
        /// <summary>
        /// Connects without authenticating; Timeout is assigned after Connect, so it governs later
        /// commands but not the connect itself.
        /// </summary>
        private RebexCore GetDefaultCredentialClient(RebexCore client, SslMode sslMode)
        {
            client.Connect(EmailConnection.Url, EmailConnection.Port, sslMode);
            client.Timeout = EmailConnection.Timeout;
            
            return client;
        }

        /// <summary>
        /// Connects to OAuth2AuthenticatorInfo.Url with implicit TLS, ignoring EmailConnection's
        /// Url, Port and RequireSSL. It then refreshes the token and logs in with the SASL XOAUTH2
        /// string. The refresh must finish before the string is built, or a stale AccessToken would
        /// be sent.
        /// </summary>
        public async Task<RebexCore> CreateSmtpOAuth2Connection()
        {
            try
            {
                var clientAuthentication = EmailConnection.Authentication;
                var client = new RebexCore();

                await client.ConnectAsync(OAuth2AuthenticatorInfo.Url, SslMode.Implicit).ConfigureAwait(false);
                await RefreshToken();

                // For user a@b and token T this yields "user=a@b", control-A, "auth=Bearer T",
                // then two control-A characters as terminator.
                string oauth2String = $"user={clientAuthentication.UserName.Value}\u0001auth=Bearer {clientAuthentication.AccessToken}\u0001\u0001";
                // ASCII encoding turns any non-ASCII character in the user name or token into '?'
                // before Base64 encoding.
                string saslStr = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(oauth2String));
                
                await client.LoginAsync(saslStr, SmtpAuthentication.OAuth20).ConfigureAwait(false);

                SmtpObject = client;
                return client;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// CC and BCC are set only when non-empty, and Body goes to exactly one of the text or HTML
        /// parts. Each non-blank attachment slot is first rewritten to a local path and then
        /// attached, so after this call those slot properties hold local paths instead of the cloud
        /// paths.
        /// </summary>
        public MailMessage CreateMessage()
        {
            var message = new MailMessage
            {
                From       = From,
                To         = To,
                Subject    = Subject,
            };

            if (! string.IsNullOrEmpty(CC))
            {
                message.CC = CC;
            }

            if (! string.IsNullOrEmpty(BCC))
            {
                message.Bcc = BCC;
            }

            if (! IsBodyHtml)
            {
                message.BodyText = Body;
            }
            else
            {
                message.BodyHtml = Body;
            }

            // The first slot uses the string overload; it writes the resolved path back into
            // AttachmentPath, so the next line attaches the resolved path as the other slots do.
            if (AttachmentPath != null && ! string.IsNullOrWhiteSpace(AttachmentPath.Path))
            {
                AddFileToAttachment(AttachmentPath.Path, Context?.DocumentContext);
                AddAttachmentPathToMessage(message, AttachmentPath);
            }

            if (AttachmentPath2 != null && ! string.IsNullOrWhiteSpace(AttachmentPath2.Path))
            {
                AddFileToAttachment(AttachmentPath2, Context?.DocumentContext);
                AddAttachmentPathToMessage(message, AttachmentPath2);
            }

            if (AttachmentPath3 != null && ! string.IsNullOrWhiteSpace(AttachmentPath3.Path))
            {
                AddFileToAttachment(AttachmentPath3, Context?.DocumentContext);
                AddAttachmentPathToMessage(message, AttachmentPath3);
            }

            if (AttachmentPath4 != null && ! string.IsNullOrWhiteSpace(AttachmentPath4.Path))
            {
                AddFileToAttachment(AttachmentPath4, Context?.DocumentContext);
                AddAttachmentPathToMessage(message, AttachmentPath4);
            }

            if (AttachmentPath5 != null && ! string.IsNullOrWhiteSpace(AttachmentPath5.Path))
            {
                AddFileToAttachment(AttachmentPath5, Context?.DocumentContext);
                AddAttachmentPathToMessage(message, AttachmentPath5);
            }

            return message;
        }

        /// <summary>
        /// Returns without change for a blank path or a null context, leaving the slot as it was.
        /// </summary>
        private void AddFileToAttachment(string filePath, FlowDocumentContext context)
        {
            if (string.IsNullOrWhiteSpace(filePath) || context == null)
            {
                return;
            }

            // The resolved path is always written into AttachmentPath, the first slot.
            AddFilePathToAttachments(GetLocalFilePath(filePath, context), updateUnc: true);
        }

        /// <summary>
        /// Rewrites the given slot in place, recomputing its UNC form from the resolved path.
        /// </summary>
        private void AddFileToAttachment(FilePath attachmentPath, FlowDocumentContext context)
        {
            if (string.IsNullOrWhiteSpace(attachmentPath?.Path) || context == null)
            {
                return;
            }

            attachmentPath.SetPath(GetLocalFilePath(attachmentPath.Path, context), updateUnc: true);
        }

        /// <summary>
        /// Non-cloud paths pass through unchanged; a cloud path is copied locally and the local
        /// Path is returned, falling back to UncPath when Path is blank.
        /// </summary>
        private string GetLocalFilePath(string filePath, FlowDocumentContext context)
        {
            if (!CloudPath.IsCloudPath(filePath))
            {
                return filePath;
            }

            var cloudFilePath = GetCloudFilePath(filePath, context);
            return !string.IsNullOrWhiteSpace(cloudFilePath.Path) ? cloudFilePath.Path : cloudFilePath.UncPath;
        }

        /// <summary>
        /// The extension of the original cloud path is passed along so the local copy keeps the
        /// same file type.
        /// </summary>
        private FilePath GetCloudFilePath(string filePath, FlowDocumentContext context)
        {
            var fileExtension = FilePath.GetFileExtension(filePath);
            var localPath     = CloudPath.GetLocalCopy(filePath, fileExtension, context);

            return new FilePath(localPath, updateUncPath: true);
        }

        /// <summary>
        /// Creates the first slot on demand so a resolved path can be stored even when none
        /// existed.
        /// </summary>
        private void AddFilePathToAttachments(string filePath, bool updateUnc) => (AttachmentPath ??= new FilePath()).SetPath(filePath, updateUnc);

        /// <summary>
        /// Uses the slot's ToString form; a null slot or a blank result adds nothing.
        /// </summary>
        private void AddAttachmentPathToMessage(MailMessage message, FilePath attachmentPath)
        {
            var path = attachmentPath?.ToString() ?? string.Empty;
            
            if (string.IsNullOrWhiteSpace(path)) return;
            
            message.Attachments.Add(new Attachment(path));
        }

        /// <summary>
        /// Dispatches on each key's element name and assigns the value to the matching field.
        /// String fields take the value through an 'as string' cast, so a non-string value stores
        /// null. Numeric fields are parsed from ToString, so both boxed ints and digit strings
        /// work, and a failed parse leaves the old value. Any unknown name throws, and keys handled
        /// before it stay applied.
        /// </summary>
        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
        {
            var sendEmailInbound = (WorkflowItemDataSendEmailInbound) mappedValue;
            foreach (var path in inboundMappedValues.Keys)
            {
                var value = inboundMappedValues[path] as string;
                switch (path.MetaElement.Name)
                {
                    case SendEmail.STR_From:
                        From = value;
                        break;
                    case SendEmail.STR_To:
                        To = value;
                        break;
                    case SendEmail.STR_CC:
                        CC = value;
                        break;
                    case SendEmail.STR_BCC:
                        BCC = value;
                        break;
                    case SendEmail.STR_Subject:
                        Subject = value;
                        break;
                    case SendEmail.STR_Body:
                        Body = value;
                        break;
                    case SendEmail.STR_AttachmentPath:
                        SetAttachmentPath(value);
                        break;
                    case SendEmail.STR_AttachmentPath2:
                        SetAttachmentPath2(value);
                        break;
                    case SendEmail.STR_AttachmentPath3:
                        SetAttachmentPath3(value);
                        break;
                    case SendEmail.STR_AttachmentPath4:
                        SetAttachmentPath4(value);
                        break;
                    case SendEmail.STR_AttachmentPath5:
                        SetAttachmentPath5(value);
                        break;
                    case SendEmail.STR_EmailProtocol:
                        // The parse ignores case, so "smtp" and "SMTP" select the same protocol;
                        // an unparseable value is ignored.
                        if (inboundMappedValues[path] != null && Enum.TryParse(inboundMappedValues[path].ToString(), true, out EmailProtocol emailProtocol))
                        {
                            EmailConnection.EmailProtocol = emailProtocol;
                        }

                        break;
                    case SendEmail.STR_Url:
                        EmailConnection.Url = value;
                        break;
                    case SendEmail.STR_Username:
                        // A fresh EncryptedString replaces the old object rather than changing its
                        // Value.
                        EmailConnection.UserName = new EncryptedString() {Value = value};
                        break;
                    case SendEmail.STR_Password:
                        EmailConnection.Password = new EncryptedString() {Value = value};
                        break;
                    case SendEmail.STR_Port:
                        if (inboundMappedValues[path] != null && int.TryParse(inboundMappedValues[path].ToString(), out int emailPort))
                        {
                            EmailConnection.Port = emailPort;
                        }

                        break;
                    case SendEmail.STR_Timeout:
                        if (inboundMappedValues[path] != null && int.TryParse(inboundMappedValues[path].ToString(), out int emailTimeout))
                        {
                            EmailConnection.Timeout = emailTimeout;
                        }

                        break;
                    case SendEmail.STR_RetryCount:
                        if (inboundMappedValues[path] != null && int.TryParse(inboundMappedValues[path].ToString(), out int emailretryCount))
                        {
                            EmailConnection.RetryCount = emailretryCount;
                        }

                        break;
                    case SendEmail.STR_RequireSSL:
                        // Convert.ToBoolean returns false for null and parses "true"/"false"
                        // strings; any other string throws FormatException.
                        EmailConnection.RequireSSL = Convert.ToBoolean(inboundMappedValues[path]);
                        break;
                    default:
                        throw new TransferException(string.Format(Localization.Localizable.Messages.InvalidMappedPathP0.Text, path), Name);
                }
            }
        }

        /// <summary>
        /// Stores the context so CreateMessage can resolve cloud attachment paths, then hands this
        /// item to the processor.
        /// </summary>
        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            Context = context;
            return new SendEMailProcessor(context, this);
        }

        /// <summary>
        /// Also serves as DisplayText, joining connection, sender and recipient with semicolons.
        /// </summary>
        public override string ToString()
        {
            return $"{EmailConnection};{From};{To}";
        }

        /// <summary>
        /// Each SetAttachmentPathN creates its slot if missing and sets the path with its UNC form
        /// updated.
        /// </summary>
        private void SetAttachmentPath(string value)
        {
            AttachmentPath ??= new FilePath();
            AttachmentPath.SetPath(value, updateUnc: true);
        }
        
        private void SetAttachmentPath2(string value)
        {
            AttachmentPath2 ??= new FilePath();
            AttachmentPath2.SetPath(value, updateUnc: true);
        }

        private void SetAttachmentPath3(string value)
        {
            AttachmentPath3 ??= new FilePath();
            AttachmentPath3.SetPath(value, updateUnc: true);
        }

        private void SetAttachmentPath4(string value)
        {
            AttachmentPath4 ??= new FilePath();
            AttachmentPath4.SetPath(value, updateUnc: true);
        }

        private void SetAttachmentPath5(string value)
        {
            AttachmentPath5 ??= new FilePath();
            AttachmentPath5.SetPath(value, updateUnc: true);
        }
        
        
        /// <summary>
        /// Produces a JSON schema of SendEmailActionState, the same shape that GetState returns and
        /// SetState accepts.
        /// </summary>
        public virtual string GetSchemaForAction()
        {
            var schema = NJsonSchema.JsonSchema.FromType<SendEmailActionState>();
            return schema.ToJson();
        }

        /// <summary>
        /// The snapshot holds only the first attachment slot, as its UncPath, and leaves out the
        /// password. EmailConnection.UserName is dereferenced, so it must be non-null.
        /// </summary>
        public virtual object GetState()
        {
            return new SendEmailActionState
            {
                From = this.From,
                To = this.To,
                CC = this.CC,
                BCC = this.BCC,
                Subject = this.Subject,
                Body = this.Body,
                IsBodyHtml = this.IsBodyHtml,
                AttachmentPath = this.AttachmentPath?.UncPath,
                EmailConnection = new EmailConnectionState
                {
                    Url = this.EmailConnection.Url,
                    Port = this.EmailConnection.Port,
                    UserName = this.EmailConnection.UserName.Value,
                    RequireSSL = this.EmailConnection.RequireSSL,
                    Timeout = this.EmailConnection.Timeout,
                    RetryCount = this.EmailConnection.RetryCount,
                    EmailProtocol = this.EmailConnection.EmailProtocol.ToString()
                }
            };
        }

        /// <summary>
        /// Applies a JSON state onto this item and reports the outcome instead of throwing. Blank
        /// input or JSON "null" yields a ValidationError failure. Any JSON property not on
        /// SendEmailActionState makes deserialization throw, which the catch turns into a
        /// DeserializationError failure.
        /// </summary>
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                var deserializerSettings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Error
                };
                
                SendEmailActionState? sendEmailState = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    sendEmailState = JsonConvert.DeserializeObject<SendEmailActionState>(state, deserializerSettings);
                }
                
                if (sendEmailState == null)
                {
                    var errorDetails = "State object is null or could not be deserialized";
                    return McpSetStateResponse.CreateFailure(
                        new Wool.Error("ValidationError", 
                            $"SetState failed: The provided state is null or invalid.", 
                            errorDetails),
                        McpStateErrorType.Schema);
                }

                var originalState = GetState();
                
                // Apply values directly to properties
                this.From = sendEmailState.From ?? string.Empty;
                this.To = sendEmailState.To ?? string.Empty;
                this.CC = sendEmailState.CC ?? string.Empty;
                this.BCC = sendEmailState.BCC ?? string.Empty;
                this.Subject = sendEmailState.Subject ?? string.Empty;
                this.Body = sendEmailState.Body ?? string.Empty;
                this.IsBodyHtml = sendEmailState.IsBodyHtml;
                
                // Update attachment path
                if (!string.IsNullOrEmpty(sendEmailState.AttachmentPath))
                {
                    this.AttachmentPath = this.AttachmentPath ?? new FilePath();
                    this.AttachmentPath.SetPath(sendEmailState.AttachmentPath, true);
                }
                
                // Update email connection settings
                if (sendEmailState.EmailConnection != null)
                {
                    this.EmailConnection.Url = sendEmailState.EmailConnection.Url ?? string.Empty;
                    this.EmailConnection.Port = sendEmailState.EmailConnection.Port;
                    this.EmailConnection.UserName = new EncryptedString { Value = sendEmailState.EmailConnection.UserName ?? string.Empty };
                    this.EmailConnection.RequireSSL = sendEmailState.EmailConnection.RequireSSL;
                    this.EmailConnection.Timeout = sendEmailState.EmailConnection.Timeout;
                    this.EmailConnection.RetryCount = sendEmailState.EmailConnection.RetryCount;
                    
                    // An absent or unrecognized protocol name keeps the current protocol.
                    if (!string.IsNullOrEmpty(sendEmailState.EmailConnection.EmailProtocol) && 
                        Enum.TryParse(sendEmailState.EmailConnection.EmailProtocol, true, out EmailProtocol protocol))
                    {
                        this.EmailConnection.EmailProtocol = protocol;
                    }
                }

                return McpSetStateResponse.CreateSuccess();
            }
            catch (Exception ex)
            {
                return McpSetStateResponse.CreateFailure(new Wool.Error("DeserializationError", $"SetState failed: The provided state does not follow the required schema. {ex.Message}", ex.ToString()), McpStateErrorType.Schema);
            }
        }
    }

    /// <summary>
    /// JSON shape exchanged by GetState and SetState; unknown properties are rejected when SetState
    /// deserializes it.
    /// </summary>
    public class SendEmailActionState
    {
        public string From { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsBodyHtml { get; set; }
        public string AttachmentPath { get; set; }
        public EmailConnectionState EmailConnection { get; set; }
    }

    /// <summary>
    /// Connection part of the JSON state, with no password field, so SetState cannot change the
    /// password.
    /// </summary>
    public class EmailConnectionState
    {
        public string Url { get; set; }
        public int Port { get; set; }
        public string UserName { get; set; }
        public bool RequireSSL { get; set; }
        public int Timeout { get; set; }
        public int RetryCount { get; set; }
        public string EmailProtocol { get; set; }
    }
}
