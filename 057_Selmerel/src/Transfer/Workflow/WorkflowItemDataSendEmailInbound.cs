/*
 * Declares the inbound map shape for the send-email step: message fields and five attachment slots
 * as strings, plus connection settings. WorkflowItemDataSendEmail assigns these values by matching
 * element names against the SendEmail constants.
 */
namespace Selmerel.Transfer.Workflow
{
    public class WorkflowItemDataSendEmailInbound
    {
        public string From { get; set; }                   
        public string To { get; set; }                                      
        public string CC { get; set; }
        public string BCC { get; set; }                                     
        public string Subject { get; set; }
        public string Body { get; set; }
        public string AttachmentPath { get; set; }
        public string AttachmentPath2 { get; set; }
        public string AttachmentPath3 { get; set; }
        public string AttachmentPath4 { get; set; }
        public string AttachmentPath5 { get; set; }
        // WebConnectInfo
        public bool RequireSSL { get; set; }                
        public string Url { get; set; }                     
        public int Port { get; set; }
        public string EmailProtocol { get; set; }
        public int Timeout { get; set; }
        public int RetryCount { get; set; }
        /// <summary>
        /// The lowercase "n" matches SendEmail.STR_Username exactly, which the switch requires.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }      
    }
}
