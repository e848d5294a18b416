using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Selmerel.DataContracts.Cloud;
using Selmerel.Events.FileEvents;
using Selmerel.Localization;

namespace Selmerel.Core
{
	/// <summary>
	/// Supports all files system providers, while default Stream doesn't. This is primary way to read/write files
	/// <br /><br />
	/// Use prefix {connectionname}: to indicate a filepath refers to a stored connection
	/// <br /><br />Examples:
	/// "FS:/C/Docs/file.txt", "SMB:comp/C/test.txt"
	/// </summary>
	public class CPFileStream : FileStream
	{
		/// <summary>
		/// Counts calls to Close so the close work runs only once; Interlocked keeps that true when
		/// two threads close the stream together.
		/// </summary>
		int _closeCalled = 0;
		string _filePath;
		OpenFileInfo _info;
		Action<string> _postCloseAction;

		/// <summary>
		/// Converts the path to the platform form before opening it, while Register keeps the path
		/// only trimmed, so events and the post-close action see the path as the caller wrote it.
		/// </summary>
		private CPFileStream(string path, FileMode mode, FileAccess access, FileShare share)
			: base(CloudPath.ConvertToPlatformPath(path.Trim()), mode, access, share)
		{
			Register(path);
		}

		/// <summary>
		/// Unlike the other constructor, this one opens the trimmed path without platform
		/// conversion.
		/// </summary>
		private CPFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize)
			: base(path.Trim(), mode, access, share, bufferSize)
		{
			Register(path);
		}

		public static object Smblock = new object();

		/// <summary>
		/// Creates the parent folder of a path. A bare file name has no folder, so nothing is
		/// created; CreateDirectory does nothing when the folder already exists.
		/// </summary>
		static void EnsureFolder(string path)
		{
			var folder = Path.GetDirectoryName(path.Trim());
			if (folder?.Length > 0)
				Directory.CreateDirectory(folder);
		}

		/// <summary>
		/// Keeps the trimmed path for the close event and the post-close action. Open files are
		/// only tracked when QA, debug or instrumentation is on, so _info stays null otherwise.
		/// </summary>
		void Register(string filePath)
		{
			_filePath = filePath.Trim();
			if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn) return;

