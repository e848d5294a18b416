// Stand-in for the Rebex library (POP3 client of Rebex.Net), written from the calls this product makes.
// It is not the vendor's code; the work is handed on to MailKit's Pop3Client. Sequence numbers are 1-based.
using MailKit;
using MailKit.Net.Pop3;
using MimeKit;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace Rebex.Net
{
    /// <summary>Same numbers as the product's AuthenticationMode, plus Secure.</summary>
    public enum Pop3Authentication
    {
        Auto = 0, Plain = 1, DigestMD5 = 2, CramMD5 = 3, Login = 4, ClearText = 5, Ntlm = 7, GssApi = 9,
        Secure = 100
    }

    /// <summary>What a listing fetches. Both read the header block of each message (POP3 TOP 0).</summary>
    public enum Pop3ListFields
    {
        Body,
        AllWithHeaders
    }

    public class Pop3MessageInfo
    {
        internal Pop3MessageInfo(int sequenceNumber, string uniqueId, HeaderList headers)
        {
            SequenceNumber = sequenceNumber;
            UniqueId = uniqueId;
            // Parse the header block as a message without body to read addresses, subject and date.
            using var stream = new MemoryStream();
            headers.WriteTo(stream);
            stream.Write("\r\n"u8);
            stream.Position = 0;
            var mime = MimeMessage.Load(stream);
            From = MailAddressCollection.FromMime(mime.From);
            To = MailAddressCollection.FromMime(mime.To);
            CC = MailAddressCollection.FromMime(mime.Cc);
            Subject = mime.Subject;
            Date = mime.Headers.Contains(HeaderId.Date) ? new MailDateTime(mime.Date) : null;
            MessageId = MessageId.From(mime.MessageId);
            Headers = new MimeHeaderCollection(headers);
        }

        public int SequenceNumber { get; }
        /// <summary>The UIDL of the message; null when the server has no UIDL.</summary>
        public string UniqueId { get; }
        public MailAddressCollection From { get; }
        public MailAddressCollection To { get; }
        public MailAddressCollection CC { get; }
        public string Subject { get; }
        public MailDateTime Date { get; }
        public MessageId MessageId { get; }
        public MimeHeaderCollection Headers { get; }
    }

    public class Pop3MessageCollection : List<Pop3MessageInfo> { }

    public class Pop3 : MailClientBase
    {
        private protected override MailService CreateService(IProtocolLogger logger) => new Pop3Client(logger);
        private Pop3Client Client => (Pop3Client)Service;

        public void Login(string userName, string password, Pop3Authentication method = Pop3Authentication.Auto)
            => Authenticate(userName, password, (int)method);

        private IList<string> Uids => Client.Capabilities.HasFlag(Pop3Capabilities.UIDL) ? Client.GetMessageUids() : null;

        public Pop3MessageCollection GetMessageList(Pop3ListFields fields)
        {
            var result = new Pop3MessageCollection();
            var count = Client.Count;
            if (count == 0)
                return result;
            var uids = Uids;
            var headers = Client.GetMessageHeaders(0, count);
            for (var i = 0; i < count; i++)
                result.Add(new Pop3MessageInfo(i + 1, uids?[i], headers[i]));
            return result;
        }

        public Pop3MessageInfo GetMessageInfo(int sequenceNumber, Pop3ListFields fields)
        {
            var uid = Client.Capabilities.HasFlag(Pop3Capabilities.UIDL) ? Client.GetMessageUid(sequenceNumber - 1) : null;
            return new Pop3MessageInfo(sequenceNumber, uid, Client.GetMessageHeaders(sequenceNumber - 1));
        }

        /// <summary>The sequence number of the message with this UIDL, or null when there is none.</summary>
        public int? GetMessageSequenceNumber(string uniqueId)
        {
            var index = Uids?.IndexOf(uniqueId) ?? -1;
            return index < 0 ? null : index + 1;
        }

        public MailMessage GetMailMessage(int sequenceNumber) => MailMessage.FromMime(Client.GetMessage(sequenceNumber - 1));

        /// <summary>Marks the message for deletion; the server removes it when the session ends with Disconnect.</summary>
        public void Delete(int sequenceNumber) => Client.DeleteMessage(sequenceNumber - 1);
    }
}
