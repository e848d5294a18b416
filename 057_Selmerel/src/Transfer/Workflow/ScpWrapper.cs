using Selmerel.Core;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Enumeration;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// SCP wrapper over SSH.NET: files move through ScpClient; listing, renaming, deleting and
    /// creating folders run as shell commands (find, mv, rm, rmdir, mkdir) over the same SSH login.
    /// </summary>
    public class ScpWrapper : RemoteFileWrapperBase
    {
        public ScpWrapper(LoggingLevel logLevel = LoggingLevel.Off)
        {
            LogLevel = logLevel;
        }

        private ScpClient Scp { get; set; }
        private SshClient Ssh { get; set; }

        public override RemoteFileState State => Scp?.IsConnected == true ? RemoteFileState.Ready : RemoteFileState.Disconnected;

        public override bool IsAuthenticated => Scp?.IsConnected ?? false;

        public override void Login(FtpConnectInfo info)
        {
            if (!IsAuthenticated)
                Connect(info);
        }

        /// <summary>
        /// Logs in with the private key when the SCP details name one, else with the password.
        /// </summary>
        public override void Connect(FtpConnectInfo info)
        {
            DisposeClients();
            var privateKey = (info.Details as ScpProtocolDetails)?.PrivateKey;
            Scp = new ScpClient(SSHFtpWrapper.CreateConnectionInfo(info, privateKey));
            Ssh = new SshClient(SSHFtpWrapper.CreateConnectionInfo(info, privateKey));
            Scp.Connect();
            Ssh.Connect();
        }

        public override void Disconnect()
        {
            if (Scp?.IsConnected == true)
                Scp.Disconnect();
            if (Ssh?.IsConnected == true)
                Ssh.Disconnect();
        }

        public override string GetHomeDir()
        {
            return Ssh?.IsConnected == true ? Run("pwd").Trim() : string.Empty;
        }

        private static string Quote(string value) => "'" + value.Replace("'", "'\\''") + "'";

        /// <summary>
        /// Runs the command and returns its output; a non-zero exit status throws with the error text.
        /// </summary>
        private string Run(string commandText)
        {
            using var command = Ssh.RunCommand(commandText);
            if (command.ExitStatus != 0)
                throw new TransferException(command.Error);
            return command.Result;
        }

        private List<FtpFileStruct> Find(string path, string depth)
        {
            var output = Run($"find {Quote(path)} {depth} -printf '%y\\t%s\\t%T@\\t%f\\t%p\\n'");
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split('\t'))
                .Where(parts => parts.Length == 5)
                .Select(parts => new FtpFileStruct
                {
                    IsDirectory = parts[0] == "d",
                    Size = long.Parse(parts[1], CultureInfo.InvariantCulture),
                    CreateTime = DateTimeOffset.FromUnixTimeMilliseconds((long)(double.Parse(parts[2], CultureInfo.InvariantCulture) * 1000)).LocalDateTime,
                    Name = parts[3],
                    Path = parts[4]
                }).ToList();
        }

        /// <summary>
        /// Items of the folder whose names match the filter (all when it is null); with
        /// includeSubdirectories the files of every subfolder follow, together with the folders.
        /// </summary>
        public override FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false)
        {
            var items = Find(string.IsNullOrEmpty(path) ? "." : path, includeSubdirectories ? "-mindepth 1" : "-mindepth 1 -maxdepth 1");
            return items.Where(i => (includeSubdirectories && i.IsDirectory) || FileSystemName.MatchesSimpleExpression(filter ?? "*", i.Name)).ToArray();
        }

        /// <summary>
        /// Downloads the remote file, or the files matching a wildcard name, into the local folder.
        /// </summary>
        public override void GetFiles(string remotePath, string localPath)
        {
            var index = remotePath.LastIndexOf('/');
            var folder = index < 0 ? "." : index == 0 ? "/" : remotePath.Substring(0, index);
            foreach (var file in GetList(folder, Path.GetFileName(remotePath)).Where(f => !f.IsDirectory))
            {
                using var stream = File.Create(Path.Combine(localPath, file.Name));
                Scp.Download(file.Path, stream);
            }
        }

        public override void GetFile(string remotePath, Stream writer)
        {
            Scp.Download(remotePath, writer);
        }

        /// <summary>
        /// Uploads the local file, or the files matching a wildcard name, into the remote folder,
        /// which is created when missing.
        /// </summary>
        public override void PutFiles(string localPath, string remotePath)
        {
            CreateDirectory(remotePath);
            var localFolder = Path.GetDirectoryName(localPath);
            foreach (var file in Directory.GetFiles(string.IsNullOrEmpty(localFolder) ? "." : localFolder, Path.GetFileName(localPath)))
            {
                using var stream = File.OpenRead(file);
                Scp.Upload(stream, remotePath.TrimEnd('/') + "/" + Path.GetFileName(file));
            }
        }

        public override void PutFile(Stream stream, string remotePath)
        {
            Scp.Upload(stream, remotePath);
        }

        public override FtpFileStruct GetInfo(string remotePath)
        {
            return Find(remotePath, "-maxdepth 0").FirstOrDefault();
        }

        public override void PutFileUnique(string localPath, string remotePath)
        {
            throw new InvalidOperationException(Messages.PutFileUniqueIsNotSupportedWithThisProtocol.Text);
        }

        public override void Rename(string path, string newFileName)
        {
            Run($"mv {Quote(path)} {Quote(newFileName)}");
        }

        public override void RemoveDirectory(string path)
        {
            Run($"rmdir {Quote(path)}");
        }

        public override void DeleteFile(string path)
        {
            Run($"rm -f {Quote(path)}");
        }

        public override FtpConnectionState GetConnectionState()
        {
            // Only the connected flag is reported; the second value is always zero.
            return new FtpConnectionState(Scp?.IsConnected ?? false, 0);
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
            Run($"mkdir -p {Quote(remotePath)}");
        }

        /// <summary>
        /// Deletes the folder with everything below it.
        /// </summary>
        public override void DeleteFolder(string Path)
        {
            Run($"rm -rf {Quote(Path)}");
        }

        private void DisposeClients()
        {
            Scp?.Dispose();
            Ssh?.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeClients();
            base.Dispose(disposing);
        }
    }
}