			_info = OpenFiles.Register(filePath);
		}

		/// <summary>
		/// Safe to call more than once only as far as _info.Unregister allows; both Close and
		/// Dispose reach this.
		/// </summary>
		void Unregister() => _info?.Unregister();

		public event EventHandler<EventArgs> StreamClosed;

		/// <summary>
        /// overridden to run the post close action and raise the stream closed event
        /// updates open files count
        /// </summary>
        public override void Close()
        {
            // Only the first caller goes on. Later calls, including the one from base.Close
            // through Dispose, return here, so the post-close action and event are not repeated.
            if (Interlocked.Increment(ref _closeCalled) > 1)
		        return;

			// Taken before cleanup so the raised event covers the whole close, including the
			// post-close action.
			var started = DateTime.Now;
			Cleanup();
			// The file handle must be released before the post-close action runs, because that
			// action may delete or move the file.
			base.Close();

            _postCloseAction?.Invoke(_filePath);

			RaiseStreamCloseEvent(started);
		}

		private void RaiseStreamCloseEvent(DateTime started)
		{
			// The event carries the name of the post-close method, not the delegate, and null when
			// there is none.
			var ntcEvent = new StreamClosedEvent(_filePath, null, null)
			{
				PostCloseActionName = _postCloseAction?.Method.Name,
				Started = started,
				Ended = DateTime.Now
			};

			JaldaLinContext.EventManager.RaiseEvent(ntcEvent);
		}

		private void Cleanup()
		{
			Unregister();
			StreamClosed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Cleanup runs here only when Close has not already run it, so StreamClosed fires once.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && Volatile.Read(ref _closeCalled) == 0)
			{
				Cleanup();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates a stream for processing Read
		/// </summary>
		public static Stream CreateRead(string path, IFileContext context = null, Action<string> postCloseAction = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateReadOptions(path);
			options.FileContext = context;
			options.PostCloseAction = postCloseAction;
			return Create(options);
		}

		public static async Task<Stream> CreateReadAsync(string path, IFileContext context = null,
			Action<string> postCloseAction = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateReadOptions(path);
			options.FileContext = context;
			options.PostCloseAction = postCloseAction;
			return await CreateAsync(options);
		}

		/// <summary>
		/// Creates a stream for writing. Will also create missing directories in path.
		/// </summary>
		public static Stream CreateWrite(string path, IFileContext context = null,
			Action<string> postCloseAction = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateWriteOptions(path);
			options.FileContext = context;
			options.PostCloseAction = postCloseAction;
			return Create(options);
		}

		public static async Task<Stream> CreateWriteAsync(string path, IFileContext context = null,
			Action<string> postCloseAction = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateWriteOptions(path);
			options.FileContext = context;
			options.PostCloseAction = postCloseAction;
			return await CreateAsync(options);
		}

		/// <summary>
		/// Create stream for file paths using prefix with either "fs://" or "ftp://" or other provider
		/// </summary>
		/// <param name="path">Full path of the file</param>
		/// <param name="mode">File mode for file processing</param>
		/// <param name="access">Type of access to the file</param>
		/// <param name="share">Sharing of a file among different processes</param>
		/// <param name="postCloseAction">Allows a method to be executed after the file is closed</param>
		/// <returns>Returns a stream to the file</returns>
		public static Stream Create(string path, FileMode mode, FileAccess access, FileShare share = FileShare.Read,
			Action<string> postCloseAction = null, IFileContext fileContext = null)
		{
			return Create(new CPStreamOptions(path)
			{
				Mode = mode,
				Access = access,
				Share = share,
				PostCloseAction = postCloseAction,
				FileContext = fileContext
			});
		}

		/// <summary>
		/// Opening is wrapped so stream events are raised around it with the path, access and mode.
		/// </summary>
		public static Stream Create(CPStreamOptions options)
		{
			return FilePath.ExecuteWithStreamEvents(() => { return CreateImp(options); }, options.Path, null,
				options.Access, options.Mode);
		}
		public static async Task<Stream> CreateAsync(CPStreamOptions options)
		{
			return await FilePath.ExecuteWithStreamEventsAsync(() => { return CreateImpAsync(options); }, options.Path, null,
				options.Access, options.Mode);
		}

		/// <summary>
		/// A ResourceCatalog cloud path with no context gets one built from the current user and
		/// tenant proxy. The context is written back to the options before Validate so later steps
		/// see it.
		/// </summary>
		private static Stream CreateImp(CPStreamOptions options)
		{
			string path = options.Path;
			IFileContext fileContext = options.FileContext; // Initialize with original context
			if (CloudPath.IsCloudPath(path) && CloudPath.GetConnectionName(path) == "ResourceCatalog" &&
				fileContext == null)
			{
				fileContext = new ResourceCatalogContext(JaldaLinContext.UserContext?.Name,
					JaldaLinContext.GetInstance(TenantContext.TenantName)?.Proxy);
			}
			options.FileContext = fileContext;

			// Order matters: the cloud protocol is checked first, then email, and anything else is
			// treated as a local or pub file.
			options.Validate();

			// Handle CP protocol
			if (options.UriPath.IsCpProtocol) return HandleCpProtocol(options, fileContext);

			// Handle Email protocol
			if (options.UriPath.IsEmailProtocol) return HandleEmailProtocol(options, fileContext);

			// Handle local file or pub file
			return HandleLocalOrPubFile(options);
		}

		/// <summary>
		/// Unlike CreateImp, no ResourceCatalog context is supplied here, so such paths need the
		/// caller to pass a context.
		/// </summary>
		private static async Task<Stream> CreateImpAsync(CPStreamOptions options)
		{
			// Validate the file options to ensure consistency and avoid any issues with missing properties
			IFileContext fileContext = options.FileContext;
			options.FileContext = fileContext;
			options.Validate();

			// Handle CP protocol
			if (options.UriPath.IsCpProtocol) return await HandleCpProtocolAsync(options, fileContext);

			// Handle Email protocol
			if (options.UriPath.IsEmailProtocol) return HandleEmailProtocol(options, fileContext);

			// Handle local file or pub file
			return HandleLocalOrPubFile(options);
		}

		/// <summary>
		/// This throws when the connection resolves to the Local provider, treating it as a
		/// connection that is not set up.
		/// </summary>
		private static Stream HandleCpProtocol(CPStreamOptions options, IFileContext context)
		{
			string connectionName = options.ConnectionName;
			FtpConnectInfo webInfo = CloudPath.GetWebInfo(options.Path, context, raiseErrorIfNotFound: false);
			if (webInfo.ProviderType == FSProviderType.Local)
				throw new CPException(string.Format(Localizable.Strings.ConnectionP0UsedInFilePathP1IsNotSetupProperly,
					connectionName, options.Path));

			IFSProvider fsProvider = webInfo.GetProvider();

			// Open the stream
			return OpenStream(webInfo, fsProvider, options, options.UseDirectStream);
		}

		private static async Task<Stream> HandleCpProtocolAsync(CPStreamOptions options, IFileContext context, bool useDirectStream = false)
		{
			string connectionName = options.ConnectionName;
			FtpConnectInfo webInfo = CloudPath.GetWebInfo(options.Path, context, raiseErrorIfNotFound: false);
			if (webInfo.ProviderType == FSProviderType.Local)
				throw new CPException(string.Format(Localizable.Strings.ConnectionP0UsedInFilePathP1IsNotSetupProperly,
					connectionName, options.Path));

			IFSProvider fsProvider = webInfo.GetProvider();

			// Open the stream
			return await OpenStreamAsync(webInfo, fsProvider, options, useDirectStream);
		}

		/// <summary>
		/// A null stream from the handler, such as when no email connection is found, becomes an
		/// InvalidOperationException rather than a null result.
		/// </summary>
		private static Stream HandleEmailProtocol(CPStreamOptions options, IFileContext context)
		{
			var emailProtocolStreamHandler = new EmailProtocolStreamHandler();
			var stream = emailProtocolStreamHandler.HandleEmailProtocol(options.UriPath, context);

			if (stream is not null)
				return stream;

			throw new InvalidOperationException("Email protocol handling failed.");
		}

        private static Stream HandleLocalOrPubFile(CPStreamOptions options)
        {
            // A path that maps to a pub path opens that path instead. If the pub path is itself a
            // cloud-protocol path, it goes back through Create with the other options unchanged.
            if (JaldaLinContext.GetInstance(TenantContext.TenantName)?.PubFileActionPath.TryGetPubPath(options.Path, options.FileContext, out var pubPath) == true)
            {
                if (!string.IsNullOrWhiteSpace(pubPath) &&  new UriPath(pubPath).Protocol == UriPath.STR_Prot_Cp)
                    return Create(new CPStreamOptions(pubPath)
                    {
                        Mode = options.Mode,
                        Access = options.Access,
                        Share = options.Share,
                        PostCloseAction = options.PostCloseAction,
                        FileContext = options.FileContext
                    });
                
                return new CPFileStream(pubPath, options.Mode, options.Access, options.Share) { _postCloseAction = options.PostCloseAction };
            }

            // Only pure Write creates missing folders; ReadWrite on a new path relies on the
            // folder existing.
            if (options.Access == FileAccess.Write)
                EnsureFolder(options.Path);

            return new CPFileStream(options.Path, options.Mode, options.Access, options.Share) { _postCloseAction = options.PostCloseAction };
        }

        /// <summary>
        /// The connection is disposed when this method returns, so the provider's stream must not
        /// depend on it staying open.
        /// </summary>
        private static Stream OpenStream(FtpConnectInfo webInfo, IFSProvider provider, CPStreamOptions options, bool useDirectStream = false)
        {
            Stream res;
            using (IFSConnection fsConn = provider.CreateConnection(webInfo))
            {
                // Copies the refresh token back so a token renewed during connect is kept in the
                // connection info for later use.
                if (fsConn is FSConnectionBox fsBox)
                {
                    webInfo.Authentication.RefreshToken = fsBox.GetRefreshToken();
                }

                string cloudPath = GetCloudPath(options);

                // Use direct streaming if requested and supported
                if (useDirectStream && CanUseDirectStream(provider, options.Access))
                {
                    res = provider.OpenDirectStream(fsConn, cloudPath, options.Mode, options.Access);
                }
                else if (options.Access == FileAccess.Write || options.Access == FileAccess.ReadWrite)
                {
                    // Append always opens write-only, whatever the requested access. Other writes
                    // use OpenOrCreate, so the requested FileMode, such as Create or Truncate, is
                    // not passed on.
                    if (options.Mode == FileMode.Append)
                    {
                        res = provider.Open(fsConn, cloudPath, FileMode.Append, FileAccess.Write);
                    }
                    else
                    {
                        res = options.Access is FileAccess.ReadWrite or FileAccess.Write
                            ? provider.Open(fsConn, cloudPath, FileMode.OpenOrCreate, options.Access)
                            : provider.Open(fsConn, cloudPath, FileMode.Open, FileAccess.Read);
                    }
                }
                else
                {
                    res = options.Access is FileAccess.ReadWrite or FileAccess.Write
                        ? provider.Open(fsConn, cloudPath, FileMode.OpenOrCreate, options.Access)
                        : provider.Open(fsConn, cloudPath, FileMode.Open, FileAccess.Read);
                }
            }

            return res;
        }
        
		private static async Task<Stream> OpenStreamAsync(FtpConnectInfo webInfo, IFSProvider provider, CPStreamOptions options, bool useDirectStream = false)
        {
	        // Only providers that implement the async interface can be used here; others throw
	        // NotSupportedException.
	        if (provider is not IFSProviderAsync providerAsync)
		        throw new NotSupportedException();
	        
            Stream res;
			using IFSConnection fsConn = await providerAsync.CreateConnectionAsync(webInfo);
			if (fsConn is FSConnectionBox fsBox)
			{
				webInfo.Authentication.RefreshToken = fsBox.GetRefreshToken();
			}

            string cloudPath = GetCloudPath(options);

            // Use direct streaming if requested and supported
            if (useDirectStream && CanUseDirectStream(provider, options.Access))
            {
	            return await providerAsync.OpenDirectStreamAsync(fsConn, cloudPath, options.Mode, options.Access);
            }

            if (options.Access == FileAccess.Write || options.Access == FileAccess.ReadWrite)
            {
	            if (options.Mode == FileMode.Append)
	            {
		            return await providerAsync.OpenAsync(fsConn, cloudPath, FileMode.Append, FileAccess.Write);
	            }
            }

            res = options.Access is FileAccess.ReadWrite or FileAccess.Write
	            ? await providerAsync.OpenAsync(fsConn, cloudPath, FileMode.OpenOrCreate, options.Access)
	            : await providerAsync.OpenAsync(fsConn, cloudPath, FileMode.Open, FileAccess.Read);

            return res;
        }

        /// <summary>
        /// Joins the path nodes after the first, which is the connection, with backslashes. For
        /// example, "Local" with nodes ["Local", "", "srv", "share"] gives "\srv\share", which then
        /// becomes a UNC path "\\\srv\share"... only when the second node is empty.
        /// </summary>
        private static string GetCloudPath(CPStreamOptions options)
        {
	        string cloudPath = options.UriPath.Nodes.ToDelimitedString(CloudConstants.BackSlashString, 1);
	        
            if (options.ConnectionName == "Local" && options.UriPath.Nodes[1] == string.Empty)
            {
                cloudPath = @"\\" + cloudPath;
            }

            return cloudPath;
        }

        /// <summary>
        /// ReadWrite needs both direct read and direct write; any other access value never uses
        /// direct streaming.
        /// </summary>
        private static bool CanUseDirectStream(IFSProvider provider, FileAccess access)
        {
	        return access switch
	        {
		        FileAccess.Read => provider.SupportsDirectRead,
		        FileAccess.Write => provider.SupportsDirectWrite,
		        FileAccess.ReadWrite => provider.SupportsDirectRead && provider.SupportsDirectWrite,
		        _ => false
	        };
        }

        /// <summary>
        /// Always creates the parent folder, even for read access, and opens the path without pub
        /// mapping or platform conversion.
        /// </summary>
        public static Stream Create(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize)
		{
			EnsureFolder(path);
			return new CPFileStream(path, mode, access, share, bufferSize);
		}

		/// <summary>
		/// Creates a stream for processing Read with direct streaming optimization
		/// </summary>
		public static Stream CreateDirectRead(string path, IFileContext context = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateReadOptions(path);
			options.FileContext = context;
			return CreateDirect(options);
		}

		public static async Task<Stream> CreateDirectReadAsync(string path, IFileContext context = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateReadOptions(path);
			options.FileContext = context;
			return await CreateDirectAsync(options);
		}

		/// <summary>
		/// Creates a stream for writing with direct streaming optimization
		/// </summary>
		public static Stream CreateDirectWrite(string path, IFileContext context = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateWriteOptions(path);
			options.FileContext = context;
			return CreateDirect(options);
		}

		public static async Task<Stream> CreateDirectWriteAsync(string path, IFileContext context = null)
		{
			CPStreamOptions options = CPStreamOptions.CreateWriteOptions(path);
			options.FileContext = context;
			return await CreateDirectAsync(options);
		}

		/// <summary>
		/// Create direct stream for storage providers
		/// </summary>
		public static Stream CreateDirect(string path, FileMode mode, FileAccess access, IFileContext fileContext = null)
		{
			return CreateDirect(new CPStreamOptions(path)
			{
				Mode = mode,
				Access = access,
				FileContext = fileContext
			});
		}

		public static Stream CreateDirect(CPStreamOptions options)
		{
			return FilePath.ExecuteWithStreamEvents(() => { return CreateDirectImp(options); }, options.Path, null,
				options.Access, options.Mode);
		}

		public static async Task<Stream> CreateDirectAsync(CPStreamOptions options)
		{
			return await FilePath.ExecuteWithStreamEventsAsync(() => { return CreateDirectImpAsync(options); }, options.Path, null,
				options.Access, options.Mode);
		}

		private static Stream CreateDirectImp(CPStreamOptions options)
		{
			string path = options.Path;
			IFileContext fileContext = options.FileContext;
			if (CloudPath.IsCloudPath(path) && CloudPath.GetConnectionName(path) == "ResourceCatalog" &&
				fileContext == null)
			{
				fileContext = new ResourceCatalogContext(JaldaLinContext.UserContext?.Name,
					JaldaLinContext.GetInstance(TenantContext.TenantName)?.Proxy);
			}
			options.FileContext = fileContext;

			options.Validate();

			// Handle CP protocol
			if (options.UriPath.IsCpProtocol) return HandleCpProtocol(options, fileContext);

			// Handle Email protocol
			if (options.UriPath.IsEmailProtocol) return HandleEmailProtocol(options, fileContext);

			// Handle local file or pub file
			return HandleLocalOrPubFile(options);
		}

		/// <summary>
		/// Only this async path actually requests direct streaming. The sync CreateDirectImp uses
		/// options.UseDirectStream, as the normal create does.
		/// </summary>
		private static async Task<Stream> CreateDirectImpAsync(CPStreamOptions options)
		{
			// Validate the file options to ensure consistency and avoid any issues with missing properties
			IFileContext fileContext = options.FileContext;
			options.FileContext = fileContext;
			options.Validate();

			// Handle CP protocol with direct streaming
			if (options.UriPath.IsCpProtocol) return await HandleCpProtocolAsync(options, fileContext, useDirectStream: true);

			// Handle Email protocol
			if (options.UriPath.IsEmailProtocol) return HandleEmailProtocol(options, fileContext);

			// Handle local file or pub file
			return HandleLocalOrPubFile(options);
		}
    }
}
