/*
 * Holds the design-time settings for email, file-drop and message-queue dataflow sources, along
 * with the readers and event processor they create at run time. Each source exposes metadata that
 * describes its records, plus a CreateProcessor or CreateEventListener factory. The email source
 * picks an IMAP or POP3 reader, or a set reader in transformation mode, and it also opens the
 * server connections those readers use. The shared reader base flattens message headers into
 * deduplicated text. File-drop sources feed a polling processor that queues files reported by a
 * monitor and raises one record for each file once its drop is complete.
 */
using Rebex;
using Rebex.Mail;
using Rebex.Mime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Rebex.Mime.Headers;
using Rebex.Net;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowItemDataSourceEmailBase : DataflowItemDataSource, IHasWebInfo, ICreatesEventListener, ISupportInboundOauth2Connection
    {
        /// <summary>
        /// Backing store for EmailConnection; ResetEmailConnection sets it to null, and the
        /// constructor fills it.
        /// </summary>
        private WebConnectInfo _EmailConnection;
        private NetMetaObject _Meta;

        [XmlIgnore]
        public DateTime? LastCheck;
        private NetMetaObject _TransformationMeta;

        /// <summary>
        /// Supplies the server Url for the OAuth2 IMAP connection and is passed to the
        /// authenticator factory when the token is refreshed.
        /// </summary>
        public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; } = new OAuth2AutheticatorInfoBase();

        [Parameterize(55)]
        public bool ReadUnreadOnly { get; set; } = true;

        [Parameterize(57)]
        public bool MarkEmailAsRead { get; set; } = true;

        public Pop3GetType Pop3GetTypeSetting { get; set; } = Pop3GetType.Full;

        /// <summary>
        /// Defaults are port 25 and the "Inbox" folder, and AttachmentsFolderPath is set to a
        /// non-null FilePath so that FilePaths can include it.
        /// </summary>
        public DataflowItemDataSourceEmailBase()
        {
            EmailConnection = new WebConnectInfo() { Port = 25 };
            EmailFolder = "Inbox";
            AttachmentsFolderPath = new FilePath();
        }

        [Parameterize(26)]
        public string EmailFolder
        {
            get;
            set;
        }

        [XmlIgnore]
        public virtual WebConnectInfo EmailConnection
        {
            get => _EmailConnection;
            set => _EmailConnection = value;
        }

        public AuthenticationMode AuthMode { get; set; }

        /// <summary>
        /// Reads and writes go straight through EmailConnection, so the property needs a non-null
        /// connection, for example after ResetEmailConnection.
        /// </summary>
        public EmailProtocol Protocol
        {
            get => EmailConnection.EmailProtocol;
            set => EmailConnection.EmailProtocol = value;
        }

        public bool IsMailMessageReader { get; set; }

        [Parameterize(47)]
        public string FromFilter { get; set; }

        [Parameterize(49)]
        public string SubjectFilter { get; set; }

        public string Body { get; set; }

        [Parameterize(53)]
        public FilePath AttachmentsFolderPath { get; set; }

        [Parameterize(54)]
        public bool DownloadAttachments { get; set; }

        public bool IgnoreMailAlreadyPresent { get; set; }

        /// <summary>
        /// Built lazily from IncomingEmailMessage under the current Name and cached; ActionModified
        /// and OnRenamed clear the cache so the next read rebuilds it.
        /// </summary>
        internal NetMetaObject Meta
        {
            get
            {
                return _Meta ?? (_Meta =
                    NetMetaCache.GetMeta(typeof(IncomingEmailMessage), Name));
            }
        }

        /// <summary>
        /// POP3 only protocol property to delete messages once they are read
        /// </summary>
        public bool Pop3DeleteAfterReading { get; set; }

        public string SequenceNum { get; set; }

        public string EmailId { get; set; }

        public string EmailFilePath { get; set; }

        /// <summary>
        /// Outside transformation mode the protocol decides between the IMAP and POP3 readers, and
        /// in transformation mode the set reader handles it.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (!IsTransformation)
            {
                return EmailReaderBase.Create(this, context);
            }

            return new EmailSetReader(this, context);                       
        }

        public IProcessor CreateEventListener()
        {
            return new ReaderEventProcessor(this, null, 30);
        }
        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Email;

        public WebConnectInfo WebInfo
        {
            get => EmailConnection;
            set => EmailConnection = value;
        }

        public EventListenerType EventListenerType => EventListenerType.Email;
        public long ListenerId { get; set; }

        /// <summary>
        /// Adds the attachments folder to the base paths, so consumers of FilePaths also see where
        /// attachments are saved.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths =>
            base.FilePaths.Concat(new[] { AttachmentsFolderPath });

        protected void ResetEmailConnection() => _EmailConnection = null;

        public Imap CreateImapConnection()
        {
            // RequireSSL chooses implicit TLS from the start of the connection; otherwise the
            // connection is plain.
            var sslMode = EmailConnection.RequireSSL ? SslMode.Implicit : SslMode.None;
            var imap = new Imap();
            var logLevel = EmailConnection.LogLevel;
            // The shared email log writer is attached only when logging is on, and setting its
            // level affects every connection that uses that writer.
            if (EmailConnection.LogLevel != LoggingLevel.Off)
            {
                imap.LogWriter = EmailLogWriter.Instance;
                EmailLogWriter.SetLogLevel((LogLevel)logLevel);
            }
            imap.Connect(EmailConnection.Url, EmailConnection.Port, sslMode);
            // AuthMode is cast numerically, so its enum values must match ImapAuthentication for
            // the intended mechanism to be chosen.
            imap.Login(EmailConnection.UserName.Value, EmailConnection.Password.Value, (ImapAuthentication)AuthMode);
            // The client is returned connected and logged in, and nothing here disconnects it, so
            // the caller owns it.
            return imap;
        }

        /// <summary>
        /// OAuth2 IMAP login always uses implicit TLS and the authenticator Url, not the
        /// connection's Url and Port.
        /// </summary>
        public async Task<Imap> CreateImapOAuth2Connection()
        {
            var authenticator = EmailConnection.Authentication;
            var imap = new Imap();
            await imap.ConnectAsync(OAuth2AuthenticatorInfo.Url, SslMode.Implicit).ConfigureAwait(false);
            // The token is refreshed after connecting but before the credential string is built,
            // so the string uses the AccessToken left by the refresh.
            await RefreshToken();
            // Builds the XOAUTH2 initial response: "user=" plus the name, a \x01 separator,
            // "auth=Bearer " plus the token, and two closing \x01 characters.
            var user = string.Format("user={0}{1}auth=Bearer {2}{1}{1}", authenticator.UserName.Value, '\x01', authenticator.AccessToken);
            // The response is ASCII-encoded and then Base64-encoded before it is sent with the
            // XOAuth2 mechanism.
            var encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(user));
            await imap.LoginAsync(encoded, ImapAuthentication.XOAuth2).ConfigureAwait(false);
            return imap;
        }

        /// <summary>
        /// Mirrors CreateImapConnection for POP3, including the SSL choice, logging and the numeric
        /// AuthMode cast, this time to Pop3Authentication.
        /// </summary>
        public Pop3 CreateAndOpenPop3Connection()
        {
            var sslMode = EmailConnection.RequireSSL ? SslMode.Implicit : SslMode.None;
            var pop3 = new Pop3();
            var logLevel = EmailConnection.LogLevel;
            if (EmailConnection.LogLevel != LoggingLevel.Off)
            {
                pop3.LogWriter = EmailLogWriter.Instance;
                EmailLogWriter.SetLogLevel((LogLevel)logLevel);
            }
            pop3.Connect(EmailConnection.Url, EmailConnection.Port, sslMode);
            pop3.Login(EmailConnection.UserName.Value, EmailConnection.Password.Value, (Pop3Authentication)AuthMode);
            return pop3;
        }

        /// <summary>
        /// The authenticator is chosen by Protocol, and it updates the token data held in
        /// EmailConnection.Authentication.
        /// </summary>
        public async Task RefreshToken()
        {
            var authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(Protocol, OAuth2AuthenticatorInfo);
            await authenticator.RequestRefreshTokenAsync(EmailConnection.Authentication);
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);

            // Clears the cached metadata so that edits to the action are reflected the next time
            // Meta is read.
            _Meta = null;
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // Meta is keyed by Name, so a rename must drop the cached object.
            _Meta = null;
        }

        /// <summary>
        /// Only transformation mode takes input; a plain email source has no inbound metadata.
        /// </summary>
        public override IMetaObject InboundMeta => IsTransformation ? TransformationMeta : null;

        public override IMetaObject OutboundMeta => IsTransformation ? TransformationMeta : Meta;

        public override IMetaObject DisplayMeta => IsTransformation ? TransformationMeta : Meta;

        /// <summary>
        /// Built on first read and then reused; ActionModified and OnRenamed do not clear it.
        /// </summary>
        private NetMetaObject TransformationMeta
        {
            get
            {
                if (_TransformationMeta is null)
                {
                    BuildTransformationMeta();
                }

                return _TransformationMeta;
            }
        }

        /// <summary>
        /// The result is a container named after the source that references two objects: an "Input"
        /// object for the fields that select a message and an "Output" object shaped like
        /// IncomingEmailMessage.
        /// </summary>
        private void BuildTransformationMeta()
        {
            _TransformationMeta = new NetMetaObject() { Name = Name };

            var emailFilePathMetaObject = new NetMetaObject() { Name = "Input" };
            // CanRead false marks the three input fields (sequence number, message id, file path)
            // as values written into the source rather than read out of it.
            emailFilePathMetaObject.Elements.Add(new NetMetaElement(typeof(string), Strings.SequenceNum) { DataType = DataType.String, CanRead = false });
            emailFilePathMetaObject.Elements.Add(new NetMetaElement(typeof(string), Strings.MessageId) { DataType = DataType.String, CanRead = false });
            emailFilePathMetaObject.Elements.Add(new NetMetaElement(typeof(string), Strings.EmailFilePath) { DataType = DataType.String, CanRead = false });
            _TransformationMeta.Referenced.Add(emailFilePathMetaObject);


            var metaObject = NetMetaCache.GetMeta(typeof(IncomingEmailMessage), "Output");
            metaObject.SetElementWriteFlag(false, true);

            _TransformationMeta.Referenced.Add(metaObject);
        }

        /// <summary>
        /// In transformation mode a single metadata object serves both directions, matching
        /// InboundMeta and OutboundMeta returning the same object.
        /// </summary>
        protected override MetaUsage SingleMetaUsage => IsTransformation ? MetaUsage.Both : base.SingleMetaUsage;
    }

    /// <summary>
    /// File-drop source that is driven only by its event listener.
    /// </summary>
    [FlowTemplateName("FileDrop")]
    public class DataflowItemDataSourcetFileDrop : DataflowItemDataSource, IFileDropSchedule, ICreatesEventListener,
        ISupportsEventListener
    {
        [Parameterize(18)]
        public FilePath DirectoryToWatch { get; set; } = new FilePath();

        public DataflowItemDataSourcetFileDrop()
        {
            // The layout matches FileInfoProcessor, so the records raised by
            // FileDropEventProcessor through FileInfoProcessor.CreateRecord fit this source's
            // layout.
            Layout = FileInfoProcessor.Layout;
        }

        public string CreatedBy { get; set; }

        [XmlIgnore]
        public IFileContext FileContext { get; set; }
        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.FileDrop;
        public EventListenerType EventListenerType => EventListenerType.FileDrop;

        public long ListenerId { get; set; }

        /// <summary>
        /// The schedule interface sees the watched directory as its UNC path string rather than as
        /// a FilePath.
        /// </summary>
        string IFileDropSchedule.DirectoryToWatch => DirectoryToWatch.UncPath;

        public string Filter { get; set; }

        public bool IncludeSubdirectories { get; set; }

        public bool WatchSubmission { get; set; }

        public int PollingIntervalInSeconds { get; set; }

        public bool UsePolling { get; set; }

        public IProcessor CreateEventListener() => new FileDropEventProcessor(this);
        
        /// <summary>
        /// Returns no processor; records come from CreateEventListener instead.
        /// </summary>
        public override IProcessor CreateProcessor(DataflowRuntimeContext context) => null;
    }

    [Serializable]
    public class EmailAttachment
    {
        public string DisplayName { get; set; }
        public string LocalFilePath { get; set; }
        public string ContentId { get; set; }
        public string ContentType { get; set; }
        public string ContentDisposition { get; set; }
    }

    [FlowTemplateName("MQSource")]
    public class DataflowItemDataSourceMq : DataflowItemDataSource, IHasVirtualModelEntityType
    {
        private const string STR_Channel = "Channel";
        private NetMetaObject _Meta;
        /// <summary>
        /// Message-queue sources can take any role except Transformation.
        /// </summary>
        public override bool IsActionRoleAllowed(FlowActionRole role) => role != FlowActionRole.Transformation;

        [Parameterize(20)]
        public string Channel
        {
            // The getter tolerates a null MqInfo, but the setter requires MqInfo to be non-null.
            get => MqInfo?.Channel;
            set => MqInfo.Channel = value;
        }
        /// <summary>
        /// Renames the cached metadata in place instead of discarding it, and does nothing if Meta
        /// has not been built yet.
        /// </summary>
        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            if (_Meta != null)
                _Meta.Name = newName;
        }

        public override IMetaObject OutboundMeta => Meta;

        public override IMetaObject DisplayMeta => Meta;

        [XmlIgnore]
        internal NetMetaObject Meta
        {
            get
            {
                return _Meta ?? (_Meta =
                    NetMetaCache.GetMeta(typeof(MqMessage), Name));
            }
        }

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.MessageQueue;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
            => new MqReader(this, context);

        public MqInfo MqInfo { get; set; } = new MqInfo();
        public DataflowItemDataSourceMq()
        {
        }
    }

    /// <summary>
    /// Process-wide holder for one file log writer, created on first use in the system file folder
    /// as email.log.
    /// </summary>
    public static class EmailLogWriter
    {
        private static FileLogWriter _Instance;

        public static FileLogWriter Instance
        {
            get
            {
                if (_Instance is null)
                {
                    _Instance = new FileLogWriter((new FilePath(FilePath.Combine(JaldaLinContext.Paths.SystemFilePath, "email.log"))).UncPath);
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Touching Instance here creates the writer if needed, and the level it sets is shared by
        /// every connection that logs.
        /// </summary>
        public static void SetLogLevel(LogLevel level) => Instance.Level = level;
    }

    [Serializable]
    public class EmailMessage
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Headers { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new message has no null attachment collection.
        /// </summary>
        public List<EmailAttachment> Attachments = new List<EmailAttachment>();
    }

    /// <summary>
    /// Base class for the email readers, holding header formatting constants and the protocol-based
    /// factory.
    /// </summary>
    internal abstract class EmailReaderBase : BaseReader
    {
        protected const string KeyValueSeparator = " = ";
        protected const string Html = "Html";
        protected const string Text = "Plaintext";
        public EmailReaderBase(DataflowItemDataSourceEmailBase newMail, DataflowRuntimeContext context)
            : base(newMail.Layout, context)
        {
        }

        /// <summary>
        /// Any protocol other than Imap gets the POP3 reader.
        /// </summary>
        public static EmailReaderBase Create(DataflowItemDataSourceEmailBase email, DataflowRuntimeContext context)
        {
            if (email.Protocol == EmailProtocol.Imap)
            {
                return new EmailReaderImap(email, context);
            }
            else
            {
                return new EmailReaderPop3(email, context);
            }
        }

        /// <summary>
        /// We need to remove duplicate email fields as the older Email Reader didn't check for duplicates 
        /// we store email fields in a HashSet and compare with it to remove duplicates
        /// </summary>
        /// <param name="mailMessage">MailMessage object containing email metadata like headers and fields</param>
        /// <param name="fetchedHeaders">MimeHeaderCollection object containing additional email headers</param>
        public string GetEmailHeaders(MailMessage mailMessage, MimeHeaderCollection fetchedHeaders = null)
        {
            var messageHeadersBuilder = new StringBuilder();
            // Entries are compared ignoring case, so "Subject = Hi" and "subject = hi" count as
            // the same header.
            var seenHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Message headers are processed first, so when the fetched collection repeats one of
            // them, the copy from the message is the one kept and the original order is preserved.
            AppendMimeHeadersToString(mailMessage.Headers);
            AppendMimeHeadersToString(fetchedHeaders);

            return messageHeadersBuilder.ToString();

            void AppendMimeHeadersToString(MimeHeaderCollection headers)
            {
                // A null collection adds nothing, which lets fetchedHeaders be omitted.
                if (headers is null)
                    return;

                foreach (var header in headers)
                {
                    var headerValue = header.Value?.ToString();

                    if (!string.IsNullOrWhiteSpace(header.Name) &&
                        !string.IsNullOrWhiteSpace(headerValue))
                    {
                        // Runs of whitespace collapse to one space only for the duplicate check,
                        // so "X = a\r\n  b" and "X = a b" match.
                        var normalizedHeader = System.Text.RegularExpressions.Regex.Replace(
                            (header.Name + KeyValueSeparator + headerValue), @"\s+", " ");

                        if (seenHeaders.Add(normalizedHeader))
                        {
                            // The kept line uses the raw value, not the normalized one, and ends
                            // with "\n"; headers with a blank name or blank value are dropped
                            // entirely.
                            messageHeadersBuilder.Append((header.Name + KeyValueSeparator + headerValue + "\n"));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a record from a saved message file instead of from a server, which is why Open and
    /// OnClose have nothing to do.
    /// </summary>
    internal class EmailReaderMailMessage : EmailReaderImap
    {
        public EmailReaderMailMessage(DataflowItemDataSourceEmailBase newMail, DataflowRuntimeContext context) : base(newMail, context) { }

        protected override RecordObject ReadNextRecord()
        {
            // Outside transformation mode this reader produces no records.
            if (NewMail.IsTransformation)
            {
                return HandleTransformation();
            }
            return null;
        }

        protected override RecordObject HandleTransformation()
        {
            if (NewMail.EmailFilePath != null)
            {
                var record = FetchAndBuildRecordByMailMessage(NewMail.EmailFilePath);
                // Clearing the path makes the next call return null, so each supplied path yields
                // exactly one record.
                NewMail.EmailFilePath = null;
                return record;
            }

            return null;
        }

        private RecordObject FetchAndBuildRecordByMailMessage(string emailFilePath)
        {
            try
            {
                MailMessage mailMessage = new();
                mailMessage.Load(emailFilePath);
                var body = GetMessageBody(mailMessage);
                var record = BuildRecord(mailMessage, body);
                return record;
            }
            catch (Exception ex)
            {
                // Any load or build failure is rethrown wrapped in TransferException, with the
                // original exception kept inside it.
                throw new TransferException(ex);
            }
        }

        public override void Open()
        {
        }

        protected override void OnClose()
        {
        }

    }

    /// <summary>
    /// Listener that gathers newly created files from a file-system monitor and raises one FileInfo
    /// record for each file once its drop is complete.
    /// </summary>
    internal class FileDropEventProcessor : PollingEventProcessorBase
    {
        private readonly DataflowItemDataSourcetFileDrop FileDrop;
        private IFileArrivalMonitor Monitor;

        /// <summary>
        /// Keyed by full path, so a second create event for a path already pending is ignored.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, Scheduler.PendingFile> PendingFiles = new();

        /// <summary>
        /// The base interval is PollingIntervalInSeconds when UsePolling is set and 5 otherwise;
        /// for example, UsePolling false with 60 seconds configured still checks every 5.
        /// </summary>
        public FileDropEventProcessor(DataflowItemDataSourcetFileDrop fileDrop)
            : base(fileDrop, fileDrop.UsePolling ? fileDrop.PollingIntervalInSeconds : 5)
        {
            FileDrop = fileDrop;
        }

        protected override void OnInitialize()
        {
            try
            {
                Monitor = Scheduler.ScheduleFileSystemMonitorFactory.CreateMonitor(null, FileDrop);

                // Created events are handled only when the monitor is an IFileSystemMonitor; other
                // monitor types only report errors here.
                if (Monitor is IFileSystemMonitor systemMonitor)
                {
                    systemMonitor.Created += Monitor_Created;
                }

                Monitor.Error += Monitor_Error;

                // Events are enabled only after both handlers are attached, and the base
                // initialization runs last, once the monitor is live.
                Monitor.EnableRaisingEvents = true;

                base.OnInitialize();
            }

            catch (Exception e)
            {
                // Setup failures are reported through RaiseUnhandledException instead of escaping
                // to the caller.
                RaiseUnhandledException(e);
            }
        }

        private void Monitor_Error(object sender, ErrorEventArgs e)
        {
            RaiseUnhandledException(new ErrorInfo(e.GetException()));
        }

        private void Monitor_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                PendingFiles.TryAdd(e.FullPath, new Scheduler.PendingFile(e.FullPath));
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        protected override void OnClose()
        {
            try
            {
                base.OnClose();

                if (Monitor == null)
                    return;

                // New arrivals stop before draining, so the pending set can only shrink during the
                // loop below.
                Monitor.EnableRaisingEvents = false;

                // Blocks the closing thread and rechecks every 5 seconds until every pending file
                // has been raised or the set is cleared by termination.
                while (PendingFiles.Count > 0)
                {
                    RaiseCompletions();
                    System.Threading.Thread.Sleep(5000);
                }

                Monitor = null;
            }

            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        protected override void Poll(DateTime signalTime)
        {
            // An empty queue skips the completion scan entirely.
            if (PendingFiles.Count == 0)
                return; // No files being watched


            RaiseCompletions();
        }

        private void RaiseCompletions()
        {
            try
            {
                // When terminating, pending files are discarded without being raised, so the loop
                // below finds nothing.
                if (IsTerminating)
                {
                    PendingFiles.Clear();
                }

                // Only files whose drop is reported complete are raised; the others stay queued
                // for a later poll.
                foreach (var pendingFile in PendingFiles.Values.Where(pendingFile => pendingFile.IsFileDropComplete))
                {
                    // TryRemove lets only one caller raise a given file when Poll and OnClose
                    // overlap.
                    if (PendingFiles.TryRemove(pendingFile.FilePath, out var removedFile))
                    {
                        var file = FilePath.GetFileInfo(removedFile.FilePath);

                        // The record is built from the file's current info at the moment it is
                        // raised, not when it was first detected.
                        var record = FileInfoProcessor.CreateRecord(file);
                        RaiseEventOccurred(record);
                    }
                }
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }
    }
}
