/*
 * Provides remote file operations over HTTP through RestSharp. The Dropbox provider sends requests
 * to two hosts: a content host for file transfers and an API host for metadata and file
 * operations. The base class adds bulk download and upload on top of per-file virtual methods.
 * GetFiles first lists a remote folder through GetList, then downloads each entry in parallel;
 * UploadFiles enumerates local files and uploads each in parallel. Both bulk methods share a
 * master cancellation token and rethrow AggregateException as TransferException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Selmerel.Core;
using Selmerel.Functions;
using Newtonsoft.Json;

using RestSharp;

using RestClient = RestSharp.RestClient;

namespace Selmerel.Transfer.Dataflow
{
	public class DropboxFileProvider : RemoteFileProviderBase
	{
		/// <summary>
		/// Host for metadata and fileops calls; Delete, Rename, CreateDirectory and GetList each
		/// build a fresh authenticated client on it.
		/// </summary>
		private const string ApiUrl = "https://api.dropboxapi.com/1";
		/// <summary>
		/// Host used by CreateRestClient, unlike the operations below, which bypass that client.
		/// </summary>
		private const string ContentUrl = "https://content.dropboxapi.com/1";
		
		public DropboxFileProvider(WebConnectInfo info) : base(info)
		{
		
		}

        protected override RestClient CreateRestClient()
        {
            return new RestClient(ContentUrl) { Authenticator = GetAuthenticator() };
        }

        public override void DownloadFile(string remoteFilePath, string localFilePath)
        {
            // The remote path is appended to "files/auto/", so "docs/a.txt" becomes the request
            // path "files/auto/docs/a.txt".
            GetFile("files/auto/" + remoteFilePath, localFilePath);
        }
		
        public override void UploadFile(string localFilePath, string remoteFolder)
        {
            string remoteFilePath = FilePath.Combine(remoteFolder, FilePath.GetFileName(localFilePath));
            //Not implemented
        }

        public override void Delete(string remotePath)
        {
            var client = new RestClient(ApiUrl) { Authenticator = GetAuthenticator() };
            string path = "fileops/delete";
            var request = BuildRequest(path, RestMethod.Post);
            // Every fileops request sends root "auto" alongside the path parameters.
            request.AddParameter("root", "auto");
            request.AddParameter("path", remotePath);
            GetResponseContent(request, client, true);
        }

        public override void Rename(string remotePath, string newName)
        {
            var client = new RestClient(ApiUrl) { Authenticator = GetAuthenticator() };
            string path = "fileops/move";
            var request = BuildRequest(path, RestMethod.Post);
            request.AddParameter("root", "auto");
            request.AddParameter("from_path", remotePath);
            // newName is sent unchanged as to_path; nothing from remotePath is prepended to it.
            request.AddParameter("to_path", newName);
            GetResponseContent(request, client, true);
        }

        public override void CreateDirectory(string remotePath)
        {
            var client = new RestClient(ApiUrl) { Authenticator = GetAuthenticator() };
            var request = BuildRequest("/fileops/create_folder", RestMethod.Post);
            request.AddParameter("root", "auto");
            request.AddParameter("path", remotePath);
            GetResponseContent(request, client, true);
        }

		/// <summary>
		/// Fetches the folder's JSON metadata, deserializes it into status records and maps each
		/// record to an FtpFileStruct, keeping the listing order.
		/// </summary>
		public override IEnumerable<FtpFileStruct> GetList(string remotePath)
		{
		    List<FtpFileStruct> list = new List<FtpFileStruct>();

            var client = new RestClient(ApiUrl) { Authenticator = GetAuthenticator() };
            string path = "metadata/auto/" + remotePath;
            var request = BuildRequest(path, RestMethod.Get);
            var response = GetResponseContent(request, client, true);

            // If the JSON has no Statuses entry, the list's initializer keeps it empty, so the
            // loop adds nothing.
            var statuses = ParseFileList(response.Content);
            foreach(var status in statuses.Statuses)
            {
                list.Add(BuildStruct(status));
            }

		    return list;
		}

        /// <summary>
        /// Maps one status record onto an FtpFileStruct, so a non-directory entry keeps its full
        /// listed path as Name.
        /// </summary>
        static FtpFileStruct BuildStruct(DropboxFileStatus status)
        {
            var type = DataType.Integer.GetSystemType();
            var result = new FtpFileStruct
                             {
                                 Name = status.path,
                                 IsDirectory = status.is_dir,
                                 Size = (ValueConverter.IsValueValidForType(status.size, type, false)) ? Convert.ToInt64(status.size) : 0
                             };

            //parse date
            type = DataType.Date.GetSystemType();
            // The struct's own CreateTime is read as a Unix timestamp and replaced with the
            // converted DateTime when it passes the date-type check.
            if (ValueConverter.IsValueValidForType(result.CreateTime, type, false))
            {
                result.CreateTime = DateTimeFunctions.UnixTimeStampToDateTime(Convert.ToDouble(result.CreateTime));
            }

            return result;
        }

        /// <summary>
        /// The nested using blocks dispose both readers even when deserialization throws.
        /// </summary>
        static DropboxFileStatuses ParseFileList(string content)
        {
            using (StringReader stringReader = new StringReader(content))
            {
                using (JsonTextReader jsonReader = new JsonTextReader(stringReader))
                {
                    var serializer = new JsonSerializer();
                    return serializer.Deserialize<DropboxFileStatuses>(jsonReader);
                }
            }
        }
		
        public class DropboxFileStatuses
        {
            /// <summary>
            /// Initialized so that a listing without this property still gives an empty list rather
            /// than null.
            /// </summary>
            public List<DropboxFileStatus> Statuses { get; set; } = new List<DropboxFileStatus>();
        }

        public class DropboxFileStatus
        {
            /// <summary>
            /// The lowercase snake_case field names bind directly to the JSON keys with the default
            /// serializer, because no attributes or naming settings are used.
            /// </summary>
            public string bytes;
            public string hash;
            public string icon;
            public bool is_dir;
            public string modified;
            public string path;
            public string rev;
            public string root;
            public long size;
            public string thumb_exist;
        }
	}

    /// <summary>
    /// Supplies no-op virtual operations that providers override, plus parallel bulk transfer built
    /// on them.
    /// </summary>
    public class RemoteFileProviderBase : RestCommandProcessorBase
    {
        public RemoteFileProviderBase(WebConnectInfo info) : base(info)
        {

        }

        public virtual void DownloadFile(string remoteFilePath, string localFilePath) {}

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual IEnumerable<FtpFileStruct> GetList(string remotePath) { return null; }

        public virtual void Delete(string remotePath) { }

        public virtual void Rename(string remotePath, string newName) { }

        public virtual void CreateDirectory(string remotePath) { }

        /// <summary>
        /// Uses parallelization to download a list of files
        /// </summary>
        public void GetFiles(string remotePath, string localPath)
        {
            try
            {
                IEnumerable<FtpFileStruct> remoteFiles = GetList(remotePath);
                // Cancelling the master token stops new iterations, and Parallel.ForEach then
                // throws OperationCanceledException, which the AggregateException handler below
                // does not catch.
                var tasks = new ParallelOptions()
                {
                    CancellationToken = JaldaLinContext.MasterCancellationToken.Token,
                };

                // DownloadFile runs concurrently on several threads, so an override must tolerate
                // parallel calls. A listed name "/docs/a.txt" is saved as "a.txt" under localPath.
                Parallel.ForEach(remoteFiles, tasks, item =>
                {
                    // item.Name is the full listed path; each file is saved under localPath by its own name.
                    DownloadFile(item.Name, FilePath.Combine(localPath, FilePath.GetFileName(item.Name)));
                });
            }
            catch (AggregateException aex)
            {
                // Collects all per-item failures into one TransferException, passing null as the
                // second argument.
                throw new TransferException(aex, null);
            }
        }

        /// <summary>
        /// Uses parallelization to upload a list of files
        /// </summary>
        public void UploadFiles(string localPath, string remotePath, string searchPattern = null, bool recursive = false)
        {
            try
            {
                // A directory is expanded into its files; any other path is treated as a single
                // file.
                if (FilePath.DirectoryExists(localPath, null))
                {
                    var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    // An empty or null pattern becomes "*.*"; recursive switches the search to
                    // AllDirectories.
                    var pattern = string.IsNullOrEmpty(searchPattern) ? "*.*" : searchPattern;
                    var items = FilePath.GetFiles(localPath, pattern, searchOption);

                    var tasks = new ParallelOptions()
                    {
                        CancellationToken = JaldaLinContext.MasterCancellationToken.Token,
                    };

                    Parallel.ForEach(items, tasks, item =>
                    {
                        // Every file, including those from subfolders, is passed with the same
                        // remotePath.
                        UploadFile(item, remotePath);
                    });
                }
                else
                {
                    UploadFile(localPath, remotePath);
                }
            }
            catch (AggregateException aex)
            {
                throw new TransferException(aex, null);
            }
        }
    }
}
