using System;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// A diagnostics report: where and when it was made, for whom, and the server information at that
    /// time. It is written as XML to a file the user names.
    /// </summary>
    [Serializable]
    public class DiagnosticsInfo
    {
        public DiagnosticsInfoType Type { get; set; }

        public DateTime CreatedOn { get; set; }

        public string ServerName { get; set; }

        public string MachineName { get; set; }

        public string OSVersion { get; set; }

        public string UserName { get; set; }

        public ServerInfo ServerInfo { get; set; }

        /// <summary>
        /// Writes the server's diagnostics to filePath, replacing a file that is there.
        /// </summary>
        public static void SaveTo(IServerComponentHost host, UserInfo user, string filePath, ServerInfo info)
        {
            var diagnostics = new DiagnosticsInfo
            {
                Type = DiagnosticsInfoType.Server,
                CreatedOn = DateTime.UtcNow,
                ServerName = host?.Name,
                MachineName = Environment.MachineName,
                OSVersion = Environment.OSVersion.ToString(),
                UserName = user?.UserName,
                ServerInfo = info
            };

            diagnostics.WriteTo(filePath);
        }

        /// <summary>
        /// Writes this client's diagnostics (machine, OS and user; no server part) to filePath.
        /// </summary>
        public static void SaveClientInfoTo(UserInfo user, string filePath)
        {
            new DiagnosticsInfo
            {
                Type = DiagnosticsInfoType.Client,
                CreatedOn = DateTime.UtcNow,
                MachineName = Environment.MachineName,
                OSVersion = Environment.OSVersion.ToString(),
                UserName = user?.UserName ?? Environment.UserName
            }.WriteTo(filePath);
        }

        private void WriteTo(string filePath)
        {
            var directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            using var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            XmlConverter.ClassObjectToXml(this, stream);
        }
    }
}
