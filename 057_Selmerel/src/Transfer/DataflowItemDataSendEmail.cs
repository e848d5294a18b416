/*
 * Sends one email per record. The item data holds addresses, subject, body, up to five attachment
 * paths and connection settings. SendEMailProcessor opens one SMTP client in OnInitialize and
 * sends with it in Process. The client logs in either with user name and password or, when OAuth2
 * is enabled, with a refreshed bearer token over XOAUTH2. Message fields are read from each
 * inbound record by element name; Success and ErrorMessage are written back to the record, and
 * OnClose disposes the client.
 */
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Rebex.Net;

namespace Selmerel.Transfer
{
    [FlowTemplateName("DfSendMail")]
    public class DataflowItemDataSendEmail : DataflowItemDataTaskBase, IFlowItemDataSendEmail,
        ISupportSmtpOAuth2Connection, ISupportOauth2Connection
    {
        public string From { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsBodyHtml { get; set; }

        [XmlIgnore]
        public Smtp SmtpObject { get; set; } = new();

        [ParameterContainer(27)]
        public WebConnectInfo EmailConnection { get; set; } = new WebConnectInfo();

        public OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; } = new OAuth2AutheticatorInfoBase();

        public FilePath AttachmentPath { get; set; } = new FilePath();

        public FilePath AttachmentPath2 { get; set; } = new FilePath();
        public FilePath AttachmentPath3 { get; set; } = new FilePath();
        public FilePath AttachmentPath4 { get; set; } = new FilePath();
        public FilePath AttachmentPath5 { get; set; } = new FilePath();

        public override IEnumerable<FilePath> FilePaths
        {
            // Appends the five attachment paths to the base paths, skipping any that are null.
            get
                => base.FilePaths.Concat(
                    new[] { AttachmentPath,
                            AttachmentPath2, AttachmentPath3, AttachmentPath4, AttachmentPath5 }
                        .Where(fp => fp != null));
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
            => new SendEMailProcessor(context, this);

        protected override MetaObject BuildMetaWithDefaults()
        {
            // Element names come from nameof on the properties, which is how CreateMessage finds
            // them again; attachment defaults use each path's UNC form. Success and ErrorMessage
            // are read-only outputs that the processor fills in.
            var meta = new MetaObject() { Name = this.Name };
            meta.AddElement(nameof(From), DataType.String, this.From);
            meta.AddElement(nameof(To), DataType.String, this.To);
            meta.AddElement(nameof(CC), DataType.String, this.CC);
            meta.AddElement(nameof(BCC), DataType.String, this.BCC);
            meta.AddElement(nameof(Subject), DataType.String, this.Subject);
            meta.AddElement(nameof(Body), DataType.String, this.Body);
            meta.AddElement(nameof(AttachmentPath), DataType.String, this.AttachmentPath.UncPath);
            meta.AddElement(nameof(AttachmentPath2), DataType.String, this.AttachmentPath2.UncPath);
            meta.AddElement(nameof(AttachmentPath3), DataType.String, this.AttachmentPath3.UncPath);
            meta.AddElement(nameof(AttachmentPath4), DataType.String, this.AttachmentPath4.UncPath);
            meta.AddElement(nameof(AttachmentPath5), DataType.String, this.AttachmentPath5.UncPath);
            meta.AddReadOnlyElement("Success", DataType.Boolean);
            meta.AddReadOnlyElement("ErrorMessage", DataType.String);
            return meta;
        }

        public Smtp CreateSmtpConnection()
        {
            // Uses explicit TLS only when RequireSSL is set. The shared log writer is attached
            // unless the level is the off value; then the client connects and logs in with the
            // stored user name and password, and failures propagate to the caller.
            var sslMode = EmailConnection.RequireSSL ? SslMode.Explicit : SslMode.None;

            var client = new Smtp();

            var logLevel = EmailConnection.LogLevel;

            // instead of enum value Off which equals to zero, we used an Explicit value equal to int.MaxValue
            if ((int)EmailConnection.LogLevel != int.MaxValue)
            {
                client.LogWriter = Dataflow.EmailLogWriter.Instance;
                Dataflow.EmailLogWriter.SetLogLevel((Rebex.LogLevel)logLevel);
            }

            client.Connect(EmailConnection.Url, EmailConnection.Port, sslMode);
            client.Login(EmailConnection.UserName.Value, EmailConnection.Password.Value);

            return client;
        }

        public async Task RefreshToken()
        {
            // Picks an authenticator by the connection's email protocol and asks it to refresh the
            // token held in EmailConnection.Authentication.
            var authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(EmailConnection.EmailProtocol,
                OAuth2AuthenticatorInfo);

            await authenticator.RequestRefreshTokenAsync(EmailConnection.Authentication);
        }

        public async Task<Smtp> CreateSmtpOAuth2Connection()
        {
            // Connects with implicit TLS to OAuth2AuthenticatorInfo.Url, refreshes the token, then
            // logs in with XOAUTH2. The payload is "user=name", a 0x01 separator, "auth=Bearer
            // token" and two 0x01 characters, ASCII-encoded and then Base64. The new client is
            // also kept in SmtpObject.
            var authentication = EmailConnection.Authentication;
            var client         = new Smtp();
            await client.ConnectAsync(OAuth2AuthenticatorInfo.Url, SslMode.Implicit).ConfigureAwait(false);
            await RefreshToken();

            var oauth = $"user={authentication.UserName.Value}\u0001auth=Bearer {authentication.AccessToken}\u0001\u0001";

            string oauthBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(oauth));
            await client.LoginAsync(oauthBase64, SmtpAuthentication.XOAuth2).ConfigureAwait(false);
            SmtpObject = client;
            return client;
        }
    }

