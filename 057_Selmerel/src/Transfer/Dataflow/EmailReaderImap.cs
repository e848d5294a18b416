/*
 * Reads messages from an IMAP folder and turns each one into a dataflow record. Open must run
 * first, because it connects the client and selects the folder that ReadNextRecord then uses. In
 * transformation mode the reader fetches only the single message named by NewMail.EmailId (a UID)
 * or NewMail.SequenceNum. Each of these is cleared after use, so the reader soon returns null.
 * Otherwise it pages through the folder in sequence-number ranges, applying the configured search
 * filters, and builds one record per matching message. Each record comes from an
 * IncomingEmailMessage that is converted through NewMail.Meta and then passed to
 * Context.GetFromCacheOrCreate; attachments are optionally saved to the attachments folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Rebex.Mail;
using Rebex.Net;
using Rebex.Security.Certificates;
using Task = System.Threading.Tasks.Task;

namespace Selmerel.Transfer.Dataflow;

internal class EmailReaderImap : EmailReaderBase
{
    /// <summary>
    /// Arrival cutoff for the search. It is the stored LastCheck if there is one; otherwise it is
    /// the construction time when IgnoreMailAlreadyPresent is set, so only newer mail matches;
    /// otherwise it is null, meaning no date filter.
    /// </summary>
    private readonly DateTime? LastCheck;
    protected readonly DataflowItemDataSourceEmailBase NewMail;

    private Imap Client;
    private ImapMessageCollection Messages;
    private int NextIndex;
    
    // Batch processing fields
    private ImapMessageCollection _messageBatch;
    /// <summary>
    /// Position of the next message to return inside _messageBatch.
    /// </summary>
    private int _currentBatchIndex;
    /// <summary>
    /// Highest sequence number already covered by a requested range. It starts at 0, so the first
    /// batch asks for 1..1000.
    /// </summary>
    private int _lastFetchedIndex;
    /// <summary>
    /// Number of sequence numbers requested per search.
    /// </summary>
    private int _messageBatchSize = 1000; // Configurable batch size

    public EmailReaderImap(
        DataflowItemDataSourceEmailBase newMail,
        DataflowRuntimeContext context
    )
        : base(newMail, context)
    {
        NewMail = newMail;
        LastCheck =
            newMail.LastCheck != null ? newMail.LastCheck
            : newMail.IgnoreMailAlreadyPresent ? DateTime.Now
            : null;
    }

    /// <summary>
    /// For OAuth2 the token is refreshed and the connection opened on a thread-pool task, and the
    /// caller blocks until it ends. A failure then surfaces from Wait as an AggregateException,
    /// which Open wraps in a TransferException like any other error.
    /// </summary>
    public Imap CreateAndConnectClient()
    {
        if (NewMail.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
        {
            var task = Task.Run(async () =>
            {
                var imap = await RefreshTokenAndCreateConnection();
                return imap;
            });

            task.Wait();
            return task.Result;
        }

        return NewMail.CreateImapConnection();
    }

    private async Task<Imap> RefreshTokenAndCreateConnection()
    {
        await NewMail.RefreshToken();

        var imap = await NewMail.CreateImapOAuth2Connection();

        return imap;
    }

    public override void Open()
    {
        try
        {
            Client = CreateAndConnectClient();
            // Records the new check time on the shared settings object right after connecting.
            // This reader keeps the cutoff it captured in its constructor, so only a later reader
            // built from NewMail uses this time.
            NewMail.LastCheck = DateTime.Now;

            // Passes !MarkEmailAsRead as the second argument, so the folder's mode depends on
            // whether messages will be flagged Seen later.
            Client.SelectFolder(NewMail.EmailFolder, !NewMail.MarkEmailAsRead);
        }
        catch (Exception ex)
        {
            throw new TransferException(ex);
        }
    }

    protected override void OnClose()
    {
        Client?.Disconnect();
        base.OnClose();
    }

    protected override RecordObject ReadNextRecord()
    {
        // While previewing, messages are fetched with peek so that downloading them does not
        // change their read state on the server.
        Client.Settings.UsePeekForGetMessage = Context.IsPreviewing;
        if(NewMail.IsTransformation)
            return HandleTransformation();
        
        return HandleNonTransformation();

    }

    private RecordObject HandleNonTransformation()
    {
        // First time or need new batch
        if (_messageBatch == null || _currentBatchIndex >= _messageBatch.Count)
        {
            _messageBatch = FetchNextMessageBatch();
            _currentBatchIndex = 0;
            
            // No more messages to fetch
            if (_messageBatch == null || _messageBatch.Count == 0)
                return null;
        }

        // Return next message from current batch
        var messageInfo = _messageBatch[_currentBatchIndex++];
        return BuildRecordFromMessageInfo(messageInfo);
    }

    protected virtual RecordObject HandleTransformation()
    {
        // The UID takes precedence. Each identifier is cleared after use, so with EmailId "42" and
        // SequenceNum "7" the first call returns UID 42, the second returns sequence 7, and the
        // third returns null.
        if (NewMail.EmailId != null)
        {
            var result = FetchAndBuildRecordByUID(NewMail.EmailId);
            NewMail.EmailId = null;
            return result;
        }

        if (NewMail.SequenceNum != null)
        {
            var result = FetchAndBuildRecordBySequenceNumber(NewMail.SequenceNum);
            NewMail.SequenceNum = null;
            return result;
        }

        return null;
    }

    private RecordObject BuildRecordFromMessageInfo(ImapMessageInfo messageInfo)
    {
        // The search result carries only header fields, so the full message is downloaded by UID
        // to get the body and attachments.
        var mailMessage = Client.GetMailMessage(messageInfo.UniqueId);
        string body = GetMessageBody(mailMessage);
        var record = BuildRecord(messageInfo, mailMessage, body);
        SetEmailFlags(messageInfo.UniqueId);
        return record;
    }

    private RecordObject FetchAndBuildRecordByUID(string emailId)
    {
        var mailMessage = Client.GetMailMessage(emailId);
        string body = GetMessageBody(mailMessage);

        var record = BuildRecord(mailMessage, body, FetchFullHeaders(emailId));
        SetEmailFlags(emailId);
        return record;
    }

    private RecordObject FetchAndBuildRecordBySequenceNumber(string sequenceNumber)
    {
        // A sequence number that is not an integer yields null, which ends reading instead of
        // throwing.
        if (!int.TryParse(sequenceNumber, out var seqNum))
            return null;

        var mailMessage = Client.GetMailMessage(seqNum);
        string body = GetMessageBody(mailMessage);

        var record = BuildRecord(mailMessage, body, FetchFullHeaders(seqNum));
        SetEmailFlags(seqNum);
        return record;
    }

    /// <summary>
    /// Fetches complete, unmodified headers from the server for the given message UID.
    /// mailMessage.Headers may be incomplete. This provides access to the full header collection.
    /// </summary>
    private Rebex.Mime.MimeHeaderCollection FetchFullHeaders(string emailId)
    {
        try
        {
            // Any failure yields null headers, and the caller then passes null on to
            // GetEmailHeaders.
            var info = Client.GetMessageInfo(emailId, ImapListFields.AllWithHeaders);
            return info?.Headers;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Fetches complete, unmodified headers from the server for the given message sequence number.
    /// </summary>
    private Rebex.Mime.MimeHeaderCollection FetchFullHeaders(int sequenceNumber)
    {
        try
        {
            var info = Client.GetMessageInfo(sequenceNumber, ImapListFields.AllWithHeaders);
            return info?.Headers;
        }
        catch (Exception)
        {
            return null;
        }
    }

    protected string GetMessageBody(MailMessage message)
    {
        // Prefers plain text, falls back to HTML, and then to an empty string, so it never returns
        // null. For example, BodyText "" with BodyHtml "<p>x</p>" returns the HTML.
        return string.IsNullOrEmpty(message.BodyText)
            ? message.BodyHtml ?? string.Empty
            : message.BodyText;
    }

    /// <summary>
    /// Takes object so that both a UID string and an int sequence number reach the matching
    /// SetMessageFlags overload; values of any other type are ignored. It adds the Seen flag only
    /// when not previewing and MarkEmailAsRead is set.
    /// </summary>
    private void SetEmailFlags(object uniqueId)
    {
        if (Context.IsPreviewing)
            return;
        
        if (!NewMail.MarkEmailAsRead || Context == null)
            return;

        if (uniqueId is string stringId)
        {
            Client.SetMessageFlags(
                stringId,
                ImapFlagAction.Add,
                ImapMessageFlags.Seen
            );
        }
        else if (uniqueId is int intId)
        {
            Client.SetMessageFlags(
                intId,
                ImapFlagAction.Add,
                ImapMessageFlags.Seen
            );
        }
    }

    /// <summary>
    /// Fetches the next batch of messages from the IMAP server.
    /// Uses batch size and tracks position to fetch messages in stable batches.
    /// </summary>
    private ImapMessageCollection FetchNextMessageBatch()
    {
        // Calculate the range for the next batch
        int startIndex = _lastFetchedIndex + 1;
        // Example: with _lastFetchedIndex 0 the range is 1..1000, and the marker then becomes
        // max(last returned sequence, 1000) = 1000, so the next call asks for 1001..2000.
        int endIndex = startIndex + _messageBatchSize - 1;

        // Build the message set for this batch
        var set = new ImapMessageSet();
        // The range is given as sequence numbers, not UIDs.
        set.AddRange(startIndex, endIndex);

        // Fetch the batch
        var batch = SearchMessages(set, LastCheck);
        
        // Update the last fetched index to track position
        _lastFetchedIndex = batch.Count > 0 
            ? Math.Max(batch.Last().SequenceNumber, endIndex) // Take max of actual fetched or requested end
            : endIndex; // No messages found, still advance the marker

        // If no messages in this batch, try next batch (handle gaps/deleted messages)
        if (batch.Count == 0 && Client.CurrentFolder.TotalMessageCount > endIndex)
        {
            // An empty range is skipped only while the folder holds more messages than endIndex.
            // With 2500 messages and no matches in 1..1000 or 1001..2000, the search recurses to
            // 2001..3000, and that result is returned even if it is empty.
            return FetchNextMessageBatch();
        }

        return batch;
    }

    /// <summary>
    /// Builds the search criteria from the configured filters, skipping blank ones, and runs one
    /// search restricted to the given message set. Full headers are requested.
    /// </summary>
    private ImapMessageCollection SearchMessages(ImapMessageSet set, DateTime? lastCheck)
    {
        var filters = new List<ImapSearchParameter>();

        if (!string.IsNullOrWhiteSpace(NewMail.FromFilter))
            filters.Add(ImapSearchParameter.From(NewMail.FromFilter));

        if (!string.IsNullOrWhiteSpace(NewMail.SubjectFilter))
            filters.Add(ImapSearchParameter.Subject(NewMail.SubjectFilter));

        if (!string.IsNullOrWhiteSpace(NewMail.Body))
            filters.Add(ImapSearchParameter.Body(NewMail.Body));

        // One of NotSeen or All is always added, so the criteria array is never empty.
        filters.Add(
            NewMail.ReadUnreadOnly
                ? ImapSearchParameter.NotSeen
                : ImapSearchParameter.All
        );

        // Restricts results to messages that arrived between the cutoff and now.
        if (lastCheck != null)
            filters.Add(ImapSearchParameter.Arrived(lastCheck.Value, DateTime.Now));

        var messages = Client.Search(set, ImapListFields.AllWithHeaders, filters.ToArray());
        return messages;
    }

    /// <summary>
    /// Builds a record for a message found by search, taking addresses, subject, date and ids from
    /// the search result. SentOn falls back to DateTime.MinValue when the message has no date, and
    /// BodyType is Text, Html or empty depending on the downloaded message.
    /// </summary>
    private RecordObject BuildRecord(ImapMessageInfo messageInfo, MailMessage mailMessage, string body)
    {
        var incoming = new IncomingEmailMessage
        {
            SequenceNum = messageInfo.SequenceNumber,
            From = messageInfo.From.ToString(),
            To = messageInfo.To.ToString(),
            Cc = messageInfo.CC?.ToString(),
            Subject = messageInfo.Subject,
            SentOn = messageInfo.Date?.LocalTime ?? DateTime.MinValue,
            BodyType = mailMessage.HasBodyText ? Text
                : mailMessage.HasBodyHtml ? Html
                : string.Empty,
            Body = body,
            MessageId = messageInfo.MessageId?.Id,
            UniqueId = messageInfo.UniqueId
        };

        incoming.Headers = GetEmailHeaders(mailMessage, messageInfo.Headers);

        if (NewMail.DownloadAttachments)
            AddAttachments(mailMessage, incoming);

        return Context.GetFromCacheOrCreate((CDataObject)NewMail.Meta.ToLorlavia(incoming));
    }
    
        /// <summary>
        /// Used for single-message fetches, so SequenceNum and UniqueId keep their defaults. All
        /// other fields come from the downloaded message, and headers come from the separate fetch,
        /// which may be null.
        /// </summary>
        protected RecordObject BuildRecord(MailMessage mailMessage, string body, Rebex.Mime.MimeHeaderCollection fetchedHeaders = null)
        {
            var incoming = new IncomingEmailMessage
            {
                From = mailMessage.From.ToString(),
                To = mailMessage.To.ToString(),
                Cc = mailMessage.CC.ToString(),
                Subject = mailMessage.Subject,
                SentOn = mailMessage.Date?.LocalTime ?? DateTime.MinValue,
                BodyType =
                    mailMessage.HasBodyText ? Text
                    : mailMessage.HasBodyHtml ? Html
                    : string.Empty,
                Body = body,
                MessageId = mailMessage.MessageId?.Id
            };

            incoming.Headers = GetEmailHeaders(mailMessage, fetchedHeaders);

            if (NewMail.DownloadAttachments)
                AddAttachments(mailMessage, incoming);

            return Context.GetFromCacheOrCreate((CDataObject)NewMail.Meta.ToLorlavia(incoming));
        }

    /// <summary>
    /// Regular attachments and inline resources go into the same Attachments list; null entries are
    /// skipped. For resources, the file name doubles as the display name.
    /// </summary>
    private void AddAttachments(MailMessage message, IncomingEmailMessage incoming)
    {
        if (message.Attachments != null)
        {
            foreach (var attachment in message.Attachments)
            {
                if (attachment == null)
                    continue;

                var localPath = Download(attachment.FileName, attachment);

                var incomingAttachment = new EmailAttachment
                {
                    DisplayName = attachment.DisplayName,
                    LocalFilePath = localPath,
                    ContentDisposition = attachment?.ContentDisposition?.ToString(),
                    ContentType = attachment?.ContentType?.ToString(),
                    ContentId = attachment?.ContentId?.Id
                };

                incoming.Attachments.Add(incomingAttachment);
            }
        }

        if (message.Resources != null)
        {
            foreach (var resource in message.Resources)
            {
                if (resource == null)
                    continue;

                var localPath = Download(resource.FileName, resource);

                var incomingAttachment = new EmailAttachment
                {
                    DisplayName = resource.FileName,
                    LocalFilePath = localPath,
                    ContentDisposition = resource?.ContentDisposition?.ToString(),
                    ContentType = resource?.ContentType?.ToString(),
                    ContentId = resource?.ContentId?.Id
                };

                incoming.Attachments.Add(incomingAttachment);
            }
        }
    }

    /// <summary>
    /// Appends a new GUID to the file name so that equal names never collide, for example
    /// "report.pdf" becomes "report_&lt;guid&gt;.pdf". The path is returned even when nothing is
    /// written: while previewing, or when Context is null, because null == false is false.
    /// </summary>
    private string Download(string attachmentFileName, AttachmentBase attachment)
    {
        var extension = FilePath.GetExtension(attachmentFileName);
        var name = FilePath.GetFileNameWithoutExtension(attachmentFileName);

        var guid = Guid.NewGuid();

        var fileName = $"{name}_{guid}{extension}";

        var path = CloudPath.Join(NewMail.AttachmentsFolderPath.Path, fileName);

        if (Context?.IsPreviewing == false)
        {
            using var readStream = CPFileStream.CreateWrite(path, Context.DocumentContext);
            attachment.Save(readStream);
        }

        return path;
    }
}
