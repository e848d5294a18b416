// Stand-in for the Rebex library (FTP/FTPS client of Rebex.Net), written from the calls this product
// makes. It is not the vendor's code; the work is handed on to FluentFTP. FluentFTP connects and logs in
// in one step, so Connect only records the server and SSL mode (and Secure switches that mode to
// explicit TLS); the connection itself opens in Login, whose errors therefore include connect errors.
using System.Net;
using FluentFTP;
using Rebex.IO;
using FE = FluentFTP.Exceptions;

namespace Rebex.Net
{
    /// <summary>Same members, in the same order, as the product's own ProxyType.</summary>
    public enum ProxyType { Socks4, Socks4A, Socks5, HttpConnect, FtpSite, FtpUser, FtpOpen }

    /// <summary>Proxy settings. Held only: the product gives no proxy host, so no proxy is used.</summary>
    public class FtpProxy
    {
        public ProxyType ProxyType { get; set; }
        public int Port { get; set; }
        public NetworkCredential Credentials { get; set; }
    }

    public class FtpSettings
    {
        /// <summary>Send NOOP on the control connection during long transfers.</summary>
        public bool KeepAliveDuringTransfer { get; set; }
        /// <summary>Seconds between keep-alive commands.</summary>
        public int KeepAliveDuringTransferInterval { get; set; } = 60;
        /// <summary>Accept any server certificate.</summary>
        public bool SslAcceptAllCertificates { get; set; }
        // Accepted for the callers; FluentFTP resumes TLS sessions, flushes and serializes calls by itself.
        public bool ReuseControlConnectionSession { get; set; }
        public bool EnableControlConnectionFlushing { get; set; }
        public bool EnableMultipleBlockingCalls { get; set; }
    }

    public class FtpResponse
    {
        public FtpResponse(int code, string description)
        {
            Code = code;
            Description = description;
        }

        public int Code { get; }
        public string Description { get; }
    }

    public class FtpException : NetworkSessionException
    {
        public FtpException(string message, string protocolCode = null, Exception inner = null) : base(message, inner)
        {
            ProtocolCode = protocolCode;
            if (int.TryParse(protocolCode, out var code))
                Response = new FtpResponse(code, message);
        }

        /// <summary>The server reply, e.g. code 530 when the login was refused; null for other errors.</summary>
        public FtpResponse Response { get; }
        /// <summary>The reply code as text, e.g. "550".</summary>
        public string ProtocolCode { get; }
    }

    public class FtpItem : FileSystemItem
    {
        public DateTime Modified { get; set; }
    }

    public class FtpItemCollection : List<FtpItem> { }

    public class ConnectionState
    {
        public ConnectionState(bool connected, int nativeErrorCode)
        {
            Connected = connected;
            NativeErrorCode = nativeErrorCode;
        }

        public bool Connected { get; }
        public int NativeErrorCode { get; }
    }

    public class FtpTransferProgressChangedEventArgs : TransferProgressChangedEventArgs { }

    public class Ftp : IDisposable
    {
        private FtpClient _client;
        private string _host;
        private int _port;
        private SslMode _security;
        private bool _connectPending;
        private int _busy;

        public FtpSettings Settings { get; } = new();
        public bool Passive { get; set; } = true;
        /// <summary>Milliseconds.</summary>
        public int Timeout { get; set; } = 60000;
        public FtpProxy Proxy { get; set; }
        public ILogWriter LogWriter { get; set; }

        public event EventHandler<FtpTransferProgressChangedEventArgs> TransferProgressChanged;

        public bool IsConnected => _connectPending || _client?.IsConnected == true;
        public bool IsAuthenticated => _client?.IsConnected == true && _client.IsAuthenticated;
        public bool IsBusy => Volatile.Read(ref _busy) > 0;

        /// <param name="serverPort">0 picks 21, or 990 for implicit TLS.</param>
        public void Connect(string serverName, int serverPort = 0, SslMode security = SslMode.None)
        {
            Disconnect();
            (_host, _port, _security, _connectPending) = (serverName, serverPort, security, true);
        }

        /// <summary>Asks for TLS (AUTH TLS) on the connection that Login opens.</summary>
        public void Secure()
        {
            if (!_connectPending)
                throw new FtpException("Secure is called after Connect and before Login.");
            if (_security == SslMode.None)
                _security = SslMode.Explicit;
        }

