// Stand-in for the Rebex library (namespaces Rebex.Mime and Rebex.Mime.Headers), written from the calls
// this product makes. It is not the vendor's code; parsing is handed on to MimeKit.
using System.Collections.ObjectModel;
using System.Text;
using MimeKit;

namespace Rebex.Mime
{
    public class MimeHeader
    {
        public MimeHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        /// <summary>The decoded, unfolded value.</summary>
        public string Value { get; }
        public override string ToString() => Name + ": " + Value;
    }

    public class MimeHeaderCollection : List<MimeHeader>
    {
        public MimeHeaderCollection() { }

        internal MimeHeaderCollection(HeaderList headers)
            : base(headers.Select(h => new MimeHeader(h.Field, h.Value))) { }
    }
}

namespace Rebex.Mime.Headers
{
    public class MailAddress
    {
        public MailAddress(string displayName, string address)
        {
            DisplayName = displayName;
            Address = address;
        }

        public string DisplayName { get; }
        public string Address { get; }
        internal MailboxAddress ToMime() => new(DisplayName, Address);
        public override string ToString() => ToMime().ToString();
    }

    /// <summary>An address list; a string converts to it, with addresses separated by commas or semicolons.</summary>
    public class MailAddressCollection : Collection<MailAddress>
    {
        public void Add(string addresses)
        {
            if (string.IsNullOrWhiteSpace(addresses))
                return;
            foreach (var mailbox in InternetAddressList.Parse(addresses.Replace(';', ',')).Mailboxes)
                Add(new MailAddress(mailbox.Name, mailbox.Address));
        }

        public static implicit operator MailAddressCollection(string addresses)
        {
            var list = new MailAddressCollection();
            list.Add(addresses);
            return list;
        }

        internal static MailAddressCollection FromMime(InternetAddressList list)
        {
            var result = new MailAddressCollection();
            if (list != null)
                foreach (var mailbox in list.Mailboxes)
                    result.Add(new MailAddress(mailbox.Name, mailbox.Address));
            return result;
        }

        internal void CopyTo(InternetAddressList target)
        {
            foreach (var address in this)
                target.Add(address.ToMime());
        }

        public override string ToString() => string.Join(", ", this);
    }

    public class MailDateTime
    {
        public MailDateTime(DateTimeOffset value) => Value = value;
        public DateTimeOffset Value { get; }
        public DateTime LocalTime => Value.LocalDateTime;
        public override string ToString() => MimeKit.Utils.DateUtils.FormatDate(Value);
        internal static MailDateTime From(DateTimeOffset? value) => value.HasValue ? new MailDateTime(value.Value) : null;
    }

    public class MessageId
    {
        public MessageId(string id) => Id = id?.Trim('<', '>');
        public string Id { get; }
        public override string ToString() => "<" + Id + ">";
        internal static MessageId From(string id) => string.IsNullOrEmpty(id) ? null : new MessageId(id);
    }

    public class ContentId
    {
        public ContentId(string id) => Id = id?.Trim('<', '>');
        public string Id { get; }
        public override string ToString() => "<" + Id + ">";
        internal static ContentId From(string id) => string.IsNullOrEmpty(id) ? null : new ContentId(id);
    }

    public class ContentType
    {
        internal readonly MimeKit.ContentType Mime;
        public ContentType(string value) => Mime = MimeKit.ContentType.Parse(value);
        internal ContentType(MimeKit.ContentType mime) => Mime = mime;
        public override string ToString() => HeaderValue(Mime.ToString(FormatOptions.Default, Encoding.UTF8, false));
        /// <summary>MimeKit writes the header name in front of the value; the value alone is wanted.</summary>
        internal static string HeaderValue(string header)
        {
            var colon = header.IndexOf(':');
            return (header.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && colon > 0 ? header.Substring(colon + 1) : header).Trim();
        }
    }

    public class ContentDisposition
    {
        internal readonly MimeKit.ContentDisposition Mime;
        /// <summary>Parses a Content-Disposition value such as <c>attachment; filename="a.csv"</c>.</summary>
        public ContentDisposition(string value) => Mime = MimeKit.ContentDisposition.Parse(value);
        internal ContentDisposition(MimeKit.ContentDisposition mime) => Mime = mime;
        public string FileName => Mime.FileName;
        public override string ToString() => ContentType.HeaderValue(Mime.ToString(FormatOptions.Default, Encoding.UTF8, false));
    }
}
