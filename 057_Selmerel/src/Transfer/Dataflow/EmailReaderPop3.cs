/*
 * Reads messages from a POP3 mailbox as dataflow records. Open connects, stores the current time
 * as NewMail.LastCheck and builds the whole message list once. That list holds either the messages
 * named by comma-separated sequence numbers and unique IDs, or every message in the mailbox.
 * ReadNextRecord then walks the list, downloading each message, building a record through
 * NewMail.Meta and Context, and optionally deleting the message from the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Transfer;
using Rebex.Mail;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace Selmerel.Transfer.Dataflow;

internal class EmailReaderPop3 : EmailReaderBase
{
    private readonly DateTime? LastCheck;
    private readonly DataflowItemDataSourceEmailBase NewMail;

    private Pop3 Client;
    private Pop3MessageCollection Messages;
    private int NextIndex;

    public EmailReaderPop3(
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

    public override void Open()
    {
        try
        {
            Client = NewMail.CreateAndOpenPop3Connection();
            NewMail.LastCheck = DateTime.Now;

            // The list is fixed at Open; messages arriving later are not seen by this reader.
            Messages = SearchMessages(LastCheck);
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
        // Returns null once the list is missing or exhausted, which ends reading.
        if (Messages == null || NextIndex >= Messages.Count)
            return null;

        var messageInfo = Messages[NextIndex++];
        var mailMessage = Client.GetMailMessage(messageInfo.SequenceNumber);

        // Plain text is preferred over HTML; the fallback is an empty string.
        var body = mailMessage.HasBodyText ? mailMessage.BodyText
            : mailMessage.HasBodyHtml ? mailMessage.BodyHtml
            : string.Empty;

        var record = BuildRecord(messageInfo, mailMessage, body);

        // Deletion happens only after the record is built, and never while previewing.
        if (!Context.IsPreviewing && NewMail.Pop3DeleteAfterReading)
        {
            Client.Delete(messageInfo.SequenceNumber);
        }

        return record;
    }

    private Pop3MessageCollection SearchMessages(DateTime? lastCheck)
    {
        // The Body setting requests only body fields; Full and any other value request all fields
        // with headers.
        var fields = 
            NewMail.Pop3GetTypeSetting switch
            {
                Pop3GetType.Body => Pop3ListFields.Body,
                Pop3GetType.Full => Pop3ListFields.AllWithHeaders,
                _ => Pop3ListFields.AllWithHeaders
            };

        var messages = new Pop3MessageCollection();
        var sequenceNumbersToFetch = new List<int>();

        // Fetch by sequence numbers (supports comma-separated values)
        if (NewMail.SequenceNum != null)
        {
            // Entries that are not integers are skipped silently. int.TryParse accepts surrounding
            // spaces, so "3, x, 5" yields 3 and 5.
            var sequences = NewMail.SequenceNum.Split(',');
            foreach (var seq in sequences)
            {
                if (int.TryParse(seq, out int seqNum))
                {
                    sequenceNumbersToFetch.Add(seqNum);
                }
            }
        }

        // Fetch by email IDs (supports comma-separated values)
        if (!string.IsNullOrEmpty(NewMail.EmailId))
        {
            var emailIds = NewMail.EmailId.Split(',');
            foreach (var id in emailIds)
            {
                // IDs that the server cannot resolve return null and are dropped.
                var seqNum = Client.GetMessageSequenceNumber(id);
                if (seqNum != null)
                    sequenceNumbersToFetch.Add(seqNum.Value);
            }
        }

        // Fetch specific messages by sequence numbers
        if (sequenceNumbersToFetch.Count > 0)
        {
            // Removes duplicates, so a sequence number that is also reached through an email ID is
            // fetched only once. Order follows first appearance.
            sequenceNumbersToFetch = sequenceNumbersToFetch.Distinct().ToList();
            
            foreach (var seqNum in sequenceNumbersToFetch)
            {
                // A message that fails to load is left out instead of aborting Open.
                try
                {
                    var info = Client.GetMessageInfo(seqNum, fields);
                    messages.Add(info);
                }
                catch (Exception)
                {
                    // Skip messages that can't be fetched
                    continue;
                }
            }
        }

        // If no specific filter, fetch all messages
        if (NewMail.SequenceNum == null && string.IsNullOrEmpty(NewMail.EmailId))
        {
            messages = Client.GetMessageList(fields);
        }

        return messages;
    }

    /// <summary>
    /// Empty address lists become "" instead of an empty collection's text. SentOn is set only when
    /// the message has a date; otherwise it keeps its default value.
    /// </summary>
    private RecordObject BuildRecord(
        Pop3MessageInfo messageInfo,
        MailMessage mailMessage,
        string body
    )
    {
        var incoming = new IncomingEmailMessage
        {
            SequenceNum = messageInfo.SequenceNumber,
            From = messageInfo.From.Count > 0 ? messageInfo.From.ToString() : "",
            To = messageInfo.To.Count > 0 ? messageInfo.To.ToString() : "",
            Cc = messageInfo.CC.Count > 0 ? messageInfo.CC.ToString() : "",
            Subject = messageInfo.Subject,
            MessageId = messageInfo.MessageId?.Id,
            UniqueId = messageInfo.UniqueId,
            BodyType = mailMessage.HasBodyText ? Text
                : mailMessage.HasBodyHtml ? Html
                : string.Empty,
            Body = body
        };

        incoming.Headers = GetEmailHeaders(mailMessage, messageInfo.Headers);

        if (messageInfo.Date != null)
            incoming.SentOn = messageInfo.Date.LocalTime;

        if (NewMail.DownloadAttachments)
            AddAttachments(messageInfo, mailMessage, incoming);

        return Context.GetFromCacheOrCreate((CDataObject)NewMail.Meta.ToLorlavia(incoming));
    }

    private void AddAttachments(
        Pop3MessageInfo messageInfo,
        MailMessage message,
        IncomingEmailMessage incoming
    )
    {
        // Replaces every character other than letters, digits, spaces and hyphens in the unique
        // ID, so "a.b@c" becomes "a_b_c". The cleaned ID is then used as the file-name suffix,
        // which means the same message maps to the same file names on every read.
        var regex = new Regex("[^a-zA-Z0-9 -]");
        var cleaned = regex.Replace(messageInfo.UniqueId, "_");

        foreach (var attachment in message.Attachments)
        {
            var extension = FilePath.GetExtension(attachment.FileName);
            var name = FilePath.GetFileNameWithoutExtension(attachment.FileName);
            var fileName = name + "_" + cleaned + extension;

            // While previewing, the file is not saved, but the path is still reported in the
            // record.
            if (!Context.IsPreviewing)
                attachment.Save(FilePath.Combine(NewMail.AttachmentsFolderPath.Path, fileName));

            var incomingAttachment = new EmailAttachment
            {
                DisplayName = attachment.DisplayName,
                LocalFilePath = FilePath.Combine(
                    NewMail.AttachmentsFolderPath.Path,
                    fileName
                )
            };

            incoming.Attachments.Add(incomingAttachment);
        }

        foreach (var resource in message.Resources)
        {
            // Resources without a file name are skipped because no path could be built for them.
            if (string.IsNullOrWhiteSpace(resource.FileName))
                continue;

            var extension = FilePath.GetExtension(resource.FileName);
            var name = FilePath.GetFileNameWithoutExtension(resource.FileName);
            var fileName = name + "_" + cleaned + extension;

            if (!Context.IsPreviewing)
                resource.Save(FilePath.Combine(NewMail.AttachmentsFolderPath.Path, fileName));

            var incomingAttachment = new EmailAttachment
            {
                DisplayName = resource.FileName,
                LocalFilePath = FilePath.Combine(
                    NewMail.AttachmentsFolderPath.Path,
                    fileName
                )
            };

            incoming.Attachments.Add(incomingAttachment);
        }
    }
}
