/*
 * Resolves the folders the process works in: the system file folder, the staging folder, and
 * per-user subfolders such as Log under staging, creating local ones when they are missing.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Server;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
    public class ContextPaths
    {
        public const string LogFileSubdirectory = "Log";
        public const string OutputFileSubdirectory = "Output";
        private string _stagingDirectory;

        private string _SystemFilePath;

        public string SystemFilePath
        {
            get
            {
                // Null and empty both trigger the lookup, so setting an empty value makes the next
                // read derive it again.
                if (string.IsNullOrEmpty(_SystemFilePath))
                {
                    _SystemFilePath = Common.GetInitDirectory();
                }
                return _SystemFilePath;
            }
            set { _SystemFilePath = value; }
        }

        public string StagingDirectory
        {
            // Only null falls back to the temp path; an empty string set explicitly is returned as
            // is.
            get { return _stagingDirectory ?? TempFileManager.GetTempPath(); }
            set { _stagingDirectory = value; }
        }

        public FilePath OracelSQLLoaderPath { get; set; }

        public string TestData
        {
            get
            {
                if (JaldaLinContext.IsLinux)
                    return "/testdata";

                return @"c:\test data";
            }
        }

        public string GetLogDirectory(UserInfo userInfo, IServerComponentHost host)
        {
            return GetDirectory(LogFileSubdirectory, userInfo, host);
        }

        /// <summary>
        /// A null userInfo is replaced by new UserInfo(true). With staging S and user name U, Log
        /// gives S/U/Log, and a null user name is replaced by the client session GUID. An empty
        /// staging value returns the temp path itself, with no user or subdirectory added.
        /// </summary>
        public string GetDirectory(string subdirectory, UserInfo userInfo, IServerComponentHost host)
        {
            if (userInfo == null) userInfo = new UserInfo(true);

            var result = StagingDirectory;

            if (string.IsNullOrEmpty(result))
            {
                result = TempFileManager.GetTempPath();
            }
            else
            {
                result = FilePath.Combine(result, userInfo.UserName ?? userInfo.ClientSessionGuid.ToString());
                result = FilePath.Combine(result, subdirectory);
            }

            try
            {
                // Cloud paths are never created here, and creation failures are ignored, so the
                // path is returned whether or not the folder exists.
                if (!CloudPath.IsCloudPath(result) && !FilePath.DirectoryExists(result, null))
                {
                    FilePath.CreateDirectory(result);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
