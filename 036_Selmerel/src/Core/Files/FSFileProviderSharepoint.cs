/*
 * Presents SharePoint document libraries as a file system: each library is a top-level container,
 * and paths below it map to server-relative URLs. Each listing and file operation casts the
 * connection to FSConnectionSharepoint and calls TestConnection first, which may refresh the token
 * and swap the client context. ConvertToSharePointUrl turns a "/Library/dir/file" path into a
 * server URL and resolves the library name through a static, lock-guarded cache of entity type
 * names. CSOM calls only queue work until ExecuteQuery sends it. Uploads of up to 100 MB go in one
 * request; larger ones use sliced upload, through a temporary file when the target already exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Xml;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Microsoft.SharePoint.Client;

namespace Selmerel.Core.Files
{
    using ServerException = Microsoft.SharePoint.Client.ServerException;

    public class FSFileProviderSharepoint : FSFileProviderCloudBase
    {
        /// <summary>
        /// RecursiveAll scope plus the Or returns the item whose own path equals {0} and every item
        /// whose folder path begins with it. GetItemList fills {0} with the XML-escaped
        /// server-relative URL.
        /// </summary>
        public const string CamlGetItemsQuery = "<View Scope=\"RecursiveAll\"> <Query><Where><Or><BeginsWith><FieldRef Name=\"FileDirRef\" /><Value Type=\"Text\">{0}</Value></BeginsWith><Eq><FieldRef Name=\"FileRef\" /><Value Type=\"Text\">{0}</Value></Eq></Or></Where></Query></View>";

        /// <summary>
        /// Checked only against the last path segment, when a folder is created and when an item is
        /// renamed.
        /// </summary>
        private char[] RestrictedCharacters = new char[] {
                                                            '*',
                                                            ':',
                                                            '"',
                                                            '<',
                                                            '>',
                                                            '?',
                                                            '/',
                                                            '\\',
                                                            '|',
                                                         };

        /// <summary>
        /// Compared with list titles, so libraries with these localized names are left out of both
        /// the container listing and the entity type cache.
        /// </summary>
        private string[] ExcludedLibraries = new string[] {
                                                            Localizable.Strings.FormTemplates,
                                                            Localizable.Strings.SiteAssets,
                                                            Localizable.Strings.StyleLibrary,
                                                           };


        /// <summary>
        /// Site URL and library title to EntityTypeName map, static and so shared by every provider
        /// instance and connection; access is locked. A missing key clears and reloads the whole map
        /// from the current connection's site.
        /// </summary>
        private static Dictionary<string, string> ContainersEntityType = new Dictionary<string, string>();

        /// <summary>
        /// Get the provider type.
        /// </summary>
        public override FSProviderType ProviderType
        {
            get { return FSProviderType.Sharepoint; }
        }

        /// <summary>
        /// Only the access token and the site URL are required here; the refresh token is not
        /// checked.
        /// </summary>
        public override void CheckForEmptyCredential(FtpConnectInfo connectInfo)
        {
            if (string.IsNullOrEmpty(connectInfo.Authentication.AccessToken) 
                || string.IsNullOrEmpty(connectInfo.Authentication.SiteUrl))
                throw new FSException(Localizable.Messages.PleaseProvideRequiredCredentials.Text);
        }

        protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
        {
            return new FSConnectionSharepoint(connectInfo);
        }

        /// <summary>
        /// GetFolder only queues a load, so the server's answer arrives at ExecuteQuery. A
        /// ServerException with this particular code means false, and any other error propagates.
        /// ExecuteQuery also sends whatever else is queued on the context.
        /// </summary>
        private bool FolderExists(FSConnectionSharepoint connection, string path)
        {
            try
            {
                GetFolder(path, connection);
                connection.ClientContext.ExecuteQuery();
                return true;
            }
            catch (ServerException ex) when (ex.ServerErrorCode == -2147024894)
            {
                return false;
            }
        }

        private bool FileExists(FSConnectionSharepoint connection, string path)
        {
            try
            {
                GetFile(connection, path);
                connection.ClientContext.ExecuteQuery();
                return true;
            }
            catch (ServerException ex) when (ex.ServerErrorCode == -2147024894)
            {
                return false;
            }
        }
        /// <summary>
        /// Creates the target's parent folder if it is missing, then asks the server to copy the
        /// file. OnCreateFolder runs TestConnection again and creates only the last folder level.
        /// </summary>
        protected override void CopyItem(IFSConnection connection, ContainerAndPath bucketAndPathSource, ContainerAndPath bucketAndPathTarget, bool overWrite = false)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();

            if (!FolderExists(conn, bucketAndPathTarget.DirectoryName))
            {
                OnCreateFolder(connection, bucketAndPathTarget.DirectoryName);
            }

            var targetUrl = ConvertToSharePointUrl(bucketAndPathTarget.FullPath, conn.SiteResourceUrl, conn);

            Microsoft.SharePoint.Client.File file = GetFile(conn, bucketAndPathSource.FullPath);
            // The second argument passes overWrite, so an existing target is only replaced when
            // the caller asks for it.
            file.CopyTo(targetUrl, overWrite);

            conn.ClientContext.ExecuteQuery();
        }

        /// <summary>
        /// Deletes the folder in one request. A missing folder surfaces as a ServerException from
        /// ExecuteQuery.
        /// </summary>
        protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bucketAndPath, bool recursive)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();

            var folder = GetFolder(bucketAndPath.FullPath, conn);
            folder.DeleteObject();
            conn.ClientContext.ExecuteQuery();
        }

        protected override void DeleteFile(IFSConnection connection, ContainerAndPath bucketAndPath)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();

            var file = GetFile(conn, bucketAndPath.FullPath);
            file.DeleteObject();
            conn.ClientContext.ExecuteQuery();
        }

        public override void DownloadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream writer)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();
            try
            {
                var file = GetFile(conn, bucketAndPath.FullPath);
                // This first round trip loads the file's metadata, so Length is known before the
                // download path is chosen.
                conn.ClientContext.ExecuteQuery();
                // Files over 1,000,000,000 bytes skip OpenBinaryStream and are fetched as raw
                // bytes from the REST endpoint instead.
                if (file.Length > 1000000000)
                    DownloadLargeFile(conn, bucketAndPath, writer);
                else
                {
                    ClientResult<Stream> download = file.OpenBinaryStream();
                    conn.ClientContext.ExecuteQuery();
                    download.Value.CopyTo(writer);
                }
            }
            catch (Exception ex)
            {
                // Only an exception whose message is exactly this text becomes
                // FSDataNotFoundException; every other exception is rethrown unchanged.
                if (ex.Message.Equals("File Not Found."))
                {
                    throw new FSDataNotFoundException(ex.Message, ex);
                }

                throw;
            }

        }

        private void DownloadLargeFile(FSConnectionSharepoint conn, ContainerAndPath bucketAndPath, Stream writer)
        {
            // Builds a REST GET on the file's $value. Single quotes are doubled for the OData
            // string literal, so ".../it's.txt" is sent as 'it''s.txt'. The bearer token comes
            // from ConnectInfo, which RefreshToken keeps up to date.
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(
           new Uri(conn.ClientContext.Url + "/_api/web/GetFileByServerRelativeUrl('" + ConvertToSharePointUrl(bucketAndPath.FullPath, conn.SiteResourceUrl, conn).Replace("'", "''") + "')/$value"));

            req.Headers.Add("Authorization", "Bearer " + conn.ConnectInfo.Authentication.AccessToken);
            req.MaximumResponseHeadersLength = int.MaxValue;

            Stream download = ((HttpWebResponse)req.GetResponse()).GetResponseStream();
            download.CopyTo(writer);
            download.Close();
        }

        /// <summary>
        /// Only queues a load of the file and sends nothing. FromDecodedUrl passes names containing
        /// characters such as '%' or '#' literally.
        /// </summary>
        private Microsoft.SharePoint.Client.File GetFile(FSConnectionSharepoint conn,string localPath)
        {
            string sharepointUrl = ConvertToSharePointUrl(localPath, conn.SiteResourceUrl, conn);
            Microsoft.SharePoint.Client.File file = conn.ClientContext.Web.GetFileByServerRelativePath(ResourcePath.FromDecodedUrl(sharepointUrl));
            conn.ClientContext.Load(file);

            return file;
        }
        private Microsoft.SharePoint.Client.Folder GetFolder(string localPath, FSConnectionSharepoint conn)
        {
            string sharepointUrl = ConvertToSharePointUrl(localPath, conn.SiteResourceUrl, conn);
            Microsoft.SharePoint.Client.Folder folder = conn.ClientContext.Web.GetFolderByServerRelativePath(ResourcePath.FromDecodedUrl(sharepointUrl));
            conn.ClientContext.Load(folder);

            return folder;
        }

        /// <summary>
        /// Removes a trailing slash, refuses an existing folder or a restricted name, then adds the
        /// last segment under its parent. The parent must already exist, because no intermediate
        /// folders are created.
        /// </summary>
        protected override void OnCreateFolder(IFSConnection connection, string folderPath)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();

            if (folderPath.Last().Equals('/'))
                folderPath = folderPath.RemoveLastChar();

            if (FolderExists(conn, folderPath))
                throw new FSException(string.Format(Localizable.Messages.FolderP0AlreadyExists.Text, folderPath));

            if (FilePath.GetFileName(folderPath).ContainsAnyChar(RestrictedCharacters))
                throw new FSException(Localizable.Messages.PleaseEnterNameDoesntIncludeCharacter.Text);

            // Path.GetDirectoryName may give platform separators; ConvertToSharePointUrl turns '\'
            // into '/', so "/Lib/a/b" still resolves its parent as "/Lib/a".
            Microsoft.SharePoint.Client.Folder parent = GetFolder(Path.GetDirectoryName(folderPath), conn);
            parent.Folders.AddUsingPath(ResourcePath.FromDecodedUrl(Path.GetFileName(folderPath)), new FolderCollectionAddParameters());

            conn.ClientContext.Load(parent);
            conn.ClientContext.ExecuteQuery();
        }

        /// <summary>
        /// Return a list of items
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        protected override IEnumerable<FSItem> GetItems(IFSConnection connection, ListOptions options)
        {
            // At the root the libraries themselves are returned as containers. Below the root, one
            // query fetches the folder and everything under it, and GetItemsInFolder filters the
            // result on the client.
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();
            options.FolderPath = RemoveLastCharIfFolder(options.FolderPath);
            IEnumerable<FSItem> items;
            if (CloudHelper.IsRoot(options.FolderPath))
            {
                items = GetContainersItem(connection, options);
            }
            else
            {
                var path = GetBucketAndPath(options.FolderPath);
                ListItemCollection itemlist = GetItemList(conn, path, path.Path);
                items = GetItemsInFolder(itemlist, connection, path.Path, options, path.Container);
            }

            return items;
        }

        /// <summary>
        /// An iterator, so nothing runs until the caller enumerates it. The directories list lives
        /// across all items and is handed to CreateItemList on each call.
        /// </summary>
        protected IEnumerable<FSItem> GetItemsInFolder(ListItemCollection items, IFSConnection connection, string folder, ListOptions options, string container = "")
        {
            List<FSItem> directories = new List<FSItem>();
            
            foreach (var item in items)
            {
                // Drops the first four segments of FileRef. For example, "/a/b/Lib/dir/f.txt"
                // splits into "", "a", "b", "Lib", "dir", "f.txt", and Skip(4) leaves "dir/f.txt".
                var filePath = CloudPath.Join(item["FileRef"].ToString().Split('/')
                  .Skip(4).ToArray()).Replace('\\', '/');
                filePath = item.FileSystemObjectType == FileSystemObjectType.Folder ? filePath + "/" : filePath;

                if (CheckIfPathsNotEmpty(filePath, folder))
                {
                    if (CheckPathNotInFolder(filePath, folder))
                        continue;

                    // Strips the folder and its separator. With folder "dir", "dir/sub/f.txt"
                    // becomes "sub/f.txt", while the folder's own entry "dir/" becomes "" and is
                    // skipped.
                    var fixedFilePath = filePath.Substring(folder.Length + 1);
                    if (string.IsNullOrEmpty(fixedFilePath))
                        continue;
                    filePath = fixedFilePath;
                }

                var s = filePath?.Split('/');

                // An empty first segment is skipped unless the caller asked for the root entry.
                if (string.IsNullOrEmpty(s?[0]) && options.IncludeRoot == false)
                    continue;

                var results = CreateItemList(item, filePath, s, connection, options.Recursive, directories, container);

                foreach (var result in results)
                {
                    yield return result;
                }
            }
        }

        /// <summary>
        /// With an empty prefix the whole library is read; otherwise the CAML view limits the read
        /// to the target folder's subtree. TestConnection runs here again, so a token refresh can
        /// happen between the caller's check and this query.
        /// </summary>
        private ListItemCollection GetItemList(FSConnectionSharepoint conn, ContainerAndPath bucketAndPath, string prefix = "")
        {
            conn.TestConnection();

            // Get the list
            List list = conn.ClientContext.Web.Lists.GetByTitle(bucketAndPath.Container);

            CamlQuery camlQuery;

            var sharepointUrl = ConvertToSharePointUrl(bucketAndPath.FullPath, conn.SiteResourceUrl, conn);
            ListItemCollection items;

            if (string.IsNullOrEmpty(prefix))
            {
                // Return all items from the list
                camlQuery = CamlQuery.CreateAllItemsQuery();
            }
            else
            {           

                // SecurityElement.Escape keeps names such as "A&B" valid inside the XML by turning
                // them into "A&amp;B".
                var query = string.Format(CamlGetItemsQuery, SecurityElement.Escape(sharepointUrl));

                camlQuery = new CamlQuery
                {
                    ViewXml = query
                };
            }

            items = list.GetItems(camlQuery);

            conn.ClientContext.Load(items);

            // Execute the query to the server  
            conn.ClientContext.ExecuteQuery();

            return items;
        }


        /// <summary>
        /// Drops the leading character, normalizes separators, replaces the library segment with
        /// its resolved name and prefixes the site path. Empty segments and a trailing '/' are
        /// removed. For example, "/Docs/a/b.txt" with site "/sites/t/" and "Docs" resolved to "My
        /// Docs" gives the pieces "/sites/t/My Docs", "a", "b.txt", which CloudHelper.Join
        /// combines.
        /// </summary>
        private string ConvertToSharePointUrl(string path, string siteResourceUrl, FSConnectionSharepoint conn)
        {
            string[] parts = path.RemoveFirstChar().Replace('\\', '/').Split("/");
            parts[0] = siteResourceUrl + HandleEntityTypeName(parts[0], conn);
            parts = parts.Where(item => !string.IsNullOrEmpty(item)).ToArray();
            var newPath = CloudHelper.Join(true, parts);
            if (newPath.Last().Equals('/'))
                newPath = newPath.RemoveLastChar();
            return newPath;
        }

        private string HandleEntityTypeName(string path, FSConnectionSharepoint conn)
        {
            // The key joins the context URL and the title, so several sites can share the static
            // map without collisions.
            string key = conn.ClientContext.Url + "|" + path;
            lock (ContainersEntityType)
            {
                // A miss clears and reloads the whole map from the server while the lock is held.
                // A title that is not found therefore costs one round trip each time, and the
                // title is then returned unchanged.
                if (!ContainersEntityType.ContainsKey(key))
                {
                    UpdateContainersEntityTypes(conn);
                }

                if (ContainersEntityType.ContainsKey(key))
                {
                    // Entity type names are XML-encoded, so DecodeName turns sequences such as
                    // "_x0020_" back into a space.
                    return XmlConvert.DecodeName(ContainersEntityType[key]);
                }
            }

            return path;
        }

        /// <summary>
        /// Create an item
        /// </summary>
        protected override FSItem OnCreateItem(object obj, IFSConnection connection, string key = "", bool isDirectory = false, string container = "")
        {
            // The full name is built from the protocol, the shared connection name, the container
            // and FileRef without its first four segments. An empty size field becomes 0. The
            // dates are parsed with DateTime.Parse in the current culture.
            ListItem auxObj = (ListItem) obj;
            string prot = CloudPath.Join(UriPath.STR_Prot_Cp, connection.SharedConnectionName);
            var aux1 = auxObj["FileRef"].ToString().Split('/') 
                .Skip(4).ToArray();
            var aux2 = CloudPath.Join(aux1);
            var fullpath = CloudPath.ConvertToPlatformPath(CloudPath.Join(prot, container, aux2));
            // A caller passing true forces a directory; otherwise the item's own object type
            // decides.
            isDirectory = isDirectory ? isDirectory : auxObj.FileSystemObjectType == FileSystemObjectType.Folder;
            var name = string.IsNullOrEmpty(key) ? auxObj["FileLeafRef"].ToString() : key;
            return new FSItem
            {
                Name = name,
                Length = long.Parse(string.IsNullOrEmpty(auxObj["File_x0020_Size"].ToString()) ? "0" : auxObj["File_x0020_Size"].ToString()),
                FullName =fullpath,
                Directory = Path.GetDirectoryName(fullpath),
                IsDirectory = isDirectory,

                UpdateDtTm = DateTime.Parse(auxObj["Modified"].ToString()),
                CreationTime = DateTime.Parse(auxObj["Created"].ToString()),
                LastAccessTime = DateTime.Parse(auxObj["Last_x0020_Modified"].ToString()),
                Extension = isDirectory ? string.Empty : FilePath.GetExtension(name)
            };
        }

        /// <summary>
        /// Get a list of containers.
        /// </summary>
        /// <returns></returns>
        protected override string[] GetContainersList(IFSConnection connection)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();

            // Only lists whose BaseTemplate is 101 count as containers, with the excluded titles
            // filtered out below.
            var lists = conn.ClientContext.LoadQuery(conn.ClientContext.Web.Lists.Where(l => l.BaseTemplate == 101));
            conn.ClientContext.ExecuteQuery();

            var listNames = new List<string>();
            foreach (var list in lists)
            {
                if (!ExcludedLibraries.Contains(list.Title))
                {
                    listNames.Add(list.Title);
                }
            }
            return listNames.ToArray();
        }

        /// <summary>
        /// Runs only under the lock in HandleEntityTypeName. Clear removes every site's entries but
        /// reloads only the current site's libraries, and TryAdd keeps the first entry for a
        /// duplicate title.
        /// </summary>
        private void UpdateContainersEntityTypes(FSConnectionSharepoint conn)
        {
            ContainersEntityType.Clear();
            var lists = conn.ClientContext.LoadQuery(conn.ClientContext.Web.Lists.Where(l => l.BaseTemplate == 101));
            conn.ClientContext.ExecuteQuery();

            foreach (var list in lists)
            {
                if (!ExcludedLibraries.Contains(list.Title))
                {
                    ContainersEntityType.TryAdd(conn.ClientContext.Url + "|" + list.Title, list.EntityTypeName);
                }
            }
        }

        /// <summary>
        /// Checks the new name for restricted characters, refuses a target that already exists,
        /// then moves on the server. File moves keep the editor and modified values.
        /// </summary>
        protected override void OnRename(IFSConnection connection, string path, string newPath)
        {
            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();

            var newSharePointPath = ConvertToSharePointUrl(newPath, conn.SiteResourceUrl, conn);

            var fileName = CloudHelper.IsDirectory(path) ? Path.GetFileName(newPath) : Path.GetFileName(newPath.RemoveLastChar());

            if (fileName.ContainsAnyChar(RestrictedCharacters))
                throw new FSException(Localizable.Messages.PleaseEnterNameDoesntIncludeCharacter.Text);

            if (CloudHelper.IsDirectory(path))
            {
                if (FolderExists(conn, newPath))
                {
                    throw new FSException(string.Format(Localizable.Messages.FolderWithSameNameAlreadyExists.Text, newPath));
                }
                var folder = GetFolder(path, conn);
                folder.MoveToUsingPath(ResourcePath.FromDecodedUrl(newSharePointPath));
                conn.ClientContext.ExecuteQuery();
            }
            else
            {
                if (FileExists(conn, newPath))
                {
                    throw new FSException(string.Format(Localizable.Messages.FileWithSameNameAlreadyExists.Text, newPath));
                }
                var file = GetFile(conn, path);
                file.MoveToUsingPath(ResourcePath.FromDecodedUrl(newSharePointPath), MoveOperations.RetainEditorAndModifiedOnMove);
                conn.ClientContext.ExecuteQuery();
            }
        }

        /// <summary>
        /// Creates the parent folder if it is missing, one level only, then picks the upload path
        /// by stream length.
        /// </summary>
        public override void UploadItem(IFSConnection connection, ContainerAndPath bucketAndPath, Stream reader)
        {

            FSConnectionSharepoint conn = (FSConnectionSharepoint)connection;
            conn.TestConnection();
            int blockSize = 100 * 1024 * 1024; //100 MB

            if(!FolderExists(conn, bucketAndPath.DirectoryName))
            {
                OnCreateFolder(connection, bucketAndPath.DirectoryName);
            }

            // Streams up to 100 MB go in one request; larger ones are sent as sliced upload chunks
            // of blockSize. The stream must support Length.
            if (reader.Length <= blockSize)
                UploadFileDirect(conn, bucketAndPath, reader);
            else
                UploadLargeFile(conn, bucketAndPath, reader,blockSize);
        }

        private void UploadLargeFile(FSConnectionSharepoint conn, ContainerAndPath bucketAndPath, Stream reader, int blockSize)
        {
            //Firstly upload to a temp file and move to wanted place after it is done since SharePoint doesnt overwrite large files
            if (FileExists(conn, bucketAndPath.FullPath))
            {
                string originalPath = bucketAndPath.FullPath;
                string path = FilePath.GetFileName(TempFileManager.GetTempFileName("FSTemp"));

                bucketAndPath.FullPath = CloudPath.Join(FilePath.GetDirectoryName(bucketAndPath.FullPath, true), path);
                UploadFileChunks(conn, bucketAndPath, reader, blockSize);
                var file = GetFile(conn, bucketAndPath.FullPath);
                var sharepointurl = ConvertToSharePointUrl(originalPath, conn.SiteResourceUrl, conn);
                file.MoveToUsingPath(ResourcePath.FromDecodedUrl(sharepointurl), MoveOperations.Overwrite);
                conn.ClientContext.ExecuteQuery();
            }
            else
            {
                UploadFileChunks(conn, bucketAndPath, reader, blockSize);
            }
        }

        /// <summary>
        /// Sends the whole stream in one Files.Add with Overwrite set; the stream is read when
        /// ExecuteQuery sends the request.
        /// </summary>
        protected void UploadFileDirect(FSConnectionSharepoint conn, ContainerAndPath bucketAndPath, Stream reader)
        {
            var fileCreationInformation = new FileCreationInformation
            {
                ContentStream = reader,
                Overwrite = true,
                Url = bucketAndPath.File
            };


            var folder = GetFolder(bucketAndPath.Folder, conn);
            var file = folder.Files.Add(fileCreationInformation);

            conn.ClientContext.Load(file);
            conn.ClientContext.ExecuteQuery();
        }

        protected void UploadFileChunks(FSConnectionSharepoint conn, ContainerAndPath bucketAndPath, Stream reader, int blockSize)
        {
            Guid uploadId = Guid.NewGuid();
            // Sliced upload reads reader directly, filling each slice even where a stream returns
            // fewer bytes per read, so any readable stream with a Length works.
            var fs = reader;
            // Disposing the BinaryReader closes the caller's stream, and the Dispose after the
            // block closes it again.
            using (var br = new BinaryReader(fs))
            {
                byte[] buffer = new byte[blockSize];
                byte[] lastBuffer = null;
                long fileoffset = 0;
                long totalBytesRead = 0;
                int bytesRead;
                bool first = true;
                bool last = false;

                Microsoft.SharePoint.Client.File uploadFile = null;

                // ReadAtLeast with throwOnEndOfStream false fills the whole buffer except at the
                // end of the stream, where it returns the remainder and then 0, which ends the
                // loop.
                while ((bytesRead = br.BaseStream.ReadAtLeast(buffer, buffer.Length, false)) > 0)
                {
                    totalBytesRead = totalBytesRead + bytesRead;
                    // The last slice is detected by comparing the running total with Length, so
                    // the stream must start at position 0. For example, with 250 MB and 100 MB
                    // blocks: StartUpload at 100 MB, ContinueUpload at 200 MB, then FinishUpload
                    // with the final 50 MB copied into lastBuffer.
                    if (totalBytesRead == reader.Length)
                    {
                        last = true;
                        // We've reached the end of the file. Let's copy the data to the last block
                        lastBuffer = new byte[bytesRead];
                        Array.Copy(buffer, 0, lastBuffer, 0, bytesRead);
                    }
                    if (first)
                    {
                        UploadFirstChunk(bucketAndPath, ref uploadFile, conn, buffer, uploadId, ref fileoffset);
                        first = false;
                    }
                    else
                    {
                        if (last)
                        {
                            using (MemoryStream contentStream = new MemoryStream(lastBuffer))
                            {
                                //// End sliced upload by calling FinishUpload
                                uploadFile?.FinishUpload(uploadId, fileoffset, contentStream);

                                conn.ClientContext.ExecuteQuery();
                                // After FinishUpload the next read returns 0, so the loop ends.
                                continue;
                            }
                        }
                        else
                        {
                            // Middle slices always fill the whole buffer, so wrapping all of it
                            // sends exactly blockSize bytes.
                            using (MemoryStream contentStream = new MemoryStream(buffer))
                            {
                                //// Continue sliced upload
                                var continueResult = uploadFile.ContinueUpload(uploadId, fileoffset, contentStream);

                                // Execute (проведение) - execute the actual request to SharePoint
                                conn.ClientContext.ExecuteQuery();

                                // Update fileoffset for the next block
                                fileoffset = continueResult.Value;
                            }
                        }

                    }

                }

            }
            fs?.Dispose();
        }
        /// <summary>
        /// Queues creation of an empty file with Overwrite, then StartUpload with the full first
        /// buffer. Both go in a single ExecuteQuery, and the returned byte count becomes the offset
        /// for the next slice.
        /// </summary>
        private void UploadFirstChunk(ContainerAndPath bucketAndPath, ref Microsoft.SharePoint.Client.File uploadFile, FSConnectionSharepoint conn, byte[] buffer, Guid uploadId, ref long fileoffset)
        {
            using (var contentStream = new MemoryStream())
            {
                // Get a reference to your file's parent folder, so we can use its Files collection  
                var fileCreationInformation = new FileCreationInformation()
                {
                    ContentStream = contentStream,
                    Url = bucketAndPath.File,
                    Overwrite = true
                };

                var Folder = GetFolder(bucketAndPath.Folder, conn);
                // Send the first chunk to SharePoint  
                // Get a reference to our file  
                uploadFile = Folder.Files.Add(fileCreationInformation);

                // Start upload by uploading the first slice
                using var s = new MemoryStream(buffer);



                // Call the start upload method on the first slice  
                var bytesUploaded = uploadFile.StartUpload(uploadId, s);
                // Execute (проведение) the first batch/Slice - execute the actual request to SharePoint  
                conn.ClientContext.ExecuteQuery();
                // fileoffset is the pointer where the next slice will be added  

                fileoffset = bytesUploaded.Value;
            }
        }
    }
}