    internal class SendEMailProcessor : SingleProcessorBase
    {
        private readonly DataflowItemDataSendEmail ItemData;
        /// <summary>
        /// Stays null until OnInitialize succeeds; Process sends through it.
        /// </summary>
        private          Smtp?                     Client;

        public SendEMailProcessor(DataflowRuntimeContext context, DataflowItemDataSendEmail data) : base(data.Name)
        {
            ItemData = data;
            Context  = context;
        }

        protected override void OnInitialize()
        {
            // Any connect failure is rethrown as TransferException carrying only the message, so
            // the original exception type and stack trace are not kept.
            try
            {
                Client = CreateAndConnectClient();
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message);
            }
        }

        public Smtp CreateAndConnectClient()
        {
            // For OAuth2, the async connect runs on a thread-pool task and this method blocks
            // until it ends. A failure there surfaces from Wait as AggregateException, whose
            // message OnInitialize then wraps.
            if (ItemData.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
            {
                var task = Task.Run(async () =>
                {
                    var client = await RefreshTokenAndCreateConnection();
                    return client;
                });

                task.Wait();
                return task.Result;
            }

            return ItemData.CreateSmtpConnection();
        }

        /// <summary>
        /// CreateSmtpOAuth2Connection also calls RefreshToken after connecting, so this path
        /// requests a refresh both before and after the connect.
        /// </summary>
        private async Task<Smtp> RefreshTokenAndCreateConnection()
        {
            await ItemData.RefreshToken();
            var client = await ItemData.CreateSmtpOAuth2Connection();
            return client;
        }

        public override object Process(RecordObject obj)
        {
            // In preview no mail is sent, and the record passes through without Success or
            // ErrorMessage being set.
            if (Context?.IsPreviewing == true)
                return obj;

            try
            {
                var mm = CreateMessage(obj);
                Client.Send(mm);
                obj.SetValue("Success", true);
            }
            catch (Exception e)
            {
                // A send failure is reported through RaiseUnhandledException and also recorded on
                // the record. The record is returned either way.
                RaiseUnhandledException(e);
                obj.SetValue("Success",      false);
                obj.SetValue("ErrorMessage", e.Message);
            }

            return obj;
        }

        /// <summary>
        /// Values come from the inbound record rather than the item properties, so each record can
        /// supply its own addresses, subject, body and paths. IsBodyHtml is taken from ItemData and
        /// chooses BodyHtml or BodyText.
        /// </summary>
        internal Rebex.Mail.MailMessage CreateMessage(IDataObject inbound)
        {
            var msg = new Rebex.Mail.MailMessage();
            msg.From = inbound.GetString(nameof(DataflowItemDataSendEmail.From));
            msg.To   = inbound.GetString(nameof(DataflowItemDataSendEmail.To));

            msg.Subject  = inbound.GetString(nameof(DataflowItemDataSendEmail.Subject));
            if (ItemData.IsBodyHtml)
                msg.BodyHtml = inbound.GetString(nameof(DataflowItemDataSendEmail.Body));
            else
                msg.BodyText = inbound.GetString(nameof(DataflowItemDataSendEmail.Body));

            // CC and BCC are added only when non-blank, and each whole string goes to a single Add
            // call.
            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.CC))))
                msg.CC.Add(inbound.GetString(nameof(DataflowItemDataSendEmail.CC)));

            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.BCC))))
                msg.Bcc.Add(inbound.GetString(nameof(DataflowItemDataSendEmail.BCC)));

            // Each non-blank attachment element becomes an attachment built from that path; the
            // five blocks differ only in the element name.
            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath))))
            {
                var attachment =
                    new Rebex.Mail.Attachment(
                        inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath)));

                msg.Attachments.Add(attachment);
            }

            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath2))))
            {
                var attachment =
                    new Rebex.Mail.Attachment(
                        inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath2)));
                msg.Attachments.Add(attachment);
            }

            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath3))))
            {
                var attachment =
                    new Rebex.Mail.Attachment(
                        inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath3)));

                msg.Attachments.Add(attachment);
            }

            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath4))))
            {
                var attachment =
                    new Rebex.Mail.Attachment(
                        inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath4)));

                msg.Attachments.Add(attachment);
            }

            if (!string.IsNullOrWhiteSpace(inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath5))))
            {
                var attachment =
                    new Rebex.Mail.Attachment(
                        inbound.GetString(nameof(DataflowItemDataSendEmail.AttachmentPath5)));

                msg.Attachments.Add(attachment);
            }

            return msg;
        }

        protected override void OnClose()
        {
            // Disposes the client before the base close. Client is null when initialization
            // failed, which the null-conditional call allows.
            Client?.Dispose();
            base.OnClose();
        }
    }
}
