// Stand-in for the Rebex library (IMAP client of Rebex.Net), written from the calls this product makes.
// It is not the vendor's code; the work is handed on to MailKit's ImapClient. Sequence numbers are
// 1-based as on the wire; unique ids are the UID as text.
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace Rebex.Net
{
    /// <summary>Same numbers as the product's AuthenticationMode, plus Secure and OAuth 2.0.</summary>
    public enum ImapAuthentication
    {
        Auto = 0, Plain = 1, DigestMD5 = 2, CramMD5 = 3, Login = 4, ClearText = 5, Ntlm = 7, GssApi = 9,
        /// <summary>Any method that does not send the password in the clear over an unencrypted channel.</summary>
        Secure = 100,
        /// <summary>SASL XOAUTH2: LoginAsync takes the Base64 initial response, Login the user and access token.</summary>
        OAuth20 = 200,
        XOAuth2 = OAuth20
    }

    /// <summary>What a listing or search fetches about each message. Callers also pass raw masks.</summary>
    [Flags]
    public enum ImapListFields
    {
        /// <summary>Unique id, envelope (addresses, subject, date, message id), size, flags and arrival date.</summary>
        Info = 1,
        /// <summary>Body structure, for HasAttachment.</summary>
        Attachments = 2,
        /// <summary>All header fields.</summary>
        FullHeaders = 2048,
        AllWithHeaders = Info | Attachments | FullHeaders
    }

    public enum ImapFlagAction { Add }

    [Flags]
    public enum ImapMessageFlags { Seen = 1 }

    public enum ImapFolderListMode { Auto }

    public class ImapSettings
    {
        /// <summary>When false, downloading a message marks it as seen (in a folder opened read-write).</summary>
        public bool UsePeekForGetMessage { get; set; }
    }

    public class ImapFolder
    {
        internal ImapFolder(IMailFolder folder)
        {
            Name = folder.FullName;
            IsSelectable = (folder.Attributes & (FolderAttributes.NoSelect | FolderAttributes.NonExistent)) == 0;
            TotalMessageCount = folder.Count;
        }

        /// <summary>Full path of the folder, as SelectFolder takes it.</summary>
        public string Name { get; }
        public bool IsSelectable { get; }
        public int TotalMessageCount { get; }
    }

    public class ImapFolderCollection : List<ImapFolder> { }

    public class ImapMessageInfo
    {
        internal ImapMessageInfo(IMessageSummary s)
        {
            SequenceNumber = s.Index + 1;
            UniqueId = s.UniqueId.IsValid ? s.UniqueId.Id.ToString() : null;
            var envelope = s.Envelope;
            From = MailAddressCollection.FromMime(envelope?.From);
            To = MailAddressCollection.FromMime(envelope?.To);
            CC = MailAddressCollection.FromMime(envelope?.Cc);
            Subject = envelope?.Subject;
            Date = MailDateTime.From(envelope?.Date);
            MessageId = MessageId.From(envelope?.MessageId);
            HasAttachment = s.Body != null && s.Attachments.Any();
            Headers = s.Headers == null ? null : new MimeHeaderCollection(s.Headers);
            Arrived = s.InternalDate;
        }

        public int SequenceNumber { get; }
        public string UniqueId { get; }
        public MailAddressCollection From { get; }
        public MailAddressCollection To { get; }
        public MailAddressCollection CC { get; }
        public string Subject { get; }
        /// <summary>The Date header; null when absent.</summary>
        public MailDateTime Date { get; }
        public MessageId MessageId { get; }
        public bool HasAttachment { get; }
        /// <summary>Null unless FullHeaders was asked for.</summary>
        public MimeHeaderCollection Headers { get; }
        internal DateTimeOffset? Arrived { get; }
    }

    public class ImapMessageCollection : List<ImapMessageInfo> { }

    /// <summary>Sequence-number ranges.</summary>
    public class ImapMessageSet
    {
        internal readonly List<(int From, int To)> Ranges = new();
        public void AddRange(int from, int to) => Ranges.Add((Math.Min(from, to), Math.Max(from, to)));
    }

    /// <summary>One search criterion; several passed together must all match.</summary>
    public class ImapSearchParameter
    {
        internal readonly SearchQuery Query;
        internal readonly (DateTime From, DateTime To)? ArrivedWindow;

        private ImapSearchParameter(SearchQuery query, (DateTime, DateTime)? arrived = null)
        {
            Query = query;
            ArrivedWindow = arrived;
        }

        public static ImapSearchParameter All => new(SearchQuery.All);
        public static ImapSearchParameter NotSeen => new(SearchQuery.NotSeen);
        public static ImapSearchParameter From(string text) => new(SearchQuery.FromContains(text));
        public static ImapSearchParameter Subject(string text) => new(SearchQuery.SubjectContains(text));
        public static ImapSearchParameter Body(string text) => new(SearchQuery.BodyContains(text));
        public static ImapSearchParameter Not(ImapSearchParameter parameter) => new(SearchQuery.Not(parameter.Query));
        public static ImapSearchParameter Or(ImapSearchParameter left, ImapSearchParameter right) => new(SearchQuery.Or(left.Query, right.Query));

        /// <summary>Arrived (internal date) between the two times, inclusive.</summary>
        public static ImapSearchParameter Arrived(DateTime from, DateTime to) =>
            // IMAP compares whole days only: ask for a day more on each side and cut to the exact times after fetching.
            new(SearchQuery.DeliveredAfter(from.Date.AddDays(-1)).And(SearchQuery.DeliveredBefore(to.Date.AddDays(2))), (from, to));
    }

    public class Imap : MailClientBase
    {
        private IMailFolder _folder;

        private protected override MailService CreateService(IProtocolLogger logger) => new ImapClient(logger);
        private ImapClient Client => (ImapClient)Service;

        public ImapSettings Settings { get; } = new();

        /// <summary>The selected folder, or null when none is.</summary>
        public ImapFolder CurrentFolder => _folder?.IsOpen == true ? new ImapFolder(_folder) : null;

        public void Login(string userName, string password, ImapAuthentication method = ImapAuthentication.Auto)
            => Authenticate(userName, password, (int)method);

        /// <param name="token">Base64 SASL XOAUTH2 initial response.</param>
        public Task LoginAsync(string token, ImapAuthentication method) => AuthenticateXOAuth2Async(token);

        public void SelectFolder(string folderName, bool readOnly)
        {
            var folder = string.IsNullOrEmpty(folderName) || folderName.Equals("INBOX", StringComparison.OrdinalIgnoreCase)
                ? Client.Inbox
                : Client.GetFolder(folderName);
            folder.Open(readOnly ? FolderAccess.ReadOnly : FolderAccess.ReadWrite);
            _folder = folder;
        }

        public ImapFolderCollection GetFolderList(string folderName, ImapFolderListMode mode, bool recursive)
        {
            var root = string.IsNullOrEmpty(folderName) ? Client.GetFolder(Client.PersonalNamespaces[0]) : Client.GetFolder(folderName);
            var result = new ImapFolderCollection();
            void Walk(IMailFolder parent)
            {
                foreach (var sub in parent.GetSubfolders(false))
                {
                    result.Add(new ImapFolder(sub));
                    if (recursive)
                        Walk(sub);
                }
            }
            Walk(root);
            return result;
        }

        private IMailFolder Folder => _folder ?? throw new InvalidOperationException("No folder is selected.");

        private static UniqueId ParseUid(string uniqueId) =>
            MailKit.UniqueId.TryParse(uniqueId, out var uid) ? uid : throw new ArgumentException($"'{uniqueId}' is not an IMAP unique id.", nameof(uniqueId));

        private static FetchRequest Request(ImapListFields fields)
        {
            var items = MessageSummaryItems.UniqueId | MessageSummaryItems.Envelope | MessageSummaryItems.InternalDate
                        | MessageSummaryItems.Size | MessageSummaryItems.Flags;
            if ((fields & ImapListFields.Attachments) != 0)
                items |= MessageSummaryItems.BodyStructure;
            if ((fields & ImapListFields.FullHeaders) != 0)
                items |= MessageSummaryItems.Headers;
            return new FetchRequest(items);
        }

        /// <summary>Null when no message has this unique id.</summary>
        public ImapMessageInfo GetMessageInfo(string uniqueId, ImapListFields fields)
        {
            var summary = Folder.Fetch(new[] { ParseUid(uniqueId) }, Request(fields)).FirstOrDefault();
            return summary == null ? null : new ImapMessageInfo(summary);
        }

        public ImapMessageInfo GetMessageInfo(int sequenceNumber, ImapListFields fields)
        {
            var summary = Folder.Fetch(sequenceNumber - 1, sequenceNumber - 1, Request(fields)).FirstOrDefault();
            return summary == null ? null : new ImapMessageInfo(summary);
        }

        public MailMessage GetMailMessage(string uniqueId)
        {
            var uid = ParseUid(uniqueId);
            var message = MailMessage.FromMime(Folder.GetMessage(uid));
            if (MarksSeen)
                Folder.Store(uid, new StoreFlagsRequest(StoreAction.Add, MessageFlags.Seen) { Silent = true });
            return message;
        }

        public MailMessage GetMailMessage(int sequenceNumber)
        {
            var message = MailMessage.FromMime(Folder.GetMessage(sequenceNumber - 1));
            if (MarksSeen)
                Folder.Store(sequenceNumber - 1, new StoreFlagsRequest(StoreAction.Add, MessageFlags.Seen) { Silent = true });
            return message;
        }

        // MailKit always downloads with BODY.PEEK; a plain download would have set \Seen.
        private bool MarksSeen => !Settings.UsePeekForGetMessage && Folder.Access == FolderAccess.ReadWrite;

        public void SetMessageFlags(string uniqueId, ImapFlagAction action, ImapMessageFlags flags)
            => Folder.Store(ParseUid(uniqueId), FlagsRequest(action, flags));

        public void SetMessageFlags(int sequenceNumber, ImapFlagAction action, ImapMessageFlags flags)
            => Folder.Store(sequenceNumber - 1, FlagsRequest(action, flags));

        private static StoreFlagsRequest FlagsRequest(ImapFlagAction action, ImapMessageFlags flags)
            => new(StoreAction.Add, flags.HasFlag(ImapMessageFlags.Seen) ? MessageFlags.Seen : MessageFlags.None) { Silent = true };

        /// <summary>Messages of the selected folder that match all criteria, in sequence order.</summary>
        public ImapMessageCollection Search(ImapListFields fields, params ImapSearchParameter[] criteria)
            => SearchCore(null, fields, criteria);

        /// <summary>As Search, limited to the given sequence-number ranges (numbers past the end are ignored).</summary>
        public ImapMessageCollection Search(ImapMessageSet set, ImapListFields fields, params ImapSearchParameter[] criteria)
        {
            var folder = Folder;
            var uids = new List<UniqueId>();
            foreach (var (from, to) in set.Ranges)
            {
                var first = Math.Max(from, 1) - 1;
                var last = Math.Min(to, folder.Count) - 1;
                if (first <= last)
                    uids.AddRange(folder.Fetch(first, last, new FetchRequest(MessageSummaryItems.UniqueId)).Select(s => s.UniqueId));
            }
            return uids.Count == 0 ? new ImapMessageCollection() : SearchCore(uids, fields, criteria);
        }

        private ImapMessageCollection SearchCore(IList<UniqueId> within, ImapListFields fields, ImapSearchParameter[] criteria)
        {
            var folder = Folder;
            var query = criteria == null || criteria.Length == 0
                ? SearchQuery.All
                : criteria.Skip(1).Aggregate(criteria[0].Query, (q, c) => q.And(c.Query));
            var uids = within == null ? folder.Search(query) : folder.Search(within, query);
            var result = new ImapMessageCollection();
            if (uids.Count == 0)
                return result;
            var windows = criteria?.Where(c => c.ArrivedWindow.HasValue).Select(c => c.ArrivedWindow.Value).ToList();
            foreach (var summary in folder.Fetch(uids, Request(fields)).OrderBy(s => s.Index))
            {
                var info = new ImapMessageInfo(summary);
                if (windows == null || windows.All(w => info.Arrived is { } at && at.LocalDateTime >= w.From && at.LocalDateTime <= w.To))
                    result.Add(info);
            }
            return result;
        }
    }
}
