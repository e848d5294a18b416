/*
 * Builds the record meta and the editable parameter list for FTP steps. BuildMeta defines local
 * path, new file name and remote path inputs plus Success and ErrorMessage results. GetParameters
 * lists the connection, then a local file entry whose read or write use depends on the action,
 * then the remote path. UpdateParameters writes modified connection and path values back onto the
 * step.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal static class FtpActions
    {

        public const string STR_LocalPath = "LocalPath";
        public const string STR_NewFileName = "NewFileName";
        public const string STR_RemotePath = "RemotePath";
        public const string STR_ServerUrl = "ServerUrl";
        public const string STR_WebProtocol = "WebProtocol";
        public const string STR_Port = "Port";
        public const string STR_Timeout = "Timeout";
		public const string STR_RetryCount = "RetryCount";
        public const string STR_AuthenticationFilePath = "AuthenticationFilePath";
        public const string STR_FilePassphrase = "FilePassphrase";
        public const string STR_RequireSSL = "RequireSSL";
        public const string STR_FTPProtocol = "FTPProtocol";
        public const string STR_EmailProtocol = "EmailProtocol";
        public const string STR_Username = "Username";
        public const string STR_Password = "Password";

        public static MetaObject BuildMeta(this IFlowItemDataFtp data)
        {
            var retVal = new MetaObject()
            {
                Name = data.Name
            };

            retVal.AddElementWithDefault(STR_LocalPath, data.LocalPath.UncPath);
            retVal.AddElementWithDefault(STR_NewFileName, data.NewFileName);
            retVal.AddElementWithDefault(STR_RemotePath, data.RemotePath.UncPath);

            retVal.AddReadOnlyElement("Success", DataType.Boolean);
            retVal.AddReadOnlyElement("ErrorMessage", DataType.String);

            return retVal;
        }

        public static ActionParameterInfo GetParameters(IFlowItemDataFtp data)
        {   
            var f = new ActionParameterInfo()
            {
                Name = data.Name
            };

            // Make the FTP Connection
            f.AddFtpInfo("FtpConnectInfo", data.Connection);

            // Local File/Path

            data.AddFilePath(f);
            // The remote entry's last argument is true for every action except DownloadFile.
            f.AddDirectoryPath("RemoteFile", data.RemotePath.UncPath, data.FileAction != FtpFileAction.DownloadFile);
            return f;
        }

        public static void UpdateParameters(IFlowItemDataFtp data, ActionParameterInfo parameters)
        {   

            foreach (var p in parameters.ModifiedParameters)
            { 
                // The connection object is replaced as a whole, while the paths are updated in
                // place through SetPath.
                if (p.Name == "FtpConnectInfo")
                    data.Connection = (FtpConnectInfo)p.NewValue;
                else if (p.Name == $"LocalFile")
                    data.LocalPath.SetPath((string)p.NewValue, true);
                else if (p.Name == "RemoteFile")
                    data.RemotePath.SetPath((string)p.NewValue, true);
            }
        }

        internal static void AddFilePath(this IFlowItemDataFtp data, ActionParameterInfo api)
        {
            // Listing files and changing directory add no local file entry.
            if (data.FileAction is FtpFileAction.GetFileList or FtpFileAction.ChangeDirectory)
                return;

            // Apart from those, only actions that come at or before UploadFile in the enum, or
            // UploadFileWithUniqueName, get a local entry; any other action returns here.
            if (data.FileAction is not (<= FtpFileAction.UploadFile or FtpFileAction.UploadFileWithUniqueName))
                return;

            // DownloadFile and Rename write the local file, so their entry is marked for writing
            // and also gets true as its final argument; the other remaining actions, such as
            // UploadFile, read it.
            var p = data.FileAction is FtpFileAction.DownloadFile or FtpFileAction.Rename
                ? FileUsage.Write
                : FileUsage.Read;

            api.AddFilePath("LocalFile", data.LocalPath.UncPath, p, data.FileAction is FtpFileAction.DownloadFile or FtpFileAction.Rename);
        }
    }
}
