using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// An incoming email that starts a job; its fields are the email fields of the job context.
    /// </summary>
    public class EmailEventArgs : EventArgs
    {
        public long SubmissionId { get; set; }

        public string BodyType { get; set; }

        public long SequenceNum { get; set; }

        public DateTime SentOn { get; set; }

        public string MessageId { get; set; }

        public string UniqueId { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public string Cc { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string Headers { get; set; }
    }
}