        public void Login(string userName, string password)
        {
            if (!_connectPending)
                throw new FtpException("Not connected.");
            var client = new FtpClient(_host, userName ?? "anonymous", password ?? string.Empty, _port);
            var config = client.Config;
            config.EncryptionMode = _security switch
            {
                SslMode.Implicit => FtpEncryptionMode.Implicit,
                SslMode.Explicit => FtpEncryptionMode.Explicit,
                _ => FtpEncryptionMode.None
            };
            config.DataConnectionType = Passive ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
            config.ConnectTimeout = config.ReadTimeout = config.DataConnectionConnectTimeout = config.DataConnectionReadTimeout = Timeout;
            config.ValidateAnyCertificate = Settings.SslAcceptAllCertificates;
            config.NoopInterval = Settings.KeepAliveDuringTransfer ? Settings.KeepAliveDuringTransferInterval * 1000 : 0;
            if (LogWriter != null)
                client.LegacyLogger = (level, text) => LogWriter.Write(level switch
                {
                    FtpTraceLevel.Verbose => LogLevel.Verbose,
                    FtpTraceLevel.Error => LogLevel.Error,
                    _ => LogLevel.Info
                }, "Ftp", text);
            try
            {
                client.Connect();
            }
            catch (Exception e) when (Wrap(e) is { } wrapped)
            {
                client.Dispose();
                throw wrapped;
            }
            _client = client;
            _connectPending = false;
        }

        public void Disconnect()
        {
            _connectPending = false;
            var client = _client;
            _client = null;
            if (client == null)
                return;
            try
            {
                if (client.IsConnected)
                    client.Disconnect();
            }
            finally
            {
                client.Dispose();
            }
        }

        public void Dispose() => Disconnect();

        public ConnectionState GetConnectionState() => new(IsConnected, 0);

        private static FtpException Wrap(Exception e)
        {
            if (e is not (FE.FtpException or IOException or TimeoutException or System.Net.Sockets.SocketException
                or System.Security.Authentication.AuthenticationException))
                return null;
            var command = e as FE.FtpCommandException ?? e.InnerException as FE.FtpCommandException;
            return new FtpException(command?.Message ?? e.Message, command?.CompletionCode, e);
        }

        private T Run<T>(Func<FtpClient, T> action)
        {
            var client = _client ?? throw new FtpException("Not connected or not logged in.");
            Interlocked.Increment(ref _busy);
            try { return action(client); }
            catch (Exception e) when (Wrap(e) is { } wrapped) { throw wrapped; }
            finally { Interlocked.Decrement(ref _busy); }
        }

        private void Run(Action<FtpClient> action) => Run(c => { action(c); return true; });

        public void ChangeDirectory(string remotePath) => Run(c => c.SetWorkingDirectory(remotePath));
        public bool DirectoryExists(string remotePath) => Run(c => c.DirectoryExists(remotePath));
        public void CreateDirectory(string remotePath) => Run(c => c.CreateDirectory(remotePath, true));

        /// <summary>A new name without a slash stays in the directory of the old one.</summary>
        public void Rename(string fromPath, string toPath) => Run(c =>
        {
            if (!toPath.Contains('/'))
                toPath = fromPath.Substring(0, fromPath.LastIndexOf('/') + 1) + toPath;
            c.Rename(fromPath, toPath);
        });

        /// <summary>Removes an empty directory.</summary>
        public void RemoveDirectory(string remotePath) => Run(c =>
        {
            var reply = c.Execute("RMD " + remotePath);
            if (!reply.Success)
                throw new FtpException(reply.ErrorMessage ?? reply.Message, reply.Code);
        });

        /// <summary>Lists a directory; a last segment with * or ? filters by name (e.g. "/in/*.csv").</summary>
        public FtpItemCollection GetList(string remotePath) => Run(c =>
        {
            var (dir, mask) = SplitMask(remotePath);
            var result = new FtpItemCollection();
            result.AddRange(c.GetListing(dir).Where(i => mask == null || FileSet.WildcardMatch(mask, i.Name)).Select(ToItem));
            return result;
        });

        /// <summary>Files under the set's base path that match its mask, with their directories if asked for.</summary>
        public FtpItemCollection GetItems(FileSet fileSet) => Run(c =>
        {
            var deep = fileSet.Mode is TraversalMode.Recursive or TraversalMode.MatchFilesDeep;
            var all = c.GetListing(fileSet.BasePath, deep ? FtpListOption.Recursive : FtpListOption.Auto);
            var files = all.Where(i => i.Type == FtpObjectType.File && fileSet.IsMatch(i.Name)).ToList();
            var result = new FtpItemCollection();
            if (fileSet.ContainingDirectoriesIncluded)
                result.AddRange(all.Where(d => d.Type == FtpObjectType.Directory
                    && files.Any(f => f.FullName.StartsWith(d.FullName.TrimEnd('/') + "/", StringComparison.Ordinal))).Select(ToItem));
            result.AddRange(files.Select(ToItem));
            return result;
        });

