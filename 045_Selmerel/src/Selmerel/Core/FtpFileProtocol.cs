/*
 * Wraps the Rebex Ftp client with the program's connection settings and file helpers. Connect
 * applies passive mode, keep-alive, timeout, proxy and TLS choices from FtpsProtocolDetails and
 * opens the session, after which Login authenticates and records whether directory changes are
 * needed. GetFiles and PutFiles read that recorded flag, and the listing methods turn library item
 * collections into FtpFileStruct values or plain name arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Rebex.IO;
using Rebex.Net;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents a Ftp file protocol including Ftps.
    /// </summary>
    public class FtpFileProtocol : Ftp
    {
        #region Member Fields

        /// <summary>
        /// Two cipher suite masks; SetTLSSettings picks the first when AllowedSuites is AllCiphers
        /// and the second otherwise.
        /// </summary>
        private const TlsCipherSuite AllCipherSuites = (TlsCipherSuite)873698327709876223L;
        private const TlsCipherSuite SecureCipherSuites = (TlsCipherSuite)873483661670875136L;

        /// <summary>
        /// Set by Login from DirectoryChangeRequired and false until a login succeeds; GetFiles and
        /// PutFiles change directory first when it is true.
        /// </summary>
        public bool _MustChangeDirectoryWhenProcessing;

        #endregion

        #region Login Methods

        public void Login(FtpConnectInfo info)
        {
            // A blank user name is passed as null rather than as empty text.
            var userName = string.IsNullOrWhiteSpace(info.UserName?.Value) ? null : info.UserName.Value;
            try
            {
                base.Login(userName, info.Password.Value);
            }
            catch (Exception)
            {
                // Drops the half-open session so a failed login leaves no connection behind before
                // the exception continues to the caller.
                Disconnect();
                throw;
            }

            // Read only after authentication succeeds, so a failed login keeps the previous value.
            _MustChangeDirectoryWhenProcessing = ((FtpsProtocolDetails)info.Details).DirectoryChangeRequired;
        }

        public void Connect(FtpConnectInfo info)
        {
            // A Details object of another type makes this cast throw InvalidCastException.
            var details = (FtpsProtocolDetails)info.Details;

            if (details != null)
            {
                Passive = details.PassiveMode;
                Settings.KeepAliveDuringTransfer = details.KeepSessionAliveDuringTransfer;
                Settings.KeepAliveDuringTransferInterval = details.SessionKeepAliveInterval;
            }

            // Multiplies by 1000, so a Timeout of 30 becomes 30000 for the client.
            Timeout = info.Timeout * 1000;

            if (info.Details.UseProxy)
            {
                // The proxy is set before Connect so the session opens through it.
                SetProxySettings(info);
            }

            SetTLSSettings(details, info);
            GetSecurity(details.SecurityType);
            Settings.ReuseControlConnectionSession = true;
            // Implicit mode negotiates TLS as soon as the socket opens, explicit mode can upgrade
            // later, and None stays plain.
            Connect(info.Url, info.Port, GetSecurity(details.SecurityType));
            if (details.SecureConnection)
            {
                // Secure() upgrades the already open plain control connection to TLS when
                // SecureConnection is set.
                Secure();
            }
        }

        private void SetTLSSettings(FtpsProtocolDetails details, FtpConnectInfo info)
        {
            TlsParameters tlsParameters = new TlsParameters();
            // With no details or SecurityType None, no TLS options are built.
            if (details != null && (details.SecurityType != FtpsSecurityType.None))
            {
                tlsParameters = new TlsParameters()
                {
                    CertificateVerifier = new CustomVerifier
                    {
                        AcceptIfCertificateNotAuthenticated = details.AcceptIfCertificateNotAuthenticated
                    },
                    AllowedSuites = details.AllowedSuites == FtpsAllowedSuites.AllCiphers
                        ? AllCipherSuites
                        : SecureCipherSuites,
                    CommonName = info.Url,
                };

                // Sets the client-wide setting to the same accept-untrusted choice given to the
                // verifier.
                Settings.SslAcceptAllCertificates = details.AcceptIfCertificateNotAuthenticated;

                // Starts empty and adds one flag per allowed option, so both options false leaves
                // Version as None.
                TlsVersion tlsVersion = TlsVersion.None;
                if (details.AllowSsl3)
                    tlsVersion |= TlsVersion.SSL30;
                if (details.AllowTls1)
                    tlsVersion |= TlsVersion.TLS11;

                tlsParameters.Version = tlsVersion;
            }
        }
        

        private void SetProxySettings(FtpConnectInfo info)
        {
            // ProxyType is cast across enums, so the numeric values of both enums must line up.
            FtpProxy proxy = new FtpProxy { ProxyType = (Rebex.Net.ProxyType)info.Details.ProxyType, Port = info.Details.ProxyPort };

            Proxy = proxy; // auxiliary class that can perform authentication to a proxy server

            // Credentials are attached only when a login name or password is given; both empty
            // leaves the proxy without credentials.
            if (!string.IsNullOrEmpty(info.Details.ProxyLoginName.Value) || !string.IsNullOrEmpty(info.Details.ProxyPassword.Value))
            {
                NetworkCredential proxyCredentials = new NetworkCredential(info.Details.ProxyLoginName.Value, info.Details.ProxyPassword.Value);
                Proxy.Credentials = proxyCredentials;
            }
        }
        #endregion

        #region File Operation Methods

        /// <summary>
        /// Returns a detailed list of files in the current remote, or with the specified path.
        /// </summary>
        ///
        public FtpFileStruct[] GetList(string path, string filter = null, bool includeSubdirectories = false)
        {
            FtpItemCollection ftpFile = GetListFiles(path, filter, includeSubdirectories);

            return CreateListForFtpFileStruct(ftpFile).ToArray();
        }

        private FtpItemCollection GetListFiles(string path, string filter = null, bool includeSubdirectories = false)
        {
            FtpItemCollection ftpFile = null;

            if (!includeSubdirectories)
            {
                ftpFile = base.GetList(path.EndsWith("/") ? path + filter : path + "/" + filter);
            }
            else
            {
                // Recursive listing walks every subfolder for entries matching filter, or all
                // files when it is null, flattening them into one collection with their containing
                // folders included.
                FileSet recursiveFileSet = new FileSet(path, filter ?? "*", TraversalMode.MatchFilesDeep)
                { ContainingDirectoriesIncluded = true, Flatten = true };
                ftpFile = GetItems(recursiveFileSet);
            }

            return ftpFile;
        }


        /// <summary>
        /// Creates new <see cref="FtpFileStruct"/> for each FtpFile in ftpFile
        /// </summary>
        private List<FtpFileStruct> CreateListForFtpFileStruct(FtpItemCollection ftpFile)
        {
            var fileStructs = new List<FtpFileStruct>();

            for (var i = 0; i < ftpFile.Count; i++)
            {
                // Flags, Group and Owner stay unset; CreateTime comes from Modified and
                // ModifiedTime from LastWriteTime.
                var fileStruct = new FtpFileStruct
                {
                    CreateTime = ftpFile[i].Modified,
                    ModifiedTime = (DateTime)ftpFile[i].LastWriteTime,
                    IsDirectory = ftpFile[i].IsDirectory,
                    Name = ftpFile[i].Name,
                    Size = ftpFile[i].Length,
                    Path = ftpFile[i].Path
                };

                fileStructs.Add(fileStruct);
            }

            return fileStructs;
        }

        /// <summary>
        /// Deletes specified file or folder from the active directory.
        /// </summary>
        public void DeleteFolder(string Path)
        {
            // Recursive traversal removes the folder together with all its contents.
            Delete(Path, TraversalMode.Recursive);
        }

        /// <summary>
        /// Performs the transfer of files in the current remote directory (or specified directory) to the
        /// active local directory or specified directory.
        /// </summary>
        /// <param name="localPath"></param>
        public void GetFiles(string remotePath, string localPath)
        {
            if (_MustChangeDirectoryWhenProcessing)
            {
                // When directory changes are required, moves into the folder holding the remote
                // file, taken as the text of remotePath left of its file name via GetLeftOf,
                // before downloading.
                var fileName = Path.GetFileName(remotePath);
                var directory = remotePath.GetLeftOf(fileName);

                ChangeDirectory(directory);
            }
            // Existing local files are overwritten and subfolders are not followed.
            Download(remotePath, localPath, TraversalMode.NonRecursive, TransferMethod.Copy, ActionOnExistingFiles.OverwriteAll);
        }

        /// <summary>
        /// Performs the transfer of all files in the specified directory to the FTP_Sites current working
        /// directory.
        /// </summary>
        /// <param name="localPath"></param>
        public void PutFiles(string localPath, string remotePath)
        {
            if (_MustChangeDirectoryWhenProcessing)
            {
                ChangeDirectory(remotePath);
            }

            // A missing remote folder is created first; files are then uploaded into it,
            // overwriting existing remote files, without descending into local subfolders.
            if (!DirectoryExists(remotePath))
            {
                CreateDirectory(remotePath);
            }
            Upload(localPath, remotePath, TraversalMode.NonRecursive, Rebex.IO.TransferMethod.Copy, Rebex.IO.ActionOnExistingFiles.OverwriteAll);
        }

        /// <summary>
        /// Gets FTP_File structure for the last file specified.
        /// </summary>
        public FtpFileStruct GetInfo(string remotePath)
        {
            // Lists the given path and takes its first entry; an empty listing yields the default
            // struct, whose fields all hold default values.
            return GetList(remotePath).Cast<FtpFileStruct>().FirstOrDefault();
        }

        public void DeleteFile(string path)
        {
            // Shallow matching deletes the matching file without entering subfolders.
            Delete(path, TraversalMode.MatchFilesShallow);
        }

        /// <summary>
        /// Returns FtpConnectionState for the current client.
        /// </summary>
        /// <returns></returns>
        public FtpConnectionState GetConnectionState()
        {
            var state = base.GetConnectionState();
            // Copies the library state into the program's own serializable type.
            return new FtpConnectionState(state.Connected, state.NativeErrorCode);
        }

        public void Dispose(bool disposing)
        {
            // Only a true argument releases the client; false does nothing.
            if (disposing)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Retrieves folder names from current or passed in path.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public new string[] GetFolderList(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                // A null or empty path lists the root.
                path = "/";
            }

            try
            {
                FtpItemCollection ftpFile = base.GetList(path);
                var list = new List<string>();

                for (var i = 0; i < ftpFile.Count; i++)
                {
                    if (ftpFile[i].IsDirectory)
                    {
                        // Keeps only directory entries, by name without path.
                        list.Add(ftpFile[i].Name);
                    }
                }

                return list.ToArray();
            }
            catch (Exception exception)
            {
                // Any failure here is rewrapped as CPException, whereas GetFileList below lets
                // library exceptions through unchanged.
                throw new CPException(exception);
            }
        }

        /// <summary>
        /// Retrieves file names from current or passed in path.
        /// </summary>
        /// <param name="path"></param>
        public new string[] GetFileList(string path)
        {
            FtpItemCollection ftpFile = base.GetList(path);
            var list = new List<string>();

            for (var i = 0; i < ftpFile.Count; i++)
            {
                // Keeps only non-directory entries; the path is used as given, with no root
                // default.
                if (!ftpFile[i].IsDirectory)
                    list.Add(ftpFile[i].Name);
            }

            return list.ToArray();
        }

        #endregion

        #region Helper Methods

        private SslMode GetSecurity(FtpsSecurityType securityType)
        {
            // Maps the program's security type to the client's SSL mode; any value not listed
            // becomes None.
            return securityType switch
            {
                FtpsSecurityType.ImplicitTlsOrSsl => SslMode.Implicit,
                FtpsSecurityType.ExplicitTlsOrSsl => SslMode.Explicit,
                _ => SslMode.None
            };
        }

        #endregion
    }
}
