// Stand-in for Microsoft.SharePoint.Client.File, Folder, FileCollection, FolderCollection and their parameter types
// (CSOM), written from the product's calls. Every operation is queued on the ClientContext for the next ExecuteQuery.
namespace Microsoft.SharePoint.Client
{
    /// <summary>A file, named by its server-relative URL.</summary>
    public class File : ClientObject
    {
        internal File(ClientContext context, string serverRelativeUrl) : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        public string ServerRelativeUrl { get; }

        /// <summary>Size in bytes, once the file has been loaded.</summary>
        public long Length { get; internal set; }

        public ClientResult<Stream> OpenBinaryStream()
        {
            Queue("OpenBinaryStream");
            return new ClientResult<Stream>();
        }

        public void CopyTo(string strNewUrl, bool bOverWrite)
        {
            if (string.IsNullOrEmpty(strNewUrl))
                throw new ArgumentNullException(nameof(strNewUrl));
            Queue("CopyTo");
        }

        public void MoveToUsingPath(ResourcePath newPath, MoveOperations flags)
        {
            if (newPath == null)
                throw new ArgumentNullException(nameof(newPath));
            Queue("MoveTo");
        }

        /// <summary>Starts a sliced upload with its first slice; the result is the offset of the next slice.</summary>
        public ClientResult<long> StartUpload(Guid uploadId, Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            Queue("StartUpload");
            return new ClientResult<long>();
        }

        /// <summary>Sends a middle slice; the result is the offset of the next slice.</summary>
        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            Queue("ContinueUpload");
            return new ClientResult<long>();
        }

        /// <summary>Sends the last slice and ends the sliced upload.</summary>
        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            Queue("FinishUpload");
            return this;
        }
    }

    /// <summary>A folder, named by its server-relative URL.</summary>
    public class Folder : ClientObject
    {
        private FileCollection _files;
        private FolderCollection _folders;

        internal Folder(ClientContext context, string serverRelativeUrl) : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
        }

        public string ServerRelativeUrl { get; }

        public FileCollection Files => _files ??= new FileCollection(Context, this);

        public FolderCollection Folders => _folders ??= new FolderCollection(Context, this);

        public void MoveToUsingPath(ResourcePath newPath)
        {
            if (newPath == null)
                throw new ArgumentNullException(nameof(newPath));
            Queue("MoveTo");
        }
    }

    /// <summary>The files of a folder.</summary>
    public class FileCollection : ClientObjectCollection<File>
    {
        private readonly Folder _parent;

        internal FileCollection(ClientContext context, Folder parent) : base(context)
        {
            _parent = parent;
        }

        /// <summary>Queues the upload of a file into the folder and returns it.</summary>
        public File Add(FileCreationInformation parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));
            Queue("Add");
            return new File(Context, _parent.ServerRelativeUrl.TrimEnd('/') + "/" + parameters.Url);
        }
    }

    /// <summary>The subfolders of a folder.</summary>
    public class FolderCollection : ClientObjectCollection<Folder>
    {
        private readonly Folder _parent;

        internal FolderCollection(ClientContext context, Folder parent) : base(context)
        {
            _parent = parent;
        }

        /// <summary>Queues the creation of a subfolder and returns it.</summary>
        public Folder AddUsingPath(ResourcePath path, FolderCollectionAddParameters parameters)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            Queue("Add");
            return new Folder(Context, _parent.ServerRelativeUrl.TrimEnd('/') + "/" + path.DecodedUrl);
        }
    }

    /// <summary>Options for creating a folder.</summary>
    public class FolderCollectionAddParameters
    {
    }

    /// <summary>The content and name of a file to upload.</summary>
    public class FileCreationInformation
    {
        public Stream ContentStream { get; set; }

        public bool Overwrite { get; set; }

        /// <summary>The file name, or a URL relative to the folder.</summary>
        public string Url { get; set; }
    }

    /// <summary>A path given in decoded form (no %-escapes).</summary>
    public class ResourcePath
    {
        private ResourcePath(string decodedUrl)
        {
            DecodedUrl = decodedUrl;
        }

        public string DecodedUrl { get; }

        public static ResourcePath FromDecodedUrl(string decodedUrl) => new ResourcePath(decodedUrl ?? string.Empty);
    }

    [Flags]
    public enum MoveOperations
    {
        None = 0,
        Overwrite = 1,
        RetainEditorAndModifiedOnMove = 2,
    }
}
