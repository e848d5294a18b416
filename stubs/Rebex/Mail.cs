// Stand-in for the Rebex library (namespace Rebex.Mail: mail messages and their attachments), written
// from the calls this product makes. It is not the vendor's code; MIME work is handed on to MimeKit.
using System.Collections.ObjectModel;
using MimeKit;
using Rebex.Mime;
using Rebex.Mime.Headers;
using ContentDisposition = Rebex.Mime.Headers.ContentDisposition;
using ContentType = Rebex.Mime.Headers.ContentType;

namespace Rebex.Mail
{
    /// <summary>A part of a message that is not its text: an attachment or an embedded resource.</summary>
    public abstract class AttachmentBase
    {
        private readonly MimeEntity _entity;
        private readonly byte[] _content;

        /// <summary>Reads the whole file now, so a missing or locked file fails here.</summary>
        protected AttachmentBase(string path)
        {
            _content = File.ReadAllBytes(path);
            FileName = Path.GetFileName(path);
            ContentType = new ContentType(MimeKit.ContentType.Parse(MimeTypes.GetMimeType(path)));
        }

        internal AttachmentBase(MimeEntity entity)
        {
            _entity = entity;
            FileName = entity.ContentDisposition?.FileName ?? entity.ContentType?.Name;
            ContentType = entity.ContentType == null ? null : new ContentType(entity.ContentType);
            ContentDisposition = entity.ContentDisposition == null ? null : new ContentDisposition(entity.ContentDisposition);
            ContentId = ContentId.From(entity.ContentId);
        }

        public string FileName { get; set; }
        public ContentType ContentType { get; }
        public ContentDisposition ContentDisposition { get; }
        public ContentId ContentId { get; }

        /// <summary>Writes the decoded content.</summary>
        public void Save(Stream output)
        {
            switch (_entity)
            {
                case null: output.Write(_content, 0, _content.Length); break;
                case MimePart part: part.Content?.DecodeTo(output); break;
                case MessagePart message: message.Message?.WriteTo(output); break;
            }
            output.Flush();
        }

        public void Save(string path)
        {
            using var file = File.Create(path);
            Save(file);
        }

        internal MimeEntity ToMime(bool inline)
        {
            if (_entity != null)
                return _entity;
            var part = new MimePart(ContentType.Mime.MimeType)
            {
                Content = new MimeContent(new MemoryStream(_content)),
                ContentDisposition = new MimeKit.ContentDisposition(inline ? MimeKit.ContentDisposition.Inline : MimeKit.ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = FileName
            };
            return part;
        }
    }

    public class Attachment : AttachmentBase
    {
        public Attachment(string path) : base(path) => DisplayName = FileName;
        internal Attachment(MimeEntity entity) : base(entity) => DisplayName = entity.ContentType?.Name ?? FileName;
        public string DisplayName { get; set; }
    }

    /// <summary>A part shown inside the message body, such as an embedded image.</summary>
    public class LinkedResource : AttachmentBase
    {
        public LinkedResource(string path) : base(path) { }
        internal LinkedResource(MimeEntity entity) : base(entity) { }
    }

    public class AttachmentCollection : Collection<Attachment> { }

    public class LinkedResourceCollection : Collection<LinkedResource> { }

    public class MailMessage
    {
        private MailAddressCollection _from = new(), _to = new(), _cc = new(), _bcc = new();

        public MailAddressCollection From { get => _from; set => _from = value ?? new(); }
        public MailAddressCollection To { get => _to; set => _to = value ?? new(); }
        public MailAddressCollection CC { get => _cc; set => _cc = value ?? new(); }
        public MailAddressCollection Bcc { get => _bcc; set => _bcc = value ?? new(); }
        public string Subject { get; set; }
        public string BodyText { get; set; }
        public string BodyHtml { get; set; }
        public bool HasBodyText => !string.IsNullOrEmpty(BodyText);
        public bool HasBodyHtml => !string.IsNullOrEmpty(BodyHtml);
        public AttachmentCollection Attachments { get; } = new();
        public LinkedResourceCollection Resources { get; } = new();
        /// <summary>Headers of a loaded or received message; empty for one being composed.</summary>
        public MimeHeaderCollection Headers { get; private set; } = new();
        /// <summary>Null when the message carries no Date header.</summary>
        public MailDateTime Date { get; set; }
        public MessageId MessageId { get; set; }

        /// <summary>Loads a message from a MIME (.eml) file.</summary>
        public void Load(string path) => Fill(MimeMessage.Load(path));

        internal static MailMessage FromMime(MimeMessage mime)
        {
            var message = new MailMessage();
            message.Fill(mime);
            return message;
        }

        private void Fill(MimeMessage mime)
        {
            From = MailAddressCollection.FromMime(mime.From);
            To = MailAddressCollection.FromMime(mime.To);
            CC = MailAddressCollection.FromMime(mime.Cc);
            Bcc = MailAddressCollection.FromMime(mime.Bcc);
            Subject = mime.Subject;
            BodyText = mime.TextBody;
            BodyHtml = mime.HtmlBody;
            Headers = new MimeHeaderCollection(mime.Headers);
            Date = mime.Headers.Contains(HeaderId.Date) ? new MailDateTime(mime.Date) : null;
            MessageId = MessageId.From(mime.MessageId);
            Attachments.Clear();
            Resources.Clear();
            foreach (var entity in mime.Attachments)
                Attachments.Add(new Attachment(entity));
            // Resources: inline parts other than the text bodies, such as images referenced by Content-Id.
            foreach (var part in mime.BodyParts.OfType<MimePart>())
                if (!part.IsAttachment && !(part is TextPart && part.FileName == null && part.ContentId == null))
                    Resources.Add(new LinkedResource(part));
        }

        internal MimeMessage ToMime()
        {
            var mime = new MimeMessage { Subject = Subject ?? string.Empty };
            From.CopyTo(mime.From);
            To.CopyTo(mime.To);
            CC.CopyTo(mime.Cc);
            Bcc.CopyTo(mime.Bcc);
            if (Date != null)
                mime.Date = Date.Value;
            if (MessageId != null)
                mime.MessageId = MessageId.Id;
            var body = new BodyBuilder { TextBody = BodyText, HtmlBody = BodyHtml };
            foreach (var resource in Resources)
                body.LinkedResources.Add(resource.ToMime(inline: true));
            foreach (var attachment in Attachments)
                body.Attachments.Add(attachment.ToMime(inline: false));
            mime.Body = body.ToMessageBody();
            return mime;
        }
    }
}
