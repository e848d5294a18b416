/*
 * Reads mail from an IMAP server for one configured account. Open connects, with either a user
 * name and password login or OAuth2, and runs a filtered search. ReadNextRecord then walks the
 * search result one message at a time, while Download and GetMailMessageWithSequenceNumber fetch a
 * single message by unique id. The connected Client, the search result in Messages, the cursor
 * NextIndex and the mark-as-read setting are shared instance state, so Open must run before the
 * read methods, and each Open restarts the cursor. Open and GetMailMessageWithSequenceNumber
 * report failures through OnRaiseServerEvent instead of throwing, ReadNextRecord lets client
 * errors propagate, and Download rethrows them as FSException.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts.Base;
using Selmerel.Events;
using Selmerel.Localization;
using Rebex.Mail;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;

namespace Selmerel.DataContracts.Cloud
{
    public class IMapEmailReader
    {
        /// <summary>
        /// Field set requested when GetMailMessageWithSequenceNumber looks up one message's info.
        /// The number is cast straight to the flags enum.
        /// </summary>
        private const ImapListFields AllListFields = (ImapListFields)799;
        /// <summary>
        /// Field set requested for every message returned by Search in SearchMessages.
        /// ReadNextRecord later walks these info objects.
        /// </summary>
        private const ImapListFields InfoAndAttachmentAndHeaderFlags = (ImapListFields)2051;

        private readonly object _Locker = new();
        /// <summary>
        /// Connection settings from the constructor. CreateAndConnectClient reads them on every
        /// connect or reconnect, including the Authentication object that the token refresh works
        /// on.
        /// </summary>
        private EmailConnectInfo _emailConnectInfo;
        /// <summary>
        /// Null until the first Open. Open replaces it whenever it is null or not connected, and
        /// methods that start with a null check return empty results until then.
        /// </summary>
        private Rebex.Net.Imap Client;
        /// <summary>
        /// Result of the last search. It stays null until Open runs with SearchMessage true and the
        /// search succeeds.
        /// </summary>
        private ImapMessageCollection Messages;
        /// <summary>
        /// Cursor into Messages for ReadNextRecord. Open resets it to 0 even when it keeps the old
        /// Messages.
        /// </summary>
        private int NextIndex;
        /// <summary>
        /// Copied from EmailFilters.MarkEmailAsRead by each search, and true until the first search
        /// runs.
        /// </summary>
        private bool _markEmailAsRead = true;
        /// <summary>
        /// Receives every info, warning and error event. With no subscriber attached, RaiseEvent
        /// drops them.
        /// </summary>
        public RaiseServerEvent OnRaiseServerEvent;
        public delegate void RaiseServerEvent(ServerEvent serverEvent);

        public IMapEmailReader(EmailConnectInfo emailConnectInfo)
        {
            _emailConnectInfo = emailConnectInfo;
        }

        /// <summary>
        /// Connects only if needed, then optionally searches. Any exception, whether from
        /// connecting or searching, is caught and raised as an Error event. Callers learn of a
        /// failure only from that event and from Client or Messages being left as they were.
        /// </summary>
        public void Open(EmailFilters emailFilters, bool SearchMessage = true)
        {
            try
            {
                if (Client == null || !Client.IsConnected)
                {
                    // Read once, so the before-connect and after-connect messages are either both
                    // raised or both skipped.
                    var isInstrumented = JaldaLinContext.IsQaOrDebugOrInstrumentationOn;
                    if (isInstrumented)
                    {
                        RaiseEvent(new ServerEvent
                        {
                            Severity = ServerEventSeverity.Info,
                            Message = string.Format(Localizable.Messages.AttemptingToCreateAnEmailConnection.Text)
                        });
                    }

                    Client = CreateAndConnectClient();

                    if (isInstrumented)
                    {
                        RaiseEvent(new ServerEvent
                        {
                            Severity = ServerEventSeverity.Info,
                            Message = string.Format(Localizable.Messages.ConnectionCreatedSuccessfully.Text)
                        });
                    }
                }

                // Reset before the search, so ReadNextRecord starts again from the first result.
                NextIndex = 0;

                // With SearchMessage false, only the connection is ensured. The earlier result
                // stays, and reading restarts from its first message.
                if (SearchMessage)
                    Messages = SearchMessages(emailFilters);
            }
            catch (Exception e)
            {
                RaiseEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Error,
                    Message = e.Message,
                    ErrorInfo = new ErrorInfo(e),
                    Verbosity = EventVerbosity.Error
                });
            }
        }

        private void RaiseEvent(ServerEvent serverEvent)
        {
            OnRaiseServerEvent?.Invoke(serverEvent);
        }

        /// <summary>
        /// Gets the file names of all attachments (including embedded images) in the email message
        /// </summary>
        /// <param name="message">The mail message</param>
        /// <returns>List of file names</returns>
        public List<string> GetAttachedFileName(MailMessage message)
        {
            // Regular attachments are listed first, then inline resources. Resources with a blank
            // file name are skipped, but attachments are not checked for a blank name.
            var attachedFiles = new List<string>();
            foreach (var attachment in message.Attachments)
            {
                var extension = FilePath.GetExtension(attachment.FileName);
                var fileName = FilePath.GetFileNameWithoutExtension(attachment.FileName) + extension;
                attachedFiles.Add(fileName);
            }

            foreach (var resource in message.Resources)
            {
                if (string.IsNullOrWhiteSpace(resource.FileName))
                    continue;
                var extension = FilePath.GetExtension(resource.FileName);
                var fileName = FilePath.GetFileNameWithoutExtension(resource.FileName) + extension;
                attachedFiles.Add(fileName);
            }

            return attachedFiles;
        }

        /// <summary>
        /// Gets a mail message by its unique ID along with its sequence number
        /// </summary>
        /// <param name="uniqueId">The unique identifier of the email message</param>
        /// <returns>Tuple containing the MailMessage and its sequence number</returns>
        public (MailMessage Message, long? SequenceNumber) GetMailMessageWithSequenceNumber(string uniqueId, EmailFilters emailFilters = null)
        {
            // Without a client, or with a blank id, the method returns (null, null) without
            // raising any event.
            if (Client == null || string.IsNullOrWhiteSpace(uniqueId))
                return (null, null);

            try
            {
                // Selects a folder only if none is selected yet. An already selected folder is
                // kept even when emailFilters names a different one.
                EnsureFolderSelected(emailFilters);

                // Looking up the info first means a unique id the server does not know ends here,
                // with a warning and (null, null).
                var info = Client.GetMessageInfo(uniqueId, AllListFields);

                if (info == null)
                {
                    if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                    {
                        RaiseEvent(new ServerEvent
                        {
                            Severity = ServerEventSeverity.Warning,
                            Message = $"No email found with UniqueId '{uniqueId}'"
                        });
                    }

                    return (null, null);
                }

                // The full message is fetched in a second request. The sequence number returned
                // comes from the info lookup above.
                var mailMessage = Client.GetMailMessage(uniqueId);

                if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                {
                    RaiseEvent(new ServerEvent
                    {
                        Severity = ServerEventSeverity.Info,
                        Message = $"Retrieved email with UniqueId '{uniqueId}', SequenceNumber: {info.SequenceNumber}"
                    });
                }

                return (mailMessage, info.SequenceNumber);
            }
            catch (Exception ex)
            {
                // Any error is reported as an Error event and turned into (null, null), so the
                // return value alone does not tell a failure apart from a missing message.
                RaiseEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Error,
                    Message = $"Failed to retrieve email message with UniqueId '{uniqueId}': {ex.Message}",
                    ErrorInfo = new ErrorInfo(ex)
                });

                return (null, null);
            }
        }

        /// <summary>
        /// Keeps the current folder if it has a name. Otherwise it selects
        /// emailFilters.EmailFolder, or INBOX when that is blank or the filters are null.
        /// </summary>
        private void EnsureFolderSelected(EmailFilters emailFilters)
        {
            if (Client == null)
                return;

            // Check if folder is already selected
            try
            {
                var currentFolder = Client.CurrentFolder;
                if (currentFolder != null && !string.IsNullOrEmpty(currentFolder.Name))
                {
                    return; // Folder already selected
                }
            }
            catch
            {
                // CurrentFolder might throw if no folder is selected, continue to select folder
            }

            var folderName = emailFilters?.EmailFolder;
            if (string.IsNullOrWhiteSpace(folderName))
            {
                folderName = "INBOX";
            }

            // Read-only only when filters are given and MarkEmailAsRead is false. Null filters
            // open the folder read-write; for example, MarkEmailAsRead false gives readOnly true.
            var readOnly = emailFilters?.MarkEmailAsRead == false;

            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                RaiseEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = $"Selecting IMAP folder: {folderName} (ReadOnly: {readOnly})"
                });
            }

            Client.SelectFolder(folderName, readOnly);
        }

        /// <summary>
        /// Downloads an attachment to a stream
        /// </summary>
        /// <param name="UniqueId">The message string identifier</param>
        /// <param name="writer">The output stream</param>
        private void DownloadEmailAttachment(string UniqueId, Stream writer, EmailFilters emailFilters = null)
        {
            // Writes only one part: the first attachment if the message has any, otherwise the
            // first inline resource. The stream is closed right after that part is saved, and a
            // message with neither writes nothing.
            EnsureFolderSelected(emailFilters);

            var message = Client.GetMailMessage(UniqueId);
            foreach (var attachment in message.Attachments)
            {
                attachment.Save(writer);
                writer.Close();
                return;
            }
            foreach (var resource in message.Resources)
            {
                resource.Save(writer);
                writer.Close();
                return;
            }
        }

        /// <summary>
        /// Writes the downloaded part to localFolder combined with localName, creating the folder
        /// tree first. On any failure the partial file is deleted before the error is rethrown.
        /// </summary>
        public void Download(string UniqueId, string localFolder, string localName = null, EmailFilters emailFilters = null)
        {
            // A blank folder is rejected before any file or server work is done.
            if (string.IsNullOrWhiteSpace(localFolder))
                throw new FSException(Localizable.Messages.LocalFolderMustBeProvided.Text);

            var localPath = FilePath.Combine(localFolder, localName);

            try
            {
                // create local folder as we may be writing a file into a new folder.
                // this also allows subexpressions in the path as well.
                var dir = FilePath.GetDirectoryName(localPath);
                FilePath.CreateDirectory(dir);

                using (var stream = CPFileStream.CreateWrite(localPath))
                {
                    DownloadEmailAttachment(UniqueId, stream, emailFilters);
                }
            }
            catch (Exception e)
            {
                // The file is deleted on every failure, including when the stream could not be
                // opened. FSDataNotFoundException passes through unchanged, and every other
                // exception is wrapped in FSException.
                FilePath.DeleteFile(localPath);
                if (e is FSDataNotFoundException)
                    throw;

                // wrap in a file transfer exception
                throw new FSException(e);
            }
        }

        /// <summary>
        /// Disconnects but keeps the Client reference. A later Open sees that it is not connected
        /// and builds a new client.
        /// </summary>
        public void OnClose()
        {
            Client?.Disconnect();
        }

        /// <summary>
        /// Returns the next search result as (message, unique id) and advances NextIndex. A result
        /// of (null, null) means there was no search, the list is exhausted, or there is no client.
        /// </summary>
        public (MailMessage Message, string MessageId) ReadNextRecord()
        {
            if (Messages == null || NextIndex >= Messages.Count || Client == null)
                return (null, null);

            // The cursor moves before the fetch, so if the fetch throws, that message is skipped
            // on the next call.
            var imapMessageInfo = Messages[NextIndex++];

            // Fetched and flagged by unique id, which stays stable even if messages are expunged
            // between the search and this call.
            var message = Client.GetMailMessage(imapMessageInfo.UniqueId);

            // Mark as read when the message has attachments and marking is enabled
            if (_markEmailAsRead && ((message.Attachments?.Count > 0) || (message.Resources?.Count > 0)))
            {
                // Only messages with attachments or inline resources are flagged Seen; the rest
                // stay unread. When the search opened the folder read-only because MarkEmailAsRead
                // was false, _markEmailAsRead is false as well, so no flag change is attempted.
                Client.SetMessageFlags(imapMessageInfo.UniqueId, ImapFlagAction.Add, ImapMessageFlags.Seen);
            }

            return (message, imapMessageInfo.UniqueId);
        }

        /// <summary>
        /// Searches emails based on criteria from EmailFilters including folder,
        /// read/unread status, and sender/subject/body filters.
        /// </summary>
        /// <param name="emailFilters">Filter criteria including folder, sender/subject patterns, body and mail status</param>
        /// <returns>A collection of matched email messages</returns>
        private ImapMessageCollection SearchMessages(EmailFilters emailFilters)
        {
            // Returns null without a client, and Open stores that null in Messages, so
            // ReadNextRecord returns (null, null).
            if (Client == null)
                return null;

            // The TLS socket is checked before the folder is selected.
            ReconnectClientIfNeeded(emailFilters);

            // Stored for ReadNextRecord, which flags messages Seen only while this is true.
            _markEmailAsRead = emailFilters.MarkEmailAsRead;
            // Unlike EnsureFolderSelected, this always reselects the folder named in the filters,
            // read-only when messages must not be marked as read.
            Client.SelectFolder(emailFilters.EmailFolder, !emailFilters.MarkEmailAsRead);

            var searchParameters = new List<ImapSearchParameter>();

            if (!string.IsNullOrWhiteSpace(emailFilters.FromFilter))
            {
                ProcessFromFilter(emailFilters.FromFilter, searchParameters);
            }

            if (!string.IsNullOrWhiteSpace(emailFilters.SubjectFilter))
            {
                ProcessSubjectFilter(emailFilters.SubjectFilter, searchParameters);
            }

            // Body filter
            if (!string.IsNullOrWhiteSpace(emailFilters.Body))
            {
                searchParameters.Add(ImapSearchParameter.Body(emailFilters.Body));
            }

            // Always appended, so the array is never empty. NotSeen limits the search to unread
            // mail, while All matches everything and leaves the other terms to do the filtering.
            searchParameters.Add(emailFilters.ReadUnreadOnly
                ? ImapSearchParameter.NotSeen
                : ImapSearchParameter.All);

            // The listed parameters are combined by the server as AND; several From includes
            // are joined into a single OR term beforehand.
            var messages = Client.Search(InfoAndAttachmentAndHeaderFlags, searchParameters.ToArray());
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                // Counts only the results that report an attachment, though the whole result set
                // is returned and read.
                var attachmentCount = messages.Where(x => x.HasAttachment).Count();

                var message = attachmentCount == 0
                    ? string.Format(Localizable.Messages.NoUnreadEmailWithAttachmentsFound.Text)
                    : string.Format(Localizable.Messages.NumberOfUnreadEmailsWithAttachments.Text, attachmentCount);

                RaiseEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = message
                });
            }

            return messages;
        }

        /// <summary>
        /// Splits the comma list into trimmed addresses. Either all are includes, joined into one
        /// OR term, or all are excludes prefixed with '!', each added as its own NOT term.
        /// </summary>
        private void ProcessFromFilter(string fromFilter, List<ImapSearchParameter> searchParameters)
        {
            var fromPatterns = fromFilter.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Trim())
                .Where(e => !string.IsNullOrWhiteSpace(e))
                .ToList();

            // A filter made only of commas or spaces adds nothing.
            if (fromPatterns.Count == 0)
                return;

            // Validate mixed usage
            var hasIncludes = false;
            var hasExcludes = false;

            foreach (var pattern in fromPatterns)
            {
                if (pattern.StartsWith("!"))
                    hasExcludes = true;
                else
                    hasIncludes = true;

                if (hasIncludes && hasExcludes)
                {
                    var conflictMessage =
                        "Invalid From filter: Cannot mix include and exclude email addresses. " +
                        "Use either email addresses to include (e.g., 'sender@example.com') OR " +
                        "email addresses to exclude with '!' prefix (e.g., '!spam@example.com'), but not both.";

                    RaiseEvent(new ServerEvent
                    {
                        Severity = ServerEventSeverity.Error,
                        Message = conflictMessage
                    });
                    return;
                }
            }

            // Build the IMAP search parameters for each address
            var includeParameters = new List<ImapSearchParameter>();
            foreach (var equalArgument in fromPatterns)
            {
                if (equalArgument.StartsWith("!"))
                {
                    var emailAddress = equalArgument.Substring(1).Trim();
                    if (string.IsNullOrWhiteSpace(emailAddress))
                    {
                        var invalidExclusion = "Invalid From filter: Empty email address after '!' prefix. Example of valid exclusion: '!spam@example.com'";

                        RaiseEvent(new ServerEvent
                        {
                            Severity = ServerEventSeverity.Error,
                            Message = invalidExclusion
                        });
                    }
                    searchParameters.Add(ImapSearchParameter.Not(ImapSearchParameter.From(emailAddress)));
                }
                else
                {
                    includeParameters.Add(ImapSearchParameter.From(equalArgument));
                }
            }

            // Aggregate folds from the left, so three includes a, b and c become OR(OR(a, b), c).
            // A single include is added as a plain From term.
            if (includeParameters.Count > 0)
                searchParameters.Add(includeParameters.Aggregate((a, b) => ImapSearchParameter.Or(a, b)));
        }

        /// <summary>
        /// Uses the same split and mixed-use check as ProcessFromFilter, but include keywords are
        /// not ORed. Each becomes its own term, so every keyword must appear in the subject.
        /// </summary>
        private void ProcessSubjectFilter(string subjectFilter, List<ImapSearchParameter> searchParameters)
        {
            var subjectPatterns = subjectFilter.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .ToList();

            if (subjectPatterns.Count == 0)
                return;

            // Validate mixed usage
            var hasIncludes = false;
            var hasExcludes = false;

            foreach (string pattern in subjectPatterns)
            {
                if (pattern.StartsWith("!"))
                    hasExcludes = true;
                else
                    hasIncludes = true;

                // Mixing include and exclude keywords raises an Error event and adds no Subject
                // term at all.
                if (hasIncludes && hasExcludes)
                {
                    var conflictMessage =
                        "Invalid Subject filter: Cannot mix include and exclude keywords. " +
                        "Use either keywords to include (e.g., 'Invoice') OR " +
                        "keywords to exclude with '!' prefix (e.g., '!OFFER'), but not both.";

                    RaiseEvent(new ServerEvent
                    {
                        Severity = ServerEventSeverity.Error,
                        Message = conflictMessage
                    });
                    return;
                }
            }

            // Build the IMAP search parameters for each keyword
            foreach (string subjectPattern in subjectPatterns)
            {
                if (subjectPattern.StartsWith("!"))
                {
                    var keyword = subjectPattern.Substring(1).Trim();
                    if (string.IsNullOrWhiteSpace(keyword))
                    {
                        var invalidExclusion = "Invalid Subject filter: Empty keyword after '!' prefix. Example of valid exclusion: '!OFFER'";

                        RaiseEvent(new ServerEvent
                        {
                            Severity = ServerEventSeverity.Error,
                            Message = invalidExclusion
                        });
                    }
                    searchParameters.Add(ImapSearchParameter.Not(ImapSearchParameter.Subject(keyword)));
                }
                else
                {
                    searchParameters.Add(ImapSearchParameter.Subject(subjectPattern));
                }
            }
        }

        /// <summary>
        /// Does nothing while the TLS socket reports connected. Otherwise it disconnects and
        /// disposes the old client and calls Open, which builds a new client because the old one no
        /// longer reports connected.
        /// </summary>
        private void ReconnectClientIfNeeded(EmailFilters emailFilters)
        {
            if (Client.TlsSocket.Connected)
                return;
            
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                RaiseEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = string.Format(Localizable.Messages.ConnectionClosedAttemptingToReconnect.Text)
                });
            }

            Client.Disconnect();
            Client.Dispose();
            // Open catches its own errors, so a failed reconnect surfaces here only as an Error
            // event, not as an exception.
            Open(emailFilters);

            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                RaiseEvent(new ServerEvent
                {
                    Severity = ServerEventSeverity.Info,
                    Message = string.Format(Localizable.Messages.ConnectionCreatedSuccessfully.Text)
                });
            }
        }

        /// <summary>
        /// Takes the OAuth2 path when the authenticator info asks for it, and otherwise logs in
        /// with a user name and password.
        /// </summary>
        private Rebex.Net.Imap CreateAndConnectClient()
        {
            if (_emailConnectInfo.OAuth2AutheticatorInfoBase.UseOAuth2Authentication)
            {
                // The async OAuth2 path runs on the thread pool and is waited on synchronously. A
                // failure there arrives as an AggregateException, which Open catches and reports.
                var task = Task.Run(RefreshTokenAndCreateConnection);
                task.Wait();
                return task.Result;
            }
            else
            {
                return CreateImapConnection();
            }
        }

        /// <summary>
        /// Refreshes the token once before connecting, and CreateImapOAuth2Connection refreshes it
        /// again after the socket is open.
        /// </summary>
        private async Task<Rebex.Net.Imap> RefreshTokenAndCreateConnection()
        {
            await RefreshToken();
            return await CreateImapOAuth2Connection();
        }

        private async Task<Rebex.Net.Imap> CreateImapOAuth2Connection()
        {
            var client = new Rebex.Net.Imap();
            // Connects with implicit TLS to the OAuth2 Url. This path does not read Port or
            // RequireSSL, which only the user name and password path uses.
            await client
                .ConnectAsync(_emailConnectInfo.OAuth2AutheticatorInfoBase.Url, SslMode.Implicit)
                .ConfigureAwait(false);
            // The second refresh happens after connecting, and the payload below reads AccessToken
            // after it.
            await RefreshToken();
            // Builds the SASL XOAUTH2 string: "user=" and the user name, a 0x01 separator,
            // "auth=Bearer " and the token, then two closing 0x01 separators. The next line
            // encodes the result as ASCII Base64.
            var payload = string.Format("user={0}{1}auth=Bearer {2}{1}{1}", _emailConnectInfo.Authentication.UserName.Value, '\u0001', _emailConnectInfo.Authentication.AccessToken);
            var base64Payload = Convert.ToBase64String(Encoding.ASCII.GetBytes(payload));
            await client.LoginAsync(base64Payload, ImapAuthentication.OAuth20).ConfigureAwait(false);
            return client;
        }

        private async Task RefreshToken()
        {
            // The authenticator is chosen from the configured protocol and OAuth2 settings. The
            // refresh is given the shared Authentication object, whose AccessToken the login
            // payload reads.
            var oauth2Authenticator = OAuth2AuthenticatorFactory.GetAuthenticator(_emailConnectInfo.EmailProtocol, _emailConnectInfo.OAuth2AutheticatorInfoBase);
            await oauth2Authenticator.RequestRefreshTokenAsync(_emailConnectInfo.Authentication);
        }

        private Rebex.Net.Imap CreateImapConnection()
        {
            // RequireSSL true means TLS from the first byte (implicit TLS). False means a plain
            // connection on the configured port.
            var sslMode = _emailConnectInfo.RequireSSL ? SslMode.Implicit : SslMode.None;

            var newClient = new Rebex.Net.Imap();
            newClient.Connect(_emailConnectInfo.Url, _emailConnectInfo.Port, sslMode);
            newClient.Login(_emailConnectInfo.UserName.Value, _emailConnectInfo.Password.Value, ImapAuthentication.Secure);
            return newClient;
        }
    }
}