        /// <summary>Deletes a file, the files matching a mask, or a directory (with Recursive, its whole tree).</summary>
        public void Delete(string remotePath, TraversalMode traversalMode) => Run(c =>
        {
            var (dir, mask) = SplitMask(remotePath);
            var deep = traversalMode is TraversalMode.Recursive or TraversalMode.MatchFilesDeep;
            if (mask == null && c.DirectoryExists(remotePath))
            {
                if (traversalMode == TraversalMode.Recursive)
                    c.DeleteDirectory(remotePath);
                else
                    foreach (var file in c.GetListing(remotePath).Where(i => i.Type == FtpObjectType.File))
                        c.DeleteFile(file.FullName);
            }
            else if (mask == null)
                c.DeleteFile(remotePath);
            else
                foreach (var file in c.GetListing(dir, deep ? FtpListOption.Recursive : FtpListOption.Auto)
                             .Where(i => i.Type == FtpObjectType.File && FileSet.WildcardMatch(mask, i.Name)))
                    c.DeleteFile(file.FullName);
        });

        /// <summary>Downloads a file, the files matching a mask, or a directory's files into the local directory (overwriting).</summary>
        public void Download(string remotePath, string localPath, TraversalMode traversalMode, TransferMethod transferMethod,
            ActionOnExistingFiles actionOnExistingFiles) => Run(c =>
        {
            var sources = RemoteSources(c, remotePath, traversalMode);
            var batch = new Batch(TransferAction.Download, sources);
            foreach (var (item, relative) in sources)
            {
                var target = Path.Combine(localPath, relative.Replace('/', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target))!);
                Transfer(batch, item, target, p => c.DownloadFile(target, item.Path, FtpLocalExists.Overwrite, FtpVerify.None, p) != FtpStatus.Failed);
            }
        });

        /// <summary>Uploads a file, the files matching a mask, or a directory's files into the remote directory (overwriting).</summary>
        public void Upload(string localPath, string remotePath, TraversalMode traversalMode, TransferMethod transferMethod,
            ActionOnExistingFiles actionOnExistingFiles) => Run(c =>
        {
            var sources = LocalSources(localPath, traversalMode);
            var batch = new Batch(TransferAction.Upload, sources);
            foreach (var (item, relative) in sources)
            {
                var target = remotePath.TrimEnd('/') + "/" + relative;
                Transfer(batch, item, target, p => c.UploadFile(item.Path, target, FtpRemoteExists.Overwrite, true, FtpVerify.None, p) != FtpStatus.Failed);
            }
        });

        /// <summary>Downloads one file into a stream; returns the number of bytes.</summary>
        public long GetFile(string remotePath, Stream outputStream) => Run(c =>
        {
            var item = new FileSystemItem { Name = Path.GetFileName(remotePath), Path = remotePath };
            return Transfer(new Batch(TransferAction.Download, new() { (item, item.Name) }), item, null,
                p => c.DownloadStream(outputStream, remotePath, 0, p));
        });

        /// <summary>Uploads a stream to one remote file (replacing it); returns the number of bytes.</summary>
        public long PutFile(Stream sourceStream, string remotePath) => Run(c =>
        {
            var item = new FileSystemItem { Name = Path.GetFileName(remotePath), Path = remotePath };
            return Transfer(new Batch(TransferAction.Upload, new() { (item, item.Name) }), item, remotePath,
                p => c.UploadStream(sourceStream, remotePath, FtpRemoteExists.Overwrite, true, p) != FtpStatus.Failed);
        });

        private static FtpItem ToItem(FtpListItem i) => new()
        {
            Name = i.Name,
            Path = i.FullName,
            IsDirectory = i.Type == FtpObjectType.Directory,
            Length = Math.Max(i.Size, 0),
            Modified = i.Modified,
            LastWriteTime = i.Modified == DateTime.MinValue ? null : i.Modified
        };

        private static (string Directory, string Mask) SplitMask(string path)
        {
            if (string.IsNullOrEmpty(path))
                return (string.Empty, null);
            var slash = path.LastIndexOf('/');
            var name = path.Substring(slash + 1);
            if (!FileSet.HasWildcards(name))
                return (path, null);
            return (slash < 0 ? string.Empty : slash == 0 ? "/" : path.Substring(0, slash), name);
        }

