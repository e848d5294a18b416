/*
 * Parses a cloud path into its connection name and the path inside that connection, and resolves
 * that name to a CloudConnection through the file context. The constructor validates the input and
 * fills all four read-only fields once, so each instance describes one fixed path. The static
 * helpers repeat the same split for callers that need only the connection name, the connection's
 * root path or provider, or the path with its cloud prefix cut off.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

using System;
using System.IO;
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
    public class PathAndConnection
    {
        public readonly CloudConnection CloudConnection;

        public readonly string FullPath;

        public readonly string PathWithoutConnection;
        
        public readonly string PathWithoutCp;

        /// <summary>
        /// Rejects blank input, non-cloud paths and a null context with plain exceptions carrying
        /// localized text; an unknown connection name fails afterwards in CreateConnection with an
        /// FSException.
        /// </summary>
        public PathAndConnection(string fullPath, IFileContext context)
        {
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new Exception(Localizable.Strings.PleaseSelectValidPath);

            if (!fullPath.IsCloudPath())
                throw new Exception(Localizable.Strings.NotACloudPath);

            if (context == null)
                throw new Exception(Localizable.Strings.FileContextIsNull);

            PathWithoutCp = new UriPath(fullPath).Nodes.ToDelimitedPath(Path.DirectorySeparatorChar.ToString());
            // The first segment of the prefix-free path is the connection name and everything
            // after it becomes PathWithoutConnection; for "Conn\a\b" that is "Conn" and "a\b".
            var connectionName = PathWithoutCp.Split(Path.DirectorySeparatorChar)[0];
            CloudConnection = CreateConnection(context, connectionName);

            var pathWithConnection = string.Join(Path.DirectorySeparatorChar, PathWithoutCp.Split(Path.DirectorySeparatorChar).Skip(1));

            // Remove root folder
            PathWithoutConnection = PathWithoutCp.Split(Path.DirectorySeparatorChar).Skip(1).ToDelimitedPath(Path.DirectorySeparatorChar.ToString());

            // If it's a network path, add back the '\\'
            if (pathWithConnection.StartsWith("\\\\"))
            {
                // Restores the two leading backslashes of a network path when the plain join of
                // the remaining segments starts with them.
                PathWithoutConnection = "\\\\" + PathWithoutConnection;
            }
        }

        private static CloudConnection CreateConnection(IFileContext context, string connectionName)
        {
            // A "Local" name gets a local provider only when the context has no entry of that
            // name, otherwise the registered entry is used; "SERVER" is always mapped to the
            // server provider type without consulting the context. Both comparisons are
            // case-sensitive.
            if(connectionName == "Local" && !context.FileConnectionInfos.ContainsKey(connectionName))
                return new CloudConnection { SharedConnectionName = connectionName , WebInfo = new FtpConnectInfo { ProviderType = FSProviderType.Local } };

            if (connectionName == "SERVER")
                return new CloudConnection { SharedConnectionName = connectionName , WebInfo = new FtpConnectInfo { ProviderType = FSProviderType.CPServer } };


            var connectInfo = CloudPath.TryGetConnectionWithContext(context, connectionName);
            if (connectInfo != null)
                return new CloudConnection { SharedConnectionName = connectionName , WebInfo = connectInfo };

            throw new FSException(String.Format(Localizable.Strings.ConnectionNotAvailableP0, connectionName));
        }

        public static string GetPathWithoutCp(string path)
        {
            return new UriPath(path).Nodes.ToDelimitedPath(Path.DirectorySeparatorChar.ToString());
        }

        /// <summary>
        /// Unlike CreateConnection, this and GetProvider look the name up in the context only, so
        /// "Local" or "SERVER" without a context entry throws FSException.
        /// </summary>
        public static string GetRootPath(string fullPath, IFileContext context)
        {
            var connectionName = GetConnectionName(fullPath);

            var connectInfo = CloudPath.TryGetConnectionWithContext(context, connectionName);
            if (connectInfo != null)
                return connectInfo.RootPath;

            throw new FSException(String.Format(Localizable.Strings.ConnectionNotAvailableP0, connectionName));
        }

        public static IFSProvider GetProvider(string fullPath, IFileContext context)
        {
            var connectionName = GetConnectionName(fullPath);

            var connectInfo = CloudPath.TryGetConnectionWithContext(context, connectionName);
            if (connectInfo != null)
                return connectInfo.GetProvider();

            throw new FSException(String.Format(Localizable.Strings.ConnectionNotAvailableP0, connectionName));
        }

        /// <summary>
        /// Performs none of the constructor's validation and just returns the first segment.
        /// </summary>
        public static string GetConnectionName(string fullPath)
        {
            return (new UriPath(fullPath).Nodes.ToDelimitedPath(Path.DirectorySeparatorChar.ToString())).Split(Path.DirectorySeparatorChar)[0];
        }

        /// <summary>
        /// RemoveCPIfLocalPath removes CloudPath in case of a local path.
        /// </summary>
        /// <param name="path">File path with cloudPath appended</param>
        /// <returns>Path without cloudPath.</returns>

        public static string RemoveCPIfLocalPath(string path) 
        {
            // The comparison is ordinal and case-sensitive, so only a connection named exactly
            // "Local" has its prefix stripped.
            if(!GetConnectionName(path).Equals("Local"))
                return path;

            return RemoveCloudPath(path);
        }

        public static string RemoveCPIfLocalPath(string path, IFileContext context)
        {
            // Returns an empty string, not the input, for a null context or empty path; otherwise
            // strips the prefix whenever the connection's provider does not use cloud paths, and
            // GetProvider throws for a connection missing from the context.
            if (context == null || string.IsNullOrEmpty(path))
                return string.Empty;

            if (!GetProvider(path, context).UseCloudPath)
                return RemoveCloudPath(path);

            return path;
        }

        public static string RemoveCloudPath(string path)
        {
            // Drops everything up to and including the second backslash: "a\b\c\d" becomes "c\d".
            // With fewer than two backslashes the outer IndexOf yields -1, so Substring(0) returns
            // the path unchanged.
            var startClipIndex = path.IndexOf('\\', path.IndexOf('\\') + 1);
            return path.Substring(startClipIndex + 1);
        }
    }
}
