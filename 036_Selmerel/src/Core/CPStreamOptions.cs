/*
 * Carries the settings for opening a stream on a path: file mode, access, sharing, an optional
 * file context and a callback for after close. The constructor passes the path through
 * CloudPath.SubstitutePath, and UriPath parses that result on first read and caches it.
 * ConnectionName reads the first node of the parsed path. Validate checks that a cloud-protocol
 * path has at least two nodes and can be resolved to a connection. The two factory methods preset
 * the usual read and write combinations of mode, access and sharing.
 */
using System;
using System.IO;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public class CPStreamOptions
    {
        public CPStreamOptions(string path)
        {
            // Path has a private init accessor, so it can be set only here or in an object
            // initializer, and setting it also clears the cached UriPath.
            Path = CloudPath.SubstitutePath(path);
        }

        /// <summary>
        /// Defaults to Read; CreateWriteOptions replaces it with None.
        /// </summary>
        public FileShare Share { get; set; } = FileShare.Read;

    
        private string _path;
        private UriPath _uriPath;

        public string Path
        {
            get { return _path; }
            private init
            {
                _path = value;
                // Clearing the cache makes the next UriPath read parse the new value instead of
                // returning a parse of the old one.
                _uriPath = null;
            }
        }

        /// <summary>
        /// The &amp;&amp; stops ConnectionName, which throws for non-protocol paths, from being
        /// read unless IsCpProtocol holds; parsing the path can still throw CPException.
        /// </summary>
        private bool IsLocalProvider =>
            UriPath.IsCpProtocol && this.ConnectionName == "Local";

        /// <exception cref="CPException">
        ///     <list type="number">
        ///         <item>
        ///             <description>Path is not a valid connection path</description>
        ///         </item>
        ///         <item>
        ///             <description>Connection name <see cref="string.IsNullOrWhiteSpace(string?)"/></description>
        ///         </item>
        ///     </list>
        /// </exception>
        public string ConnectionName
        {
            get
            {
                // Invalid connection path
                if (!UriPath.IsCpProtocol)
                {
                    throw new CPException(
                        string.Format(Messages.FilePathIsNotAValidCPPath.Text, Path));
                }

                // Connection name cannot be empty
                if (string.IsNullOrWhiteSpace(UriPath.Nodes[0]))
                {
                    throw new CPException(string.Format(Strings.InvalidFilePathP0, Path));
                }

                // For a parsed path whose first node is "Local", this returns "Local", which
                // IsLocalProvider compares against.
                return UriPath.Nodes[0];
            }
        }

        /// <exception cref="CPException">Argument <paramref name="path"/> value is not a valid connection path.</exception>
        public UriPath UriPath
        {
            get
            {
                if (_uriPath == null)
                {
                    _uriPath = new UriPath(Path); // Could throw CPException
                }
                return _uriPath;
            }
        }

        #region Factory methods for constructing input/output CPStreamOptions
        public FileMode Mode { get; set; }
        public FileAccess Access { get; set; }
        public Action<string> PostCloseAction { get; set; }

        public IFileContext FileContext { get; set; }

        /// <summary>
        /// Opens an existing file for reading while letting others read it too.
        /// </summary>
        public static CPStreamOptions CreateReadOptions(string path)
        {
            return new CPStreamOptions(path)
            {
                Mode = FileMode.Open,
                Access = FileAccess.Read,
                Share = FileShare.Read
            };
        }

        /// <summary>
        /// Creates or truncates the file for writing and allows no sharing while it is open.
        /// </summary>
        public static CPStreamOptions CreateWriteOptions(string path)
        {
            return new CPStreamOptions(path)
            {
                Mode = FileMode.Create,
                Access = FileAccess.Write,
                Share = FileShare.None
            };
        }

        /// <exception cref="CPException">Unable to find the corresponding connection with name: <paramref name="ConnectionName"/></exception>
        public void Validate()
        {
            // Paths on any other protocol are accepted without further checks.
            if (UriPath.Protocol != UriPath.STR_Prot_Cp)
            {
                return;
            }

            // A cloud path needs the connection name plus at least one more node.
            if (UriPath.Nodes.Count < 2)
            {
                throw new CPException(
                    string.Format(Strings.InvalidFilePathP0FilePathsUsingSharedConnectionMustHaveTwoOrMoreNodes, Path));
            }

            // A non-null result means the named connection was found, and the path is valid.
            var connInfo = CloudPath.TryGetConnectionWithContext(FileContext, ConnectionName, Path, true);

            if (connInfo != null)
            {
                return;
            }

            // When no connection is found, only a null FileContext raises an error; with a context
            // present, Validate returns normally.
            if (FileContext == null)
            {
                throw new CPException(string.Format(
                    Strings.FilePathP0UsesSharedCloudConnectionHoweverFileContextIsNull,
                    Path));
            }
        }

        /// <summary>
        /// True exactly when the path uses the cloud protocol; reading it parses the path and can
        /// throw CPException.
        /// </summary>
        public bool UseDirectStream => UriPath.IsCpProtocol;
        #endregion Factory methods for constructing input/output CPStreamOptions
    }
}
