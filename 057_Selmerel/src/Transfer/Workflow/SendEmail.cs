/*
 * Extension helpers for send-email items. They open an SMTP client from an item's connection
 * settings and swap that connection in and out of a parameter bundle under the "EmailConnectInfo"
 * key. The string constants are the element names that
 * WorkflowItemDataSendEmail.ApplyInboundMapValues matches inbound mapped values against.
 */
using Selmerel.Transfer.Dataflow;
using Rebex;
using Rebex.Net;

namespace Selmerel.Transfer.Workflow
{
    public static class SendEmail
    {
        /// <summary>
        /// Each constant must equal an inbound map element name exactly, because the switch in
        /// ApplyInboundMapValues compares against these values.
        /// </summary>
        public const string STR_From = "From";
        public const string STR_To = "To";
        public const string STR_CC = "CC";
        public const string STR_BCC = "BCC";
        public const string STR_Subject = "Subject";
        public const string STR_Body = "Body";
        public const string STR_AttachmentPath = "AttachmentPath";
        public const string STR_AttachmentPath2 = "AttachmentPath2";
        public const string STR_AttachmentPath3 = "AttachmentPath3";
        public const string STR_AttachmentPath4 = "AttachmentPath4";
        public const string STR_AttachmentPath5 = "AttachmentPath5";
        
        public const string STR_Url = "Url";
        public const string STR_Username = "Username";
        public const string STR_Password = "Password";
        public const string STR_Port = "Port";
        public const string STR_Timeout = "Timeout";
        public const string STR_RetryCount = "RetryCount";
        public const string STR_RequireSSL = "RequireSSL";
        public const string STR_EmailProtocol = "EmailProtocol";

      
        /// <summary>
        /// Builds a Smtp client, optionally attaches logging, connects, and logs in with the stored
        /// user name and password, returning an authenticated client.
        /// </summary>
        internal static Smtp CreateClient(this IFlowItemDataSendEmail data)
        {
            try
            {
                // RequireSSL chooses explicit TLS on the given port, unlike CreateSmtpConnection
                // in the item class, which chooses implicit TLS.
                var sslMode    = data.EmailConnection.RequireSSL ? SslMode.Explicit : SslMode.None;
                var client     = new Smtp();
                var logLevel = (LogLevel)data.EmailConnection.LogLevel;

                // SetLogLevel is a static call with no client argument, so the level is set on
                // EmailLogWriter and not on this client.
                if (logLevel != LogLevel.Off)
                {
                    client.LogWriter = EmailLogWriter.Instance;
                    EmailLogWriter.SetLogLevel(logLevel);
                }

                client.Connect(data.EmailConnection.Url, data.EmailConnection.Port, sslMode);
                client.Login(data.EmailConnection.UserName.Value, data.EmailConnection.Password.Value);
                return client;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Pairs the item's name with its current EmailConnection object so the connection can be
        /// replaced later by UpdateParameters.
        /// </summary>
        public static ActionParameterInfo GetParameters(this IFlowItemDataSendEmail data)
        {
            return new ActionParameterInfo(data.Name, "EmailConnectInfo", data.EmailConnection);
        }

        /// <summary>
        /// When the bundle holds no replacement under "EmailConnectInfo", the existing
        /// EmailConnection is kept.
        /// </summary>
        public static void UpdateParameters(this IFlowItemDataSendEmail data, ActionParameterInfo replaceInfo)
        {
            var info = replaceInfo.GetNewWebInfo("EmailConnectInfo");

            if (info != null)
            {
                data.EmailConnection = info;
            }
        }
    }
}