        private static List<(FileSystemItem Item, string Relative)> RemoteSources(FtpClient c, string path, TraversalMode mode)
        {
            var (dir, mask) = SplitMask(path);
            if (mask == null && !c.DirectoryExists(path))
            {
                if (!c.FileExists(path))
                    throw new FtpException($"Remote file '{path}' was not found.", "550");
                var modified = c.GetModifiedTime(path);
                var file = new FileSystemItem
                {
                    Name = Path.GetFileName(path), Path = path, Length = Math.Max(c.GetFileSize(path), 0),
                    LastWriteTime = modified == DateTime.MinValue ? null : modified
                };
                return new() { (file, file.Name) };
            }
            var root = mask == null ? path : dir;
            var deep = mode is TraversalMode.Recursive or TraversalMode.MatchFilesDeep;
            var prefix = root.TrimEnd('/') + "/";
            return c.GetListing(root, deep ? FtpListOption.Recursive : FtpListOption.Auto)
                .Where(i => i.Type == FtpObjectType.File && (mask == null || FileSet.WildcardMatch(mask, i.Name)))
                .Select(i => ((FileSystemItem)ToItem(i), i.FullName.StartsWith(prefix, StringComparison.Ordinal) ? i.FullName.Substring(prefix.Length) : i.Name))
                .ToList();
        }

        private static List<(FileSystemItem Item, string Relative)> LocalSources(string path, TraversalMode mode)
        {
            var option = mode is TraversalMode.Recursive or TraversalMode.MatchFilesDeep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            var full = Path.GetFullPath(path);
            var root = Directory.Exists(full) ? full : Path.GetDirectoryName(full)!;
            string[] files;
            if (Directory.Exists(full))
                files = Directory.GetFiles(full, "*", option);
            else if (FileSet.HasWildcards(Path.GetFileName(full)))
                files = Directory.GetFiles(root, Path.GetFileName(full), option);
            else if (File.Exists(full))
                files = new[] { full };
            else
                throw new FileNotFoundException($"Local file '{path}' was not found.", path);
            return files.Select(f => new FileInfo(f)).Select(f => (new FileSystemItem
            {
                Name = f.Name, Path = f.FullName, Length = f.Length, LastWriteTime = f.LastWriteTime
            }, Path.GetRelativePath(root, f.FullName).Replace('\\', '/'))).ToList();
        }

        private sealed class Batch
        {
            public Batch(TransferAction action, List<(FileSystemItem Item, string Relative)> sources)
            {
                Action = action;
                FilesTotal = sources.Count;
                BytesTotal = sources.Sum(s => s.Item.Length);
            }

            public TransferAction Action { get; }
            public int FilesTotal { get; }
            public long BytesTotal { get; }
            public int FilesProcessed { get; set; }
            public int FilesTransferred { get; set; }
        }

        /// <summary>Runs one file transfer and raises FileTransferring, DataBlockProcessed and FileTransferred.</summary>
        private long Transfer(Batch batch, FileSystemItem source, string target, Func<Action<FtpProgress>, bool> transfer)
        {
            long done = 0;
            Raise(batch, TransferProgressState.FileTransferring, source, target, 0, 0, 0, 0);
            var ok = transfer(p =>
            {
                var since = p.TransferredBytes - done;
                done = p.TransferredBytes;
                Raise(batch, TransferProgressState.DataBlockProcessed, source, target, done, since, (long)p.TransferSpeed, Math.Clamp(p.Progress, 0, 100));
            });
            if (!ok)
                throw new FtpException($"Transfer of '{source.Path}' failed.");
            batch.FilesProcessed++;
            batch.FilesTransferred++;
            Raise(batch, TransferProgressState.FileTransferred, source, target, Math.Max(done, source.Length), 0, 0, 100);
            return done;
        }

        private void Raise(Batch batch, TransferProgressState state, FileSystemItem source, string target, long bytes, long since, long speed, double percent)
            => TransferProgressChanged?.Invoke(this, new FtpTransferProgressChangedEventArgs
            {
                Action = batch.Action,
                TransferState = state,
                SourceItem = source,
                TargetPath = target,
                BytesTransferred = bytes,
                BytesSinceLastEvent = since,
                BytesPerSecond = speed,
                BytesTotal = batch.BytesTotal,
                FilesTotal = batch.FilesTotal,
                FilesProcessed = batch.FilesProcessed,
                FilesTransferred = batch.FilesTransferred,
                CurrentFileProgressPercentage = percent
            });
    }
}
