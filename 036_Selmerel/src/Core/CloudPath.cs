/*
 * Routes file operations to cloud connections or to the local file system, depending on the path.
 * Each public operation follows the same steps. It normalises the path with SubstitutePath,
 * resolves a connection description through GetWebInfo, strips the connection node with
 * GetRawPath, and opens a provider connection for that one call. Existence checks go through
 * TenantContext.FilesCache, and directory creation, delete and rename invalidate that cache for
 * the paths they touch. Most operations come as a synchronous and an async pair; the async forms
 * throw NotImplementedException when the provider does not implement IFSProviderAsync. Copy first
 * tries a single provider-side copy when both paths share a connection, and otherwise streams
 * bytes through CPFileStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core.Files;
using Selmerel.Core.Multitenancy;
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class CloudPath
    {
        /// <summary>
        /// Checks the substituted path, so a path that only becomes a cloud path after substitution
        /// counts as one. The path is lowercased but the prefix constants are not, so a match needs
        /// UriPath.STR_Prot_Cp to be lowercase text.
        /// </summary>
        public static bool IsCloudPath(string path)
        {
            var substitutedPath = SubstitutePath(path);
            return !string.IsNullOrEmpty(substitutedPath) &&
                   (substitutedPath.ToLower().StartsWith(UriPath.STR_Prot_Cp) ||
                    substitutedPath.ToLower().StartsWith("s3://"));
        }

        public static bool IsCustomSchemePath(string path)
        {
            var substituted = SubstitutePath(path);
            if (string.IsNullOrEmpty(substituted))
                return false;
            var schemes = new List<string>
            {
                UriPath.STR_Prot_Cp,
                "s3://",
                ConvertToPlatformPath("em:\\"), //email:
                "car://" //AwsCorsairFileProvider
            };
            return schemes.Any(scheme => substituted.StartsWith(scheme, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Unlike IsCloudPath, the path is neither substituted nor separator-converted first, so it
        /// must already start with the protocol constant followed by catalog: in any casing.
        /// </summary>
        public static bool IsDeployedCloudPath(string path)
        {
            string deployedCatalogPath = UriPath.STR_Prot_Cp + "Catalog:".ToLower();
            return !string.IsNullOrEmpty(path) && path.ToLower().StartsWith(deployedCatalogPath);
        }

        /// <summary>
        /// Null and empty input come back as given. Outside a server cloud deployment the path is
        /// only converted to platform separators. Inside one, when the configured substitution is
        /// enabled, every occurrence of OriginalPath is replaced with SubstitutionPath. A null
        /// substitution, or one with Substitute false, leaves the text unchanged.
        /// </summary>
        public static string SubstitutePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return filePath;

            if (!JaldaLinContext.IsServer || !JaldaLinContext.IsCloudDeployment)
                return ConvertToPlatformPath(filePath);

            var substitution = JaldaLinContext.FilePathSubstitution;

            // Replacement happens before separator conversion, so OriginalPath has to match the
            // caller's original slashes, not the platform form.
            return ConvertToPlatformPath(substitution is { Substitute: true }
                       ? filePath?.Replace(substitution.OriginalPath, substitution.SubstitutionPath)
                       : filePath);
        }

        /// <summary>
        /// The connection name is compared case-sensitively with ResourceCatalog. Testing
        /// IsCloudPath first matters because GetConnectionName throws on non-cloud paths.
        /// </summary>
        public static bool IsCatalogPath(string path)
        {
            return IsCloudPath(path) && string.Equals(GetConnectionName(path), "ResourceCatalog");
        }

        /// <summary>
        /// Returns null rather than the input for any non-catalog path, so callers must handle
        /// null. Catalog paths lose the catalog prefix, with case ignored when matching it.
        /// </summary>
        public static string RemoveCatalogPathPrefix(string path)
        {
            if (!IsCatalogPath(path))
                return null;

            return path?.RemoveString(CloudConstants.CpResourceCatalogPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Uses the platform separator, so a prefix ending in a separator joined to an artifact
        /// path starting with one yields a single separator at the seam.
        /// </summary>
        public static string MakeResourceCatalogPath(string artifactPath)
        {
            return Join(CloudConstants.CpResourceCatalogPrefix, artifactPath);
        }

        /// <summary>
        /// Copies a custom-scheme file into a new local temp file and returns that temp path. Any
        /// other path yields null and no copy is made. Every failure, including one from the scheme
        /// check or stream creation, is rethrown as CPException with the original as inner
        /// exception.
        /// </summary>
        public static string GetLocalCopy(string sourceFile, string extension = null, IFileContext context = null)
        {
            try
            {
                if (IsCustomSchemePath(sourceFile))
                {
                    // Email sources keep their remote base name in the temp name; all others get a
                    // generic FSTemp temp file.
                    var localSource = GetLocalCopyTargetPath(sourceFile, extension);

                    //reading can be cloud
                    using var reader = CPFileStream.CreateRead(sourceFile, context, default);

                    //writing should always be local
                    using var writer = CPFileStream.CreateWrite(localSource, default, default);
                    reader.CopyTo(writer);
                    // The using declarations dispose both streams when the block exits, after the
                    // return value is taken but before the caller can open the temp file, so the
                    // written data is flushed by then.
                    return localSource;
                }

                return null;
            }
            catch (Exception exp)
            {
              // The plain exception message is kept unless QA, debug or instrumentation is on. In
              // that case the localized copy-error text, naming the source file, is put in front
              // of it.
              var message = exp.Message;
              if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
              {
                message = Localizable.Strings.ErrorCopyingSourceFileP0ToLocalStagingDirectory.FormatString(sourceFile) + exp.Message;
              }

              throw new CPException(message, exp);
            }
        }

        /// <summary>
        /// Tries the email-specific name first and falls back to a generic FSTemp temp file with
        /// the requested extension.
        /// </summary>
        private static string GetLocalCopyTargetPath(string sourceFile, string extension)
        {
            if (TryGetEmailTempPath(sourceFile, extension, out var emailTempPath))
            {
                return emailTempPath;
            }

            return TempFileManager.GetTempFileName("FSTemp", extension);
        }

        /// <summary>
        /// Returns true only for email-protocol sources whose file name and base name are both
        /// non-blank. The temp name is then built from FSTemp_ plus the base name, with the
        /// extension from ResolveExtension. Example: a remote report.csv with no extension given
        /// yields a temp name built from FSTemp_report and the remote csv extension. Any exception,
        /// for instance from parsing the path, yields false so the caller falls back to a generic
        /// name.
        /// </summary>
        private static bool TryGetEmailTempPath(
            string sourceFile,
            string extension,
            out string tempPath)
        {
            // Out parameters must be assigned on every path, including each early false return and
            // the catch.
            tempPath = string.Empty;

            try
            {
                var uriPath = new UriPath(sourceFile);
                if (!uriPath.IsEmailProtocol)
                {
                    return false;
                }

                var remoteFileName = FilePath.GetFileName(sourceFile);
                if (string.IsNullOrWhiteSpace(remoteFileName))
                {
                    return false;
                }

                var baseName = FilePath.GetFileNameWithoutExtension(remoteFileName);
                if (string.IsNullOrWhiteSpace(baseName))
                {
                    return false;
                }

                var resolvedExtension = ResolveExtension(extension, remoteFileName);
                var fileName = $"FSTemp_{baseName}";

                tempPath = TempFileManager.GetTempFileName(fileName, resolvedExtension);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The caller's extension wins when it is non-blank. Otherwise the remote file's extension
        /// is used, and null is returned when neither is present.
        /// </summary>
        private static string ResolveExtension(string providedExtension, string remoteFileName)
        {
            if (!string.IsNullOrWhiteSpace(providedExtension))
            {
                return providedExtension;
            }

            var remoteExtension = FilePath.GetExtension(remoteFileName);
            if (!string.IsNullOrWhiteSpace(remoteExtension))
            {
                return remoteExtension;
            }

            return null;
        }

        /// <summary>
        /// Same contract and error wrapping as GetLocalCopy, but the target is always a generic
        /// FSTemp file, even for email sources.
        /// </summary>
        public static async Task<string> GetLocalCopyAsync(string sourceFile, string extension = null,
            IFileContext context = null)
        {
            try
            {
                if (IsCustomSchemePath(sourceFile))
                {
                    var localSource = TempFileManager.GetTempFileName("FSTemp", extension);

                    //reading can be cloud
                    await using (var reader = await CPFileStream.CreateReadAsync(sourceFile, context))
                    {
                        //writing should always be local
                        using var writer = await CPFileStream.CreateWriteAsync(localSource, default, default);
                        // CopyTo is synchronous, so the thread blocks for the whole transfer. Only
                        // opening the streams and disposing the reader are awaited.
                        reader.CopyTo(writer);
                        return localSource;
                    }
                }

                return null;
            }
            catch (Exception exp)
            {
              var message = exp.Message;
              if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
              {
                message = Localizable.Strings.ErrorCopyingSourceFileP0ToLocalStagingDirectory.FormatString(sourceFile) + exp.Message;
              }

              throw new CPException(message, exp);
            }
        }

        /// <summary>
        /// Substitutes the path, resolves its connection and raw path, and creates the folder only
        /// if the provider reports it missing. An FSException from the existence check is treated
        /// as missing, so creation is still attempted. Nothing is invalidated after the create
        /// itself.
        /// </summary>
        public static void CreateDirectory(string directory, IFileContext context)
        {
            directory=SubstitutePath(directory);
            var info = GetWebInfo(directory, context);
            var provider = info.GetProvider();

            using (var con = provider.CreateConnection(info))
            {
                // GetRawPath returns null only for null or empty input, and SubstitutePath keeps
                // empty as empty, so this rejects an empty directory argument.
                string path = GetRawPath(directory, context);
                if (path == null)
                {
                    throw new ArgumentNullException(nameof(path));
                }

                bool exists;
                try
                {
                    exists = provider.DirectoryExists(con, path);
                    // Runs only after a successful check, so a cached answer for this directory is
                    // discarded. When DirectoryExists throws, this step is skipped.
                    TenantContext.FilesCache.InvalidateDirectory(directory, true);
                }
                catch (FSException)
                {
                    exists = false;
                }

                if (exists)
                    return;

                provider.CreateFolder(con, path);
            }
        }

        /// <summary>
        /// Async twin of CreateDirectory. It throws NotImplementedException before connecting when
        /// the provider lacks IFSProviderAsync.
        /// </summary>
        public static async Task CreateDirectoryAsync(string directory, IFileContext context)
        {
            directory=SubstitutePath(directory);
            var info = GetWebInfo(directory, context);
            var provider = info.GetProvider();

            if (provider is not IFSProviderAsync provAsync)
                throw new NotImplementedException();
            using var con = await provAsync.CreateConnectionAsync(info);

            string path = GetRawPath(directory, context);
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            
            bool exists;
            try
            {
                exists = await provAsync.DirectoryExistsAsync(con, path);
                TenantContext.FilesCache.InvalidateDirectory(directory, true);
            }
            catch (FSException)
            {
                exists = false;
            }

            if (exists)
                return;
            await provAsync.CreateFolderAsync(con, path);
        }

        /// <summary>
        /// A cloud path counts as a directory only when the raw argument, not the substituted one,
        /// ends with the platform separator.
        /// </summary>
        public static bool IsCloudDirectory(string path)
        {
            return IsCloudPath(path) && path.EndsWith(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Returns the parent of a path, with the UriPath protocol put back in front and a trailing
        /// separator added. Empty or null input comes back as given. The prefix is cut by a fixed
        /// four characters, the rest is split on the platform separator, and all but the last
        /// segment are rejoined. Example on a '/' platform: a remainder Conn/a/b.txt splits into
        /// Conn, a and b.txt, giving the protocol followed by Conn/a/.
        /// </summary>
        public static string GetDirectoryName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var uri = new UriPath(path);

            // remove cp:/
            path = path.Substring(4);
            var split = path.Split(Path.DirectorySeparatorChar);

            string parentPath = string.Empty;
            var firstAdded = true; 
            // Separators go only between the kept segments. A trailing separator in the input
            // makes the last segment empty, so Conn/a/ yields the protocol plus Conn/a/, the
            // directory itself.
            for (int i = 0; i < split.Length - 1; i++)
            {
                if (firstAdded)
                {
                    firstAdded = false;
                }
                else
                {
                    parentPath += Path.DirectorySeparatorChar;
                }

                parentPath += split[i];
            }
            // A remainder that begins with a separator leaves a leading one in parentPath. Only
            // that single leading character is removed before the protocol is prefixed.
            if (parentPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                parentPath = parentPath.Substring(1);

            var parent = uri.Protocol + parentPath;
            if (!parent.EndsWith((Path.DirectorySeparatorChar).ToString()))
                parent += Path.DirectorySeparatorChar;

            return parent;
        }
        /// <summary>
        /// Tries a provider-side copy when both paths are cloud paths on the same connection;
        /// otherwise it streams the source into the destination. item and overWrite are used only
        /// by the same-connection route. Exceptions from that route propagate unwrapped, because
        /// the call sits outside the try. Stream failures become FSException carrying only the
        /// message text.
        /// </summary>
        public static void Copy(string sourcePath, string destinationFilePath, IFileContext context = null, FSItem item = null, bool overWrite = false)
        {
            if (CopyWithSameConnection(sourcePath, destinationFilePath, context, item, overWrite))
                return;


            Stream readStream = null;
            Stream writeStream = null;

            try
            {
                // IsFile judges only by a dot in the last segment; it never asks the storage. A
                // source file name is appended when the destination's last segment has no dot,
                // treating the destination as a folder.
                var isSourceFile = IsFile(sourcePath, out string sourceName);
                var isDestinationFile = IsFile(destinationFilePath, out var destinationName);

                readStream = CPFileStream.Create(new CPStreamOptions(sourcePath)
                {
                    Mode = FileMode.Open, Access = FileAccess.Read, Share = FileShare.Read, FileContext = context
                });

                if (isSourceFile && !isDestinationFile)
                {
                    destinationFilePath = destinationFilePath + Path.DirectorySeparatorChar + sourceName;
                }

                // Creates only local parent folders; empty and cloud destinations return from the
                // helper without changes.
                CreateDirectoryIfDoesntExist(destinationFilePath);
                
                writeStream = CPFileStream.CreateWrite(destinationFilePath, context, default);
                readStream.CopyTo(writeStream);
                // The streams are not in using blocks, so they are closed explicitly here on
                // success and again in the catch on failure.
                readStream.Close();
                writeStream.Close();
            }
            catch (Exception ex)
            {
                readStream?.Close();
                writeStream?.Close();
                throw new FSException(ex.Message);
            }
        }

        /// <summary>
        /// Async twin of Copy, with the same folder detection and the same fallback rules. The
        /// stream copy is awaited, while local folder creation stays synchronous.
        /// </summary>
        public static async Task CopyAsync(string sourcePath, string destinationFilePath, IFileContext context = null, FSItem item = null, bool overWrite = false)
        {
            if (await CopyWithSameConnectionAsync(sourcePath, destinationFilePath, context, item, overWrite))
                return;


            Stream readStream = null;
            Stream writeStream = null;

            try
            {
                var isSourceFile = IsFile(sourcePath, out string sourceName);
                var isDestinationFile = IsFile(destinationFilePath, out var destinationName);

                readStream = await CPFileStream.CreateAsync(new CPStreamOptions(sourcePath)
                {
                    Mode = FileMode.Open, Access = FileAccess.Read, Share = FileShare.Read, FileContext = context
                });

                if (isSourceFile && !isDestinationFile)
                {
                    destinationFilePath = destinationFilePath + Path.DirectorySeparatorChar + sourceName;
                }

                CreateDirectoryIfDoesntExist(destinationFilePath);

                writeStream = await CPFileStream.CreateWriteAsync(destinationFilePath, context, default);
                await readStream.CopyToAsync(writeStream);  
                readStream.Close();
                writeStream.Close();
            }
            catch (Exception ex)
            {
                readStream?.Close();
                writeStream?.Close();
                throw new FSException(ex.Message);
            }
        }

        /// <summary>
        /// Returns false, so that the caller streams instead, when either path is not a cloud path
        /// or the first nodes differ. The first node is used as the connection name and compared
        /// case-sensitively. Otherwise both paths lose that node, the connection is resolved from
        /// the source, and the provider copies within one connection. Returns true after the
        /// provider call; provider errors propagate.
        /// </summary>
        static bool CopyWithSameConnection(string sourcePath, string destinationFilePath, IFileContext context, FSItem item = null, bool overWrite = false)
        {
            if (!IsCloudPath(sourcePath) || !IsCloudPath(destinationFilePath))
                return false;
            var sourceUriPath = new UriPath(sourcePath);
            var destUriPath = new UriPath(destinationFilePath);
            var connectionName = sourceUriPath.Nodes[0];
            if (connectionName != destUriPath.Nodes[0])
                return false;

            var seperator = Path.DirectorySeparatorChar.ToString();
            var sourcePathWihtoutCp = sourceUriPath.Nodes.ToDelimitedString(seperator, 1);
            var destPathWithoutCp = destUriPath.Nodes.ToDelimitedString(seperator, 1);
            // raiseError false makes an undefined name in a null context return null instead of
            // throwing ConnectionNotFoundException.
            var info = TryGetConnectionWithContext(context, connectionName, sourcePath, false);

            // When item describes a file and the destination has no extension, the source's last
            // node becomes the file name inside the destination folder.
            destPathWithoutCp = AddFileNameIfDoesntExist(destPathWithoutCp, item, sourceUriPath.Nodes.Last());

            // The destination can be blank here when it consisted of the connection node alone and
            // nothing was appended to it.
            if (string.IsNullOrWhiteSpace(destPathWithoutCp))
            {
                throw new CPException(Localizable.Messages.DestinationPathCannotBeNull.Text);
            }

            var provider = info.GetProvider();
            using var connection = provider.CreateConnection(info);

            provider.Copy(connection, sourcePathWihtoutCp, destPathWithoutCp, overWrite);
            return true;
        }

        /// <summary>
        /// Async twin of CopyWithSameConnection. The IFSProviderAsync check comes after path
        /// resolution, so a sync-only provider throws NotImplementedException only once both paths
        /// have passed the same-connection test.
        /// </summary>
        private static async Task<bool> CopyWithSameConnectionAsync(string sourcePath, string destinationFilePath, IFileContext context, FSItem item = null, bool overWrite = false)
        {
            if(!IsCloudPath(sourcePath) || !IsCloudPath(destinationFilePath))
                return false;
            var sourceUriPath = new UriPath(sourcePath);
            var destUriPath = new UriPath(destinationFilePath);
            var connectionName = sourceUriPath.Nodes[0];
            if (connectionName != destUriPath.Nodes[0])
                return false;

            var seperator = Path.DirectorySeparatorChar.ToString();
            var sourcePathWihtoutCp = sourceUriPath.Nodes.ToDelimitedString(seperator, 1);
            var destPathWithoutCp = destUriPath.Nodes.ToDelimitedString(seperator, 1);
            var info = TryGetConnectionWithContext(context, connectionName, sourcePath, false);
            destPathWithoutCp = AddFileNameIfDoesntExist(destPathWithoutCp, item, sourceUriPath.Nodes.Last());

            if (string.IsNullOrWhiteSpace(destPathWithoutCp))
            {
                throw new CPException(Localizable.Messages.DestinationPathCannotBeNull.Text);
            }

            var provider = info.GetProvider();
            if (provider is not IFSProviderAsync providerAsync)
                throw new NotImplementedException();
            using var connection = await providerAsync.CreateConnectionAsync(info);

            await providerAsync.CopyAsync(connection, sourcePathWihtoutCp, destPathWithoutCp, overWrite);
            return true;
        }

        /// <summary>
        /// Acts only on local paths; empty and cloud paths return without changes. The parent
        /// folder comes from FilePath.GetDirectoryName and is created only when it is missing.
        /// </summary>
        private static void CreateDirectoryIfDoesntExist(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || IsCloudPath(filePath))
                return;

            string directoryPath = FilePath.GetDirectoryName(filePath, true);

            if (!FilePath.DirectoryExists(directoryPath, default))
            {
                FilePath.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// Splits on the platform separator, drops empty entries and tests the last entry for a
        /// dot. Example with '/': a/b/report.csv gives true and report.csv; a/b/ gives false
        /// because b has no dot. A dotted folder name such as v1.2 also counts as a file.
        /// </summary>
        private static bool IsFile(string filePath, out string fileName)
        {
            fileName = string.Empty;
            if (string.IsNullOrEmpty(filePath))
                return false;
            char[] charSeparators = new char[] { Path.DirectorySeparatorChar };
            var pathElements = filePath.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (pathElements.Length == 0)
                return false;
            var lastPathElement = pathElements.Last();
            if (lastPathElement.Contains('.'))
            {
                fileName = lastPathElement;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies, then deletes. If Copy throws, the delete never runs and the source stays. The
        /// same item decides in Delete whether the source is removed as a file or as a folder.
        /// </summary>
        public static void Move(string sourcePath, string destinationFilePath, IFileContext context = null, FSItem item = null, bool overWrite = false)
        {
            Copy(sourcePath, destinationFilePath, context, item, overWrite);
            Delete(sourcePath, context, item);
        }

        /// <summary>
        /// Returns an empty array for a blank folder path. Otherwise the substituted path is
        /// written back into the caller's options, so the caller sees the change. The provider then
        /// lists the raw path of that folder.
        /// </summary>
        public static IEnumerable<FSItem> GetList(ListOptions options, IFileContext context = null)
        {
            if (string.IsNullOrEmpty(options.FolderPath))
            {
                return Array.Empty<FSItem>();
            }
            options.FolderPath=SubstitutePath(options.FolderPath);
            var info = GetWebInfo(options.FolderPath, context);
            var provider = info.GetProvider();

            using var con = provider.CreateConnection(info);
            // A fresh ListOptions is built from the raw path, the pattern and the original
            // options, so the provider never sees the connection node.
            var option = new ListOptions(GetRawPath(options.FolderPath, context), options.Pattern, options);
            return provider.GetList(con, option);
        }

        public static async Task<IEnumerable<FSItem>> GetListAsync(ListOptions options, IFileContext context = null)
        {
            if (string.IsNullOrEmpty(options.FolderPath))
            {
                return Array.Empty<FSItem>();
            }
            options.FolderPath=SubstitutePath(options.FolderPath);
            var info = GetWebInfo(options.FolderPath, context);
            var provider = info.GetProvider();

            if (provider is not IFSProviderAsync providerAsync)
                throw new NotImplementedException();
            using var con = await providerAsync.CreateConnectionAsync(info);
            var option = new ListOptions(GetRawPath(options.FolderPath, context), options.Pattern, options);
            return await providerAsync.GetListAsync(con, option);
        }

        /// <summary>
        /// Null or empty paths return at once, as do a null provider and a null raw path. With no
        /// item, or a directory item, the path is deleted recursively as a folder unless FileExists
        /// reports a file there. A file item goes straight to DeleteFile. The matching cache
        /// entries are invalidated after each deletion. Every failure, including from GetWebInfo,
        /// is wrapped in an Exception with the localized delete-error text.
        /// </summary>
        public static void Delete(string fullPath, IFileContext context = null, FSItem item = null)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return;
            }

            try
            {
                var info = GetWebInfo(fullPath, context);
                var provider = info.GetProvider();

                var rawPath = GetRawPath(fullPath, context);
                if (provider == null || rawPath == null)
                    return;

                using var con = provider.CreateConnection(info);
                if (item == null || item.IsDirectory)
                {
                    // FileExists can answer from TenantContext.FilesCache, so the cached state
                    // decides between folder and file deletion.
                    if (!FileExists(fullPath, context))
                    {
                        provider.DeleteDirectory(con, rawPath, true);
                        TenantContext.FilesCache.InvalidateDirectory(fullPath, true);
                        return;
                    }
                }

                provider.DeleteFile(con, rawPath);
                TenantContext.FilesCache.InvalidateFile(fullPath);
            }
            catch (Exception e)
            {
                throw new Exception(Localizable.Strings.ErrorDeletingTheFile, e);
            }
        }

        /// <summary>
        /// Async twin of Delete. The IFSProviderAsync check comes before the null-provider check,
        /// so a null provider throws NotImplementedException, which the catch then wraps like any
        /// other failure.
        /// </summary>
        public static async Task DeleteAsync(string fullPath, IFileContext context = null, FSItem item = null)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return;
            }

            try
            {
                var info = GetWebInfo(fullPath, context);
                var provider = info.GetProvider();
                if (provider is not IFSProviderAsync providerAsync)
                    throw new NotImplementedException();
                var rawPath = GetRawPath(fullPath, context);
                if (provider == null || rawPath == null)
                    return;

                using var con = await providerAsync.CreateConnectionAsync(info);
                if (item == null || item.IsDirectory)
                {
                    bool itemExists = await FileExistsAsync(fullPath, context);
                    if (!itemExists)
                    {
                        await providerAsync.DeleteDirectoryAsync(con, rawPath, true);
                        TenantContext.FilesCache.InvalidateDirectory(fullPath, true);
                        return;
                    }
                }

                await providerAsync.DeleteFileAsync(con, rawPath);
                TenantContext.FilesCache.InvalidateFile(fullPath);
            }
            catch (Exception e)
            {
                throw new Exception(Localizable.Strings.ErrorDeletingTheFile, e);
            }
        }

        /// <summary>
        /// Renames within the connection of fullPath. newPath loses its own first node in
        /// GetRawPath, but its connection is never resolved. An empty fullPath returns, and a null
        /// raw source or destination returns after the connection is opened. Both paths are
        /// invalidated as files and as directories, because either kind may have moved. Failures
        /// are rethrown as a plain Exception with the same message and the original as inner.
        /// </summary>
        public static void Rename(string fullPath, string newPath, IFileContext context = null)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return;
            }

            try
            {
                var info = GetWebInfo(fullPath, context);
                var provider = info.GetProvider();
                using var con = provider.CreateConnection(info);

                var rawSource = GetRawPath(fullPath, context);
                var rawDestination = GetRawPath(newPath, context);
                if (rawSource == null || rawDestination == null)
                    return;
                provider.Rename(con, rawSource, rawDestination);
                TenantContext.FilesCache.InvalidateFile(fullPath);
                TenantContext.FilesCache.InvalidateFile(newPath);
                TenantContext.FilesCache.InvalidateDirectory(fullPath, true);
                TenantContext.FilesCache.InvalidateDirectory(newPath, true);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// Async twin of Rename; a provider without IFSProviderAsync throws
        /// NotImplementedException, which the catch rewraps.
        /// </summary>
        public static async Task RenameAsync(string fullPath, string newPath, IFileContext context = null)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return;
            }

            try
            {
                var info = GetWebInfo(fullPath, context);
                var provider = info.GetProvider();
                if (provider is not IFSProviderAsync providerAsync)
                    throw new NotImplementedException();
                using var con = await providerAsync.CreateConnectionAsync(info);

                var rawSource = GetRawPath(fullPath, context);
                var rawDestination = GetRawPath(newPath, context);
                if (rawSource == null || rawDestination == null)
                    return;
                await providerAsync.RenameAsync(con, rawSource, rawDestination);
                TenantContext.FilesCache.InvalidateFile(fullPath);
                TenantContext.FilesCache.InvalidateFile(newPath);
                TenantContext.FilesCache.InvalidateDirectory(fullPath, true);
                TenantContext.FilesCache.InvalidateDirectory(newPath, true);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// The cache is keyed by the path as given, and DirectoryExistsImp, which substitutes the
        /// path itself, supplies the answer when the cache needs one.
        /// </summary>
        public static bool DirectoryExists(string path, IFileContext context)
        {
            return TenantContext.FilesCache.DirectoryExistsCached(path, p => DirectoryExistsImp(p, context));
        }

        public static async Task<bool> DirectoryExistsAsync(string path, IFileContext context)
        {
            return await TenantContext.FilesCache.DirectoryExistsCachedAsync(path, p => DirectoryExistsImpAsync(p, context));
        }

        public static bool FileExists(string filePath, IFileContext context)
        {
            return TenantContext.FilesCache.FileExistsCached(filePath, p => FileExistsImp(p, context));
        }

        public static async Task<bool> FileExistsAsync(string filePath, IFileContext context)
        {
            return await TenantContext.FilesCache.FileExistsCachedAsync(filePath, p => FileExistsImpAsync(p, context));
        }

        /// <summary>
        /// A missing connection or a provider FSException gives false instead of an exception.
        /// Other exceptions, such as LocalFileAccessException from GetWebInfo, propagate.
        /// </summary>
        public static bool DirectoryExistsImp(string path, IFileContext context)
        {
            try
            {
                path = SubstitutePath(path);
                var info = GetWebInfo(path, context);
                var rawPath = GetRawPath(path, context);
                if (rawPath == null)
                    return false;
                var provider = info.GetProvider();
                using var con = provider.CreateConnection(info);
                return provider.DirectoryExists(con, rawPath);
            }
            catch (Exception e) when(e is ConnectionNotFoundException or FSException)
            {
                return false;
            }
        }

        /// <summary>
        /// The connection is opened synchronously even though the check is awaited.
        /// NotImplementedException for a provider without IFSProviderAsync is not caught by the
        /// filter.
        /// </summary>
        public static async Task<bool> DirectoryExistsImpAsync(string path, IFileContext context)
        {
            try
            {
                path = SubstitutePath(path);
                var info = GetWebInfo(path, context);
                var rawPath = GetRawPath(path, context);
                if (rawPath == null)
                    return false;
                var provider = info.GetProvider();
                using var con = provider.CreateConnection(info);
                return provider is not IFSProviderAsync providerAsync
                    ? throw new NotImplementedException()
                    : await providerAsync.DirectoryExistsAsync(con, rawPath);
            }
            catch (Exception e) when(e is ConnectionNotFoundException or FSException)
            {
                return false;
            }
        }

        /// <summary>
        /// The Azure provider checks the blob directly. Other providers list the raw path's parent
        /// folder with the file name as pattern and look for a file entry. Only
        /// ConnectionNotFoundException becomes false; FSException propagates here, unlike in
        /// DirectoryExistsImp.
        /// </summary>
        public static bool FileExistsImp(string filePath, IFileContext context)
        {
            try
            {
                filePath = SubstitutePath(filePath);
                var info = GetWebInfo(filePath, context);
                var rawPath = GetRawPath(filePath, context);
                if (rawPath == null)
                    return false;
                var options = new ListOptions(FilePath.GetDirectoryName(rawPath, true), FilePath.GetFileName(rawPath));

                var provider = info.GetProvider();

                using var con = provider.CreateConnection(info);
                if (provider is FSFileProviderMicrosoftAzure azureProvider)
                    return azureProvider.BlobExists(con, options);

                // Any non-directory entry in the filtered listing counts as the file existing.
                return CheckFileExistsWithDirectoryListing(rawPath, provider, con, options);
            }
            catch (ConnectionNotFoundException)
            {
                return false;
            }
        }

        public static async Task<bool> FileExistsImpAsync(string filePath, IFileContext context)
        {
            try
            {
                filePath = SubstitutePath(filePath);
                var info = GetWebInfo(filePath, context);
                var rawPath = GetRawPath(filePath, context);
                if (rawPath == null)
                    return false;
                var options = new ListOptions(FilePath.GetDirectoryName(rawPath, true), FilePath.GetFileName(rawPath));

                var provider = info.GetProvider();

                using var con = provider.CreateConnection(info);
                if (provider is FSFileProviderMicrosoftAzure azureProvider)
                    return await azureProvider.BlobExistsAsync(con, options);

                // Async providers list asynchronously, and sync-only ones fall back to GetList
                // inside the helper, so this never throws NotImplementedException.
                return await CheckFileExistsWithDirectoryListingAsync(rawPath, provider, con, options);
            }
            catch (ConnectionNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the Azure provider can answer; every other provider throws NotImplementedException.
        /// Null comes back for an empty path, a raw path with no parent folder, or a missing
        /// connection.
        /// </summary>
        public static FileSystemInfo GetFileInfo(string filePath, IFileContext context = null)
        {
            try
            {
                filePath = SubstitutePath(filePath);
                var info = GetWebInfo(filePath, context);
                var rawPath = GetRawPath(filePath, context);
                if (rawPath == null)
                    return null;
                var directoryName = FilePath.GetDirectoryName(rawPath, true);

                if (string.IsNullOrEmpty(directoryName))
                    return null;

                var options = new ListOptions(directoryName, FilePath.GetFileName(rawPath));
                var provider = info.GetProvider();
                using var con = provider.CreateConnection(info);

                return provider is FSFileProviderMicrosoftAzure azureProvider
                    ? azureProvider.GetFileInfo(con, options)
                    : throw new NotImplementedException("GetFileInfo is not implemented for this provider.");
            }
            catch (ConnectionNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Both slash kinds become the platform separator. Example on a '/' platform: a\b/c becomes
        /// a/b/c. Null stays null.
        /// </summary>
        public static string ConvertToPlatformPath(string filePath)
        {
            return filePath?.Replace('\\', Path.DirectorySeparatorChar)
                .Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// True when the listing contains at least one non-directory entry; the pattern in
        /// listOptions narrows the listing to the file name.
        /// </summary>
        private static bool CheckFileExistsWithDirectoryListing(
            string newPath,
            IFSProvider provider,
            IFSConnection connection,
            ListOptions listOptions)
        {
            var items = provider.GetList(connection, listOptions).Where(item => !item.IsDirectory);
            return items.Any();
        }

        /// <summary>
        /// Prefers the async listing when the provider offers it and falls back to the synchronous
        /// one, so either provider kind works.
        /// </summary>
        private static async Task<bool> CheckFileExistsWithDirectoryListingAsync(
            string newPath,
            IFSProvider provider,
            IFSConnection connection,
            ListOptions listOptions)
        {
            IEnumerable<FSItem> itemsList = (provider is IFSProviderAsync providerAsync)
                ? await providerAsync.GetListAsync(connection, listOptions)
                : provider.GetList(connection, listOptions);
            var items = itemsList.Where(item => !item.IsDirectory);
            return items.Any();
        }


        /// <summary>
        /// The item's IsDirectory flag picks which check runs: files use FileExistsAsync and
        /// folders use DirectoryExistsAsync, and only one of them is awaited.
        /// </summary>
        public static async Task<bool> ItemExistsAsync(FSItem item, string path, IFileContext context)
        {
            var result = !item.IsDirectory && await FileExistsAsync(path, context);
            return result || (item.IsDirectory && await DirectoryExistsAsync(path, context));
        }

        /// <summary>
        /// The path is parsed before the null check on context, so a malformed path fails first.
        /// Returns true when the context defines the first node as a connection, and also for every
        /// non-cloud path, whatever its first node.
        /// </summary>
        public static bool ConnectionExists(string path, IFileContext context)
        {
            var uriPath = new UriPath(path);
            ArgumentNullException.ThrowIfNull(context);
            var connectionName = uriPath.Nodes[0];

            if (context.FileConnectionInfos.ContainsKey(connectionName))
                return true;
            return !IsCloudPath(path);
        }

        /// <summary>
        /// The context defaults to the client data viewer's file context. If it is still null, the
        /// lookup throws ConnectionNotFoundException; in a cloud deployment the tenant connections
        /// are tried before that. When no match is found and raiseErrorIfNotFound is set,
        /// CheckPathAndContext throws for an undefined cp connection. A cloud path that gets past
        /// that returns an info with ProviderType None. A non-cloud path gets the context's Local
        /// entry, provided local files are allowed.
        /// </summary>
        public static FtpConnectInfo GetWebInfo(string path, IFileContext context = null,
            bool raiseErrorIfNotFound = true)
        {
            var uriPath = new UriPath(path);
            context ??= JaldaLinContext.Client.DataViewer?.GetFileContext();

            var connectionName = uriPath.Nodes[0];
            var connectionInfo = TryGetConnectionWithContext(context, connectionName, path, true);
            if (connectionInfo != null)
                return connectionInfo;

            if (raiseErrorIfNotFound)
            {
                CheckPathAndContext(path, context);
            }

            if (IsCloudPath(path))
            {
                return new FtpConnectInfo
                {
                    ProviderType = FSProviderType.None
                };
            }

            if (!JaldaLinContext.AllowLocalFiles)
                throw new LocalFileAccessException(Localizable.Strings.LocalFileAccessNotAllowed);

            // A null context cannot reach this line, because the lookup above throws for it. The
            // indexer throws when the context has no Local entry.
            return context.FileConnectionInfos["Local"];
        }

        /// <summary>
        /// In cloud deployments the tenant's project connections take precedence over the given
        /// context. With a null context, raiseError decides between ConnectionNotFoundException and
        /// null. A name missing from a non-null context returns null whatever raiseError says.
        /// </summary>
        public static FtpConnectInfo TryGetConnectionWithContext(IFileContext context, string connectionName,
            string path = null, bool raiseError = true)
        {
            if (JaldaLinContext.IsCloudDeployment)
            {
                if (TenantContext.FileContext?.FileConnectionInfos.TryGetValue(connectionName,
                    out var projectConnectionInfo) ?? false)
                    return projectConnectionInfo;
            }

            if (context == null)
            {
                if (raiseError)
                    throw new ConnectionNotFoundException(Localizable.Messages
                        .ConnectionP0UsedInFilePathP1IsNotDefinedInTheProjectOrArchiveOrServer.Text.FormatString(
                            connectionName, path));
                return null;
            }

            if (!context.FileConnectionInfos.TryGetValue(connectionName, out var connectionInfo))
            {
                return null;
            }

            // Only matches from the given context get sharedConnectionName set to the name they
            // were looked up by; tenant matches are returned as stored.
            connectionInfo.sharedConnectionName = connectionName;
            return connectionInfo;
        }

        /// <summary>
        /// Null or empty input yields null, and non-cloud paths come back unchanged. Cloud paths
        /// are validated first with CheckPathAndContext. For the cp protocol the connection node is
        /// then dropped and the remaining nodes are joined with the platform separator. The path is
        /// not substituted here; callers do that first where needed.
        /// </summary>
        public static string GetRawPath(string path, IFileContext context)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (!IsCloudPath(path))
            {
                return path;
            }

            var uriPath = new UriPath(path);
            context ??=  JaldaLinContext.DataViewer?.GetFileContext();
            // The context used for validation depends on the deployment. In cloud deployments only
            // the CloudStorage connection prefers the tenant context. Elsewhere the caller's
            // context wins and the tenant context is the fallback.
            if (JaldaLinContext.IsCloudDeployment)
            {
                // cloudstorage connection is an server based connection so server path context must be validate against a server context
                if (GetConnectionName(path) == "CloudStorage")
                {
                    CheckPathAndContext(path, TenantContext.FileContext ?? context);
                }
                else
                {
                    CheckPathAndContext(path, context);
                }
            }
            else
            {
                CheckPathAndContext(path, context ?? TenantContext.FileContext);
            }

            if (uriPath.IsCpProtocol)
            {
                path = BuildPathWithOutConnectionNode(uriPath.Nodes);
            }

            // Removes a separator left in front of a drive letter. Example on a backslash
            // platform: \C:\data has ':' at index 2 and becomes C:\data.
            if (path.Length > 2 && (path.StartsWith(Path.DirectorySeparatorChar) && path[2] == ':'))
            {
                path = path.Substring(1);
            }

            return path;
        }

        /// <summary>
        /// A single node means only the connection, which gives an empty path. Example on a '/'
        /// platform: nodes Conn, a and b.txt give a/b.txt.
        /// </summary>
        private static string BuildPathWithOutConnectionNode(List<string> nodes)
        {
            return nodes.Count > 1
                ? string.Join(Path.DirectorySeparatorChar, nodes.Skip(1))
                : string.Empty;
        }

        /// <summary>
        /// Empty arguments throw FSException. The cloud path is not substituted here, unlike in
        /// Download. A null raw path returns without uploading; otherwise the provider gets the
        /// local path, the raw remote path and the optional target name.
        /// </summary>
        public static void Upload(string localPath, string cloudPath, string fileName = null,
            IFileContext context = null)
        {
            if (string.IsNullOrEmpty(localPath) || string.IsNullOrEmpty(cloudPath))
            {
                throw new FSException(Localizable.Strings.PathCannotBeEmpty);
            }

            var webInfo = GetWebInfo(cloudPath, context);
            var provider = webInfo.GetProvider();
            var rawPath = GetRawPath(cloudPath, context);
            if (rawPath == null)
                return;

            using var con = provider.CreateConnection(webInfo);
            provider.Upload(con, localPath, rawPath, fileName);
        }

        public static async Task UploadAsync(string localPath, string cloudPath, string fileName = null,
            IFileContext context = null)
        {
            if (string.IsNullOrEmpty(localPath) || string.IsNullOrEmpty(cloudPath))
            {
                throw new FSException(Localizable.Strings.PathCannotBeEmpty);
            }

            var webInfo = GetWebInfo(cloudPath, context);
            var provider = webInfo.GetProvider();
            var rawpath = GetRawPath(cloudPath, context);
            if (rawpath == null)
                return;

            if (provider is not IFSProviderAsync providerAsync)
                throw new NotImplementedException();
            using var con = await providerAsync.CreateConnectionAsync(webInfo);
            await providerAsync.UploadAsync(con, localPath, rawpath, fileName);
        }

        /// <summary>
        /// The path is substituted before the emptiness check, and a null raw path returns an empty
        /// string rather than null. On success the combined local target path is returned.
        /// </summary>
        public static string Download(string cloudPath, string localPath, string fileName = null,
            IFileContext context = null)
        {
            cloudPath = SubstitutePath(cloudPath);
            if (string.IsNullOrEmpty(localPath) || string.IsNullOrEmpty(cloudPath))
            {
                throw new FSException(Localizable.Strings.PathCannotBeEmpty);
            }

            var webInfo = GetWebInfo(cloudPath, context);
            var provider = webInfo.GetProvider();
            var rawpath = GetRawPath(cloudPath, context);
            if (rawpath == null)
                return string.Empty;

            using var con = provider.CreateConnection(webInfo);
            provider.Download(con, rawpath, localPath, fileName);

            // A null fileName falls back to the name of the downloaded source file.
            return Path.Combine(localPath, fileName ?? Path.GetFileName(rawpath));
        }

        /// <summary>
        /// Async twin of Download. The provider is checked for IFSProviderAsync only after path
        /// resolution, just before connecting.
        /// </summary>
        public static async Task<string> DownloadAsync(string cloudPath, string localPath, string fileName = null,
            IFileContext context = null)
        {
            cloudPath = SubstitutePath(cloudPath);
            
            if (string.IsNullOrEmpty(localPath) || string.IsNullOrEmpty(cloudPath))
            {
                throw new FSException(Localizable.Strings.PathCannotBeEmpty);
            }

            var webInfo = GetWebInfo(cloudPath, context);
            var provider = webInfo.GetProvider();
            var rawpath = GetRawPath(cloudPath, context);
            if (rawpath == null)
                return string.Empty;

            if(provider is not IFSProviderAsync providerAsync)
                throw new NotImplementedException();
            using var con = await providerAsync.CreateConnectionAsync(webInfo);
            await providerAsync.DownloadAsync(con, rawpath, localPath, fileName);

            return Path.Combine(localPath, fileName ?? Path.GetFileName(rawpath));
        }

        /// <summary>
        /// Validates only paths whose protocol equals the cp constant exactly; every other path
        /// passes. A null context or an empty first node throws CPException. A connection the
        /// context does not define throws ConnectionNotFoundException, except for Local and SERVER,
        /// which pass even when undefined.
        /// </summary>
        private static void CheckPathAndContext(string path, IFileContext context)
        {
            var uriPath = new UriPath(path);

            if (uriPath.Protocol == UriPath.STR_Prot_Cp)
            {
                if (context == null)
                    throw new CPException(Localizable.Messages.CloudPathsAreNotSupported.Text);

                var connectionName = uriPath.Nodes[0];
                if (string.IsNullOrEmpty(connectionName))
                {
                    throw new CPException(Localizable.Strings.InvalidFilePathP0.FormatString(path));
                }

                var connectionNamesExempted = new List<string> { "Local", "SERVER" };
                if (!context.FileConnectionInfos.ContainsKey(connectionName) &&
                    !connectionNamesExempted.Contains(connectionName))
                {
                    throw new ConnectionNotFoundException(Localizable.Messages
                        .ConnectionP0UsedInFilePathP1IsNotDefinedInTheProjectOrArchiveOrServer.Text.FormatString(
                            connectionName, path));
                }
            }
        }

        /// <summary>
        /// Appends fileName only when item is a file and the path has no extension, treating that
        /// path as a folder. Example with '/': destination a/out with source node b.txt gives
        /// a/out/b.txt, while a/out.csv stays as it is. A null item leaves the path unchanged.
        /// </summary>
        private static string AddFileNameIfDoesntExist(string path, FSItem item, string fileName)
        {
            if (item != null && !item.IsDirectory && string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                return Join(path, fileName);
            }

            return path;
        }

        /// <summary>
        /// Joins with the platform separator and no trailing separator.
        /// </summary>
        public static string Join(params string[] paths)
        {
            return Join(Path.DirectorySeparatorChar.ToString(), false, paths);
        }

        /// <summary>
        /// Joins with the platform separator, and appendSlash requests a trailing separator.
        /// </summary>
        public static string Join(bool appendSlash, params string[] paths)
        {
            return Join(Path.DirectorySeparatorChar.ToString(), appendSlash, paths);
        }

        /// <summary>
        /// Zero parts give null. A null first part counts as empty and later nulls are skipped.
        /// Each seam gets exactly one separator. Example with '/': a/ and /b give a/b, and a, b and
        /// a/, b and a, /b all give a/b too. appendSlash adds the given separator unless the result
        /// already ends in the platform separator.
        /// </summary>
        public static string Join(string seperator, bool appendSlash, params string[] paths)
        {
            if (paths.Length == 0)
            {
                return null;
            }

            string outputPath = string.Empty;
            var first = true;

            for (int i = 0; i < paths.Length; i++)
            {
                if (first)
                {
                    first = false;
                    outputPath = paths[i] ?? string.Empty;
                }
                else if (paths[i] != null)
                {
                    if (outputPath.EndsWith(seperator))
                    {
                        if (paths[i].StartsWith(seperator))
                        {
                            // Only one character is dropped, which matches a one-character
                            // separator.
                            outputPath += paths[i].Substring(1);
                            continue;
                        }
                    }
                    else if (!paths[i].StartsWith(seperator) && !outputPath.EndsWith(seperator))
                    {
                        outputPath = outputPath + seperator + paths[i];
                        continue;
                    }

                    outputPath += paths[i];
                }
            }

            return outputPath + ((appendSlash && !outputPath.EndsWith(Path.DirectorySeparatorChar))
                ? seperator
                : string.Empty);
        }

        /// <summary>
        /// Substitutes the path, then throws for blank or non-cloud input. The first segment of the
        /// rejoined nodes is returned with its casing unchanged, which IsCatalogPath compares
        /// exactly.
        /// </summary>
        public static string GetConnectionName(string fullPath)
        {
            fullPath=SubstitutePath(fullPath);
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new System.Exception(Localizable.Strings.PleaseSelectValidPath);

            if (!IsCloudPath(fullPath))
                throw new System.Exception(Localizable.Strings.NotACloudPath);

            return new UriPath(fullPath).Nodes.ToDelimitedPath(Path.DirectorySeparatorChar.ToString(), 0)
                .Split(Path.DirectorySeparatorChar).FirstOrDefault();
        }

        /// <summary>
        /// Returns the text after the last platform separator, or the whole path when there is
        /// none; null and empty come back as given. With throwException set, an empty result or one
        /// without a dot throws ArgumentException. Example with '/': a/b/report.csv gives
        /// report.csv, and a/b/ gives an empty name, which throws unless throwException is false.
        /// </summary>
        public static string GetFileName(string path, bool throwException = true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            int index = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (index + 1 < 0 || index + 1 > path.Length)
                return null;
            string fileName = index >= 0 ? path.Substring(index + 1) : path;
            if (throwException)
            {
                if (string.IsNullOrEmpty(fileName) || !fileName.Contains('.'))
                    throw new ArgumentException("Path must include a file name with an extension.", nameof(path));
            }

            return fileName;
        }

        /// <summary>
        /// Null for empty or non-cloud paths. Otherwise it returns the first node of the path as
        /// given, without the substitution and the exceptions of GetConnectionName.
        /// </summary>
        public static string GetConnectionNode(string path)
        {
            if (string.IsNullOrEmpty(path) || !IsCloudPath(path))
                return null;
            var uriPath = new UriPath(path);
            return uriPath.Nodes.FirstOrDefault();
        }

        /// <summary>
        /// A null or empty parts array yields an empty string, unlike Join, which returns null. The
        /// first part is used as given. Each later part is substituted, so its slashes are
        /// normalised, and skipped if empty. Example with '/': a/, /b and c give a/b/c.
        /// </summary>
        public static string Combine(params string[] parts)
        {
            if (parts == null || parts.Length == 0)
                return string.Empty;

            var separator = Path.DirectorySeparatorChar;
            string result = parts[0];

            for (int i = 1; i < parts.Length; i++)
            {
                var part = parts[i];
                part = SubstitutePath(part);

                if (string.IsNullOrEmpty(part))
                    continue;

                bool resultEndsWithSeparator = result.EndsWith(separator);
                bool partStartsWithSeparator = part.StartsWith(separator);
                
                // Avoid duplication of the directory separator
                if (resultEndsWithSeparator && partStartsWithSeparator)
                {
                    result += part.Substring(1);
                }
                else if (!resultEndsWithSeparator && !partStartsWithSeparator)
                {
                    result += separator + part;
                }
                else
                {
                    result += part;
                }
            }

            return result;
        }
    }
}
