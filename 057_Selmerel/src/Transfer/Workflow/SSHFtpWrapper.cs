using Selmerel.Core;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Enumeration;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// SFTP wrapper over SSH.NET's SftpClient. SSH authenticates while connecting, so Connect logs
    /// in with the connection info and Login only connects when that has not happened yet.
    /// </summary>
    public class SSHFtpWrapper : RemoteFileWrapperBase
    {
        public SSHFtpWrapper(LoggingLevel logLevel = LoggingLevel.Off, bool disableSftp4 = false)
        {
            LogLevel = logLevel;
            // SSH.NET speaks SFTP version 3 only, so version 4 is never negotiated either way.
            DisableSftp4 = disableSftp4;
        }

        public bool DisableSftp4 { get; }

        private SftpClient Client { get; set; }

        public override RemoteFileState State => Client?.IsConnected == true ? RemoteFileState.Ready : RemoteFileState.Disconnected;

        public override bool IsAuthenticated => Client?.IsConnected ?? false;

        public override void Login(FtpConnectInfo info)
        {
            if (!IsAuthenticated)
                Connect(info);
        }

        public override void Connect(FtpConnectInfo info)
        {
            Client?.Dispose();
            Client = new SftpClient(CreateConnectionInfo(info));
            Client.Connect();
        }

        /// <summary>
        /// Password authentication, or the private key file (with its passphrase) when the SFTP
        /// details ask for key authentication.
        /// </summary>
        internal static ConnectionInfo CreateConnectionInfo(FtpConnectInfo info, FilePath privateKey = null, string passphrase = null)
        {
            var userName = info.UserName.Value;
            if (info.Details is SftpProtocolDetails sftp && sftp.AuthenticationType == SftpAuthType.PrivateKey)
            {
                privateKey = sftp.AuthenticationFile;
                passphrase = sftp.AuthenticationFilePassphrase?.Value;
            }

            Renci.SshNet.AuthenticationMethod method = !string.IsNullOrWhiteSpace(privateKey?.UncPath)
                ? new PrivateKeyAuthenticationMethod(userName, string.IsNullOrEmpty(passphrase)
                    ? new PrivateKeyFile(privateKey.UncPath)
                    : new PrivateKeyFile(privateKey.UncPath, passphrase))
                : new PasswordAuthenticationMethod(userName, info.Password.Value ?? string.Empty);

            var port = info.Port > 0 ? info.Port : info.Details.GetDefaultPort();
            var connectionInfo = new ConnectionInfo(info.Url, port, userName, method);
            if (info.Timeout > 0)
                connectionInfo.Timeout = TimeSpan.FromSeconds(info.Timeout);
            return connectionInfo;
        }

        public override void Disconnect()
        {
            if (Client?.IsConnected == true)
                Client.Disconnect();
        }

        public override string GetHomeDir()
        {
            return Client?.WorkingDirectory ?? string.Empty;
        }

        /// <summary>
        /// Items of the folder whose names match the filter (all when it is null); with
        /// includeSubdirectories the files of every subfolder follow, together with the folders.
        /// </summary>
        public override FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false)
        {
            var result = new List<FtpFileStruct>();
            AddItems(result, string.IsNullOrEmpty(path) ? "." : path, filter ?? "*", includeSubdirectories);
            return result.ToArray();
        }

        private void AddItems(List<FtpFileStruct> result, string path, string filter, bool includeSubdirectories)
        {
            foreach (var item in Client.ListDirectory(path).Where(i => i.Name != "." && i.Name != ".."))
            {
                if (item.IsDirectory && includeSubdirectories)
                {
                    result.Add(ToFileStruct(item));
                    AddItems(result, item.FullName, filter, true);
                }
                else if (FileSystemName.MatchesSimpleExpression(filter, item.Name))
                {
                    result.Add(ToFileStruct(item));
                }
            }
        }

        private static FtpFileStruct ToFileStruct(ISftpFile item) => new()
        {
            CreateTime = item.LastWriteTime,
            IsDirectory = item.IsDirectory,
            Name = item.Name,
            Size = item.Length,
            Path = item.FullName
        };

        /// <summary>
        /// Downloads the remote file, or the files matching a wildcard name, into the local folder.
        /// </summary>
        public override void GetFiles(string remotePath, string localPath)
        {
            var folder = GetFolder(remotePath);
            foreach (var file in GetList(folder, Path.GetFileName(remotePath)).Where(f => !f.IsDirectory))
            {
                using var stream = File.Create(Path.Combine(localPath, file.Name));
                Client.DownloadFile(file.Path, stream);
            }
        }

        public override void GetFile(string remotePath, Stream writer)
        {
            Client.DownloadFile(remotePath, writer);
        }

        /// <summary>
        /// Uploads the local file, or the files matching a wildcard name, into the remote folder,
        /// which is created when missing.
        /// </summary>
        public override void PutFiles(string localPath, string remotePath)
        {
            if (!Client.Exists(remotePath))
                Client.CreateDirectory(remotePath);

            var localFolder = Path.GetDirectoryName(localPath);
            foreach (var file in Directory.GetFiles(string.IsNullOrEmpty(localFolder) ? "." : localFolder, Path.GetFileName(localPath)))
            {
                using var stream = File.OpenRead(file);
                Client.UploadFile(stream, remotePath.TrimEnd('/') + "/" + Path.GetFileName(file), true);
            }
        }

        public override void PutFile(Stream stream, string remotePath)
        {
            Client.UploadFile(stream, remotePath, true);
        }

        public override FtpFileStruct GetInfo(string remotePath)
        {
            return ToFileStruct(Client.Get(remotePath));
        }

        public override void PutFileUnique(string localPath, string remotePath)
        {
            throw new InvalidOperationException(Messages.PutFileUniqueIsNotSupportedWithThisProtocol.Text);
        }

        public override void Rename(string path, string newFileName)
        {
            Client.RenameFile(path, newFileName);
        }

        public override void RemoveDirectory(string path)
        {
            Client.DeleteDirectory(path);
        }

        public override void DeleteFile(string path)
        {
            Client.DeleteFile(path);
        }

        public override FtpConnectionState GetConnectionState()
        {
            // Only the connected flag is reported; the second value is always zero.
            return new FtpConnectionState(Client?.IsConnected ?? false, 0);
        }

        public override string[] GetFolderList(string path)
        {
            return GetList(path).Where(f => f.IsDirectory).Select(f => f.Name).ToArray();
        }

        public override string[] GetFileList(string path)
        {
            return GetList(path).Where(f => !f.IsDirectory).Select(f => f.Name).ToArray();
        }

        public override void CreateDirectory(string remotePath)
        {
            Client.CreateDirectory(remotePath);
        }

        /// <summary>
        /// Deletes the folder with everything below it.
        /// </summary>
        public override void DeleteFolder(string Path)
        {
            foreach (var item in Client.ListDirectory(Path).Where(i => i.Name != "." && i.Name != ".."))
            {
                if (item.IsDirectory)
                    DeleteFolder(item.FullName);
                else
                    Client.DeleteFile(item.FullName);
            }

            Client.DeleteDirectory(Path);
        }

        private static string GetFolder(string remotePath)
        {
            var index = remotePath.LastIndexOf('/');
            return index < 0 ? "." : index == 0 ? "/" : remotePath.Substring(0, index);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Client?.Dispose();
            base.Dispose(disposing);
        }
    }
}
