/*
 * Checks whether an FTP directory exists and lists its contents, using the connection details held
 * in an FtpInfo. IsDirectoryExists sends a directory-listing web request for FtpInfo.Path and
 * turns any failure into false, while GetFiles logs in over a fresh Rebex Ftp connection and keeps
 * that connection in a field until the next call.
 */
using Selmerel.Core;
using Rebex.Net;

namespace Selmerel.Scheduler
{
    internal class FTPFilePathHandler
    {
        private readonly FtpInfo _FtpInfo;
        private Ftp ftp;

        internal FTPFilePathHandler(FtpInfo ftpInfo) { _FtpInfo = ftpInfo; }

        internal bool IsDirectoryExists()
        {
            var ftpWebRequest = new WebConnectInfo().BuidWebRequest(_FtpInfo.Path, FileDirection.FTPGetDir);
            try
            {
                // Getting any response means the server accepted the listing request; any
                // exception the request throws goes to the catch and yields false.
                using (var response = ftpWebRequest.GetResponse())
                {
                    if (response != null)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        internal FtpItemCollection GetFiles()
        {
            // Each call opens a new connection without SSL; the previous connection is disposed
            // before being replaced.
            ftp?.Dispose();
            ftp = new Ftp();
            ftp.Connect(_FtpInfo.Host, _FtpInfo.port, SslMode.None);
            ftp.Login(_FtpInfo.Username, _FtpInfo.Password);

            return ftp.GetList(_FtpInfo.Path);
        }
    }

    public class FtpInfo
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Host { get; set; }

        public int port { get; set; }

        public string Path { get; set; }
    }
}
