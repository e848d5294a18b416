// Stand-in for SharpCifs.Smb.SmbFile, written from the product's calls (057 FSFileProviderSmb, FSConnectionSmb).
// No SMB network can be reached from this stand-in: a URL that names a local folder or file (a rooted path
// or a file:// URL) is served from the local file system; an smb:// URL throws SmbException saying that
// the share is unreachable.
using System;
using System.Collections.Generic;
using System.IO;

namespace SharpCifs.Smb
{
    /// <summary>A file or folder on a share, named by URL; folders are listed with names ending in "/".</summary>
    public class SmbFile
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly string _url;
        private readonly NtlmPasswordAuthentication _auth;

        public SmbFile(string url) : this(url, null)
        {
        }

        public SmbFile(string url, NtlmPasswordAuthentication auth)
        {
            _url = url ?? throw new ArgumentNullException(nameof(url));
            _auth = auth;
        }

        /// <summary>The full URL of this file.</summary>
        public string GetPath() => _url;

        /// <summary>The last segment of the URL; a folder's name keeps its trailing "/".</summary>
        public string GetName()
        {
            var trimmed = _url.TrimEnd('/', '\\');
            var cut = trimmed.LastIndexOfAny(new[] { '/', '\\' });
            var name = cut < 0 ? trimmed : trimmed.Substring(cut + 1);
            return trimmed.Length < _url.Length ? name + "/" : name;
        }

        public bool Exists()
        {
            var path = LocalPath();
            return File.Exists(path) || Directory.Exists(path);
        }

        public bool IsDirectory() => Directory.Exists(LocalPath());

        /// <summary>Size in bytes; 0 for a folder or a missing file.</summary>
        public long Length()
        {
            var info = new FileInfo(LocalPath());
            return info.Exists ? info.Length : 0;
        }

        /// <summary>Creation time in milliseconds since 1 January 1970 UTC; 0 when the file is missing.</summary>
        public long CreateTime() => ToEpochMillis(Info(), i => i.CreationTimeUtc);

        /// <summary>Last write time in milliseconds since 1 January 1970 UTC; 0 when the file is missing.</summary>
        public long LastModified() => ToEpochMillis(Info(), i => i.LastWriteTimeUtc);

        /// <summary>The entries of this folder.</summary>
        public SmbFile[] ListFiles()
        {
            var path = LocalPath();
            if (!Directory.Exists(path))
                throw new SmbException($"The folder {_url} does not exist.");

            var baseUrl = _url.EndsWith("/") || _url.EndsWith("\\") ? _url : _url + "/";
            var result = new List<SmbFile>();
            foreach (var entry in new DirectoryInfo(path).EnumerateFileSystemInfos())
            {
                var name = entry is DirectoryInfo ? entry.Name + "/" : entry.Name;
                result.Add(new SmbFile(baseUrl + name, _auth));
            }
            return result.ToArray();
        }

        /// <summary>Deletes the file, or the folder with everything in it.</summary>
        public void Delete()
        {
            var path = LocalPath();
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                else if (File.Exists(path))
                    File.Delete(path);
                else
                    throw new SmbException($"The file {_url} does not exist.");
            }
            catch (Exception ex) when (ex is IOException && ex is not SmbException || ex is UnauthorizedAccessException)
            {
                throw new SmbException($"Unable to delete {_url}: {ex.Message}", ex);
            }
        }

        /// <summary>Creates this folder; its parent must exist.</summary>
        public void Mkdir()
        {
            var path = LocalPath().TrimEnd('/', '\\');
            if (Directory.Exists(path) || File.Exists(path))
                throw new SmbException($"{_url} already exists.");
            var parent = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent))
                throw new SmbException($"The parent folder of {_url} does not exist.");
            Directory.CreateDirectory(path);
        }

        /// <summary>Creates an empty file; fails when it already exists.</summary>
        public void CreateNewFile()
        {
            try
            {
                using (new FileStream(LocalPath(), FileMode.CreateNew, FileAccess.Write))
                {
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new SmbException($"Unable to create {_url}: {ex.Message}", ex);
            }
        }

        public SmbFileInputStream GetInputStream() => new SmbFileInputStream(this);

        public SmbFileOutputStream GetOutputStream() => new SmbFileOutputStream(this, false);

        /// <summary>The local file system path this file stands for.</summary>
        internal string LocalPath() => ResolveLocalPath(_url);

        /// <summary>
        /// Maps a URL to a local path: a file:// URL or a rooted path is local; any other URL (smb://host/share/...)
        /// names a remote share, which cannot be reached.
        /// </summary>
        internal static string ResolveLocalPath(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)
                && Uri.TryCreate(url, UriKind.Absolute, out var fileUri) && fileUri.IsFile)
                return fileUri.LocalPath;

            if (!url.Contains("://") && Path.IsPathRooted(url))
                return url;

            var share = url;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                var segments = uri.AbsolutePath.Trim('/').Split('/');
                share = $"{uri.Scheme}://{uri.Host}/{segments[0]}";
            }
            throw new SmbException($"The share {share} is unreachable: no SMB network can be reached from this host.");
        }

        private FileSystemInfo Info()
        {
            var path = LocalPath();
            if (Directory.Exists(path))
                return new DirectoryInfo(path);
            return new FileInfo(path);
        }

        private static long ToEpochMillis(FileSystemInfo info, Func<FileSystemInfo, DateTime> pick)
        {
            if (!info.Exists)
                return 0;
            return (long)(pick(info) - Epoch).TotalMilliseconds;
        }
    }
}
