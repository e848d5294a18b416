/*
 * Resolves and reads paths that start with em:\ and name a configured email connection. GetWebInfo
 * looks up the path's first node among the context's email connections. GetList opens a cached
 * reader for that mailbox and filter, walks the matching messages, turns their attachments into
 * em:\ paths, and reports each message through OnRaiseServerEvent. GetLocalCopy copies the content
 * behind such a path into a temporary file. Readers live in a static dictionary that every
 * instance shares, keyed by mailbox address and filter.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts.Base;
using Selmerel.DataContracts.Cloud;
using Selmerel.Localization;

namespace Selmerel.DataContracts
{
    public class EmailPath
    {
        /// <summary>
        /// There is one reader per key for the life of the process. A later call with the same key
        /// reuses that reader and ignores the connection info passed in.
        /// </summary>
        private static Dictionary<string, IMapEmailReader> Connections = new Dictionary<string, IMapEmailReader>();
        public delegate void RaiseServerEvent(ServerEvent serverEvent);
        public RaiseServerEvent OnRaiseServerEvent;
        public static bool IsEmailPath(string path)
        {
            return !string.IsNullOrEmpty(path) && path.ToLower().StartsWith("em:\\");
        }
        public static EmailConnectInfo GetWebInfo(string path, EmailConnectInfo emailConnectInfo, ResourceCatalogContext context = null, bool raiseErrorIfNotFound = true)
        {
            if(path == null)
            {
                throw new ArgumentNullException("context");
            }
            if(context == null)
            {
                throw new ArgumentNullException("context");
            }
            UriPath webPath = new UriPath(path);
            // The first node is the connection name, which selects the entry in
            // context.EmailConnections.
            string connection = webPath.Nodes[0];
            if(raiseErrorIfNotFound)
            {
                CheckPathAndContext(path, context);
            }
            if(context.EmailConnections.ContainsKey(connection))
            {
                var connectionInfo = context.EmailConnections[connection];
                // Stamps the lookup name on the returned info so that GetList can build paths
                // naming this connection.
                connectionInfo.sharedConnectionName = connection;
                return connectionInfo;
            }
            throw new ArgumentNullException("context");
        }

        private static void CheckPathAndContext(string path, ResourceCatalogContext context)
        {
            UriPath uriPath = new UriPath(path);
            if(uriPath.Protocol == "em:\\")
            {
                if(context == null)
                {
                    throw new CPException(Localizable.Messages.CloudPathsAreNotSupported.Text);
                }
                string name = uriPath.Nodes[0];
                if(string.IsNullOrEmpty(name))
                {
                    throw new CPException(string.Format(Selmerel.Localization.Localizable.Strings.InvalidFilePathP0, path));
                }
                // Accepts a name found in FileConnectionInfos or one of the fixed names Local and
                // SERVER. Any other name fails with a message naming both the connection and the
                // path.
                if(!((context.FileConnectionInfos.ContainsKey(name) || (name == "Local") || (name == "SERVER"))))
                {
                    throw new CPException(string.Format(Selmerel.Localization.Localizable.Messages.ConnectionP0UsedInFilePathP1IsNotDefinedInTheProjectOrArchiveOrServer.Text, name, path));
                }
            }
        }

        public static bool DirectoryExists(string path, Selmerel.Core.ResourceCatalogContext context)
        {
            return true;
        }

        public static IMapEmailReader GetConnection(EmailConnectInfo emailConnectInfo, string key)
        {
            IMapEmailReader connection = Connections.GetValueOrDefault(key);
            if(connection == null)
            {
                // The reader is created only on a cache miss and stored before returning, so the
                // next call with this key gets the same instance.
                connection = new IMapEmailReader(emailConnectInfo);
                Connections[key] = connection;
                return Connections[key];
            }
            return connection;
        }
        private static string GetKey(EmailConnectInfo emailConnectInfo, EmailFilters emailFilters)
        {
            var Email_Address = emailConnectInfo.ExtractEmailAddress();
            // For example, address "addr" and filters that render as "F" give the key "addr-F".
            // The key therefore depends on how EmailFilters converts to text.
            string key = $"{Email_Address}-{emailFilters}";
            return key;
        }
        public List<string> GetList(EmailConnectInfo emailConnectInfo, EmailFilters emailFilters)
        {
            string key = GetKey(emailConnectInfo, emailFilters);
            var connection = GetConnection(emailConnectInfo, key);
            List<string> lstFilePaths = new List<string>();
            connection.Open(emailFilters, SearchMessage: true);
            (var message, var UniqueId) = connection.ReadNextRecord();
            // Every branch advances with ReadNextRecord, including the skip branch. The loop ends
            // when a null message comes back.
            while(message != null)
            {
                RaiseEvent(new ServerEvent { Severity = ServerEventSeverity.Info, Message = Localizable.Messages.FoundNewEmail.Text });
                List<string> attachedFileName = connection.GetAttachedFileName(message);
                if(attachedFileName.Count == 0)
                {
                    (message, UniqueId) = connection.ReadNextRecord();
                    continue;
                }
                // All attachments of one message form a single comma-joined entry. For example,
                // connection Inbox, id 42 and files a.pdf and b.csv give
                // "em:\/Inbox/42/a.pdf,em:\/Inbox/42/b.csv". Messages without attachments add
                // nothing.
                lstFilePaths.Add(string.Join(",", attachedFileName.Select(x =>
                { return "em:\\" + "/" + emailConnectInfo.sharedConnectionName + "/" + UniqueId + "/" + x; })));
                (message, UniqueId) = connection.ReadNextRecord();
            }
            return lstFilePaths;
        }
        private void RaiseEvent(ServerEvent serverEvent)
        {
            // GetList calls this once per message found, before its attachments are checked.
            OnRaiseServerEvent.Invoke(serverEvent);
        }
        public static string GetLocalCopy (string sourceFile, string extension = null, IFileContext context = null)
        {
            try
            {
                if (IsEmailPath(sourceFile))
                {
                    // The temp name uses the EMTemp prefix and the given extension, and its path
                    // is returned once the copy completes.
                    string temp_file_name = TempFileManager.GetTempFileName("EMTemp", extension, null);
                    using (var source_stream = CPFileStream.CreateRead(sourceFile, context))
                    using (var target_stream = CPFileStream.CreateWrite(temp_file_name))
                    {
                        source_stream.CopyTo(target_stream);
                        return temp_file_name;
                    }
                }
                // Paths without the em:\ prefix yield null instead of a copy.
                return null;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // In QA, debug or instrumentation mode, a localized note naming the source file is
                // placed before the message. In every mode the original exception is kept as the
                // inner one.
                if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                {
                    message = string.Format(Localizable.Strings.ErrorCopyingSourceFileP0ToLocalStagingDirectory, sourceFile) + ex.Message;
                }
                throw new CPException(message, ex);
            }
        }
    }
}
