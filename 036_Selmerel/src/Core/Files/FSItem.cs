/*
 * Holds a snapshot of a file or directory's name, path, timestamps, size and attribute flags. The
 * snapshot is either copied from a FileSystemInfo by the constructor or built from a path string
 * by GetFSItem. On non-Windows systems with a double-backslash network path, GetFSItem first tries
 * to list the item through the Smb provider from JaldaLinContext. On any failure it falls through
 * to a local file lookup, then to a DirectoryInfo lookup. Equality and hashing use only the name
 * and the directory flag, so items with the same name in different folders compare equal.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Selmerel.Core.Files
{
    [Serializable]
    [DebuggerDisplay("{GetType()} {Name}")]
    public class FSItem
    {
        public FSItem()
        {
        }

        public FSItem(FileSystemInfo info)
        {
            Name = info.Name;
            UpdateDtTm = info.LastWriteTime;
            FullName = info.FullName;
            IsHidden = info.Attributes.HasFlag(FileAttributes.Hidden);
            IsReadOnly = info.Attributes.HasFlag(FileAttributes.ReadOnly);
            IsSystem = info.Attributes.HasFlag(FileAttributes.System);
            LastAccessTime = info.LastAccessTime;
            LastWriteTime = info.LastWriteTime;
            Attributes = info.Attributes;
            Exists = info.Exists;
            CreationTime = info.CreationTime;
            IsDirectory = info is DirectoryInfo;
            // File-only fields are filled here; for a DirectoryInfo, Length stays 0 and Directory
            // and Extension stay null.
            if (info is FileInfo fInfo)
            {
                if (fInfo.Exists)
                {
                    // Length is read only when the file exists, so a missing file keeps Length at
                    // 0.
                    Length = fInfo?.Length ?? 0;
                }

                // Replaces the IsReadOnly value taken from the attribute flag above with
                // FileInfo's own IsReadOnly.
                IsReadOnly = fInfo.IsReadOnly;
                Directory = fInfo.DirectoryName;
                Extension = fInfo.Extension;
            }

        }

        public bool Exists { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }

        public bool IsReadOnly { get; set; }
        public bool IsSystem { get; set; }
        public bool IsContainer { get; set; }
        public bool IsDirectory { get; set; }
        public bool IsHidden { get; set; }
        public string Directory { get; set; }
        public DateTime LastAccessTime { get; set; }
        public DateTime LastWriteTime { get; set; }
        public FileAttributes Attributes { get; set; }

        public DateTime CreationTime;
        public string FullName;
        public string Group;

        public long Length;

        public string Owner;
        public bool Secured;
        public DateTime UpdateDtTm;

        /// <summary>
        /// Two items are equal when both are files or both are directories and their Name strings
        /// match exactly, case-sensitively; FullName is ignored, so a.txt in two different folders
        /// compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not FSItem item) return false;

            return IsDirectory == item.IsDirectory && Name == item.Name;
        }

        /// <summary>
        /// Combines the same two fields that Equals uses, so equal items hash alike; a null Name
        /// contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name?.GetHashCode() ?? 0) ^ IsDirectory.GetHashCode();
        }

        public static FSItem GetFSItem(string path)
        {
            var client = JaldaLinContext.Client;
            client.DataViewer?.GetFileContext();

            UriPath uri = new UriPath(path);

            // The network route is taken only when the parsed protocol is a double backslash and
            // the lowercased OS version string does not contain "window".
            if (uri.Protocol != UriPath.STR_Prot_Cp && uri.Protocol == "\\\\" &&
                !Environment.OSVersion.ToString().ToLower().Contains("window"))
            {
                path = path.Replace("\\", "/");
                if (path.StartsWith("//"))
                {
                    path = "smb:" + path;
                }

                try
                {
                    var connectionInfo = new FtpConnectInfo();
                    var provider = JaldaLinContext.FSProviders[FSProviderType.Smb];
                    connectionInfo.ProviderType = FSProviderType.Smb;
                    var connection = provider.CreateConnection(connectionInfo);

                    // Lists the parent directory filtered by the file name and returns the first
                    // entry; an empty listing or any other exception drops through to the local
                    // lookup below.
                    var listOptions = new ListOptions(FilePath.GetDirectoryName(path, true),
                        FilePath.GetFileName(path));
                    return provider.GetList(connection, listOptions).GetAt(0);
                }
                catch (Exception)
                {
                    //Not a network file, do another lookup
                }
            }

            try
            {
                // If FilePath.GetFileInfo throws, the catch below retries the same path as a
                // directory.
                var fInfo = FilePath.GetFileInfo(path);
                // Group and Owner are left empty, Secured mirrors the Encrypted attribute, and
                // UpdateDtTm takes the creation time rather than the last write time.
                var fsItem = new FSItem
                {
                    CreationTime = fInfo.CreationTime,
                    FullName = fInfo.FullName,
                    Group = "",
                    Name = fInfo.Name,
                    Owner = "",
                    Secured = fInfo.Attributes.HasFlag(FileAttributes.Encrypted),
                    Exists = fInfo.Exists,
                    Length = fInfo.Length,
                    UpdateDtTm = fInfo.CreationTime,
                    IsReadOnly = fInfo.IsReadOnly,
                    IsSystem = fInfo.Attributes.HasFlag(FileAttributes.System),
                    IsDirectory = fInfo.Attributes.HasFlag(FileAttributes.Directory),
                    IsHidden = fInfo.Attributes.HasFlag(FileAttributes.Hidden)
                };
                return fsItem;
            }
            catch (Exception)
            {
                // In this directory fallback no Length is set, so it stays 0, and IsReadOnly comes
                // from the ReadOnly attribute flag.
                var fInfo = new DirectoryInfo(path);
                var fsItem = new FSItem
                {
                    CreationTime = fInfo.CreationTime,
                    FullName = fInfo.FullName,
                    Group = "",
                    Name = fInfo.Name,
                    Owner = "",
                    Secured = fInfo.Attributes.HasFlag(FileAttributes.Encrypted),
                    Exists = fInfo.Exists,
                    UpdateDtTm = fInfo.CreationTime,
                    IsReadOnly = fInfo.Attributes.HasFlag(FileAttributes.ReadOnly),
                    IsSystem = fInfo.Attributes.HasFlag(FileAttributes.System),
                    IsDirectory = fInfo.Attributes.HasFlag(FileAttributes.Directory),
                    IsHidden = fInfo.Attributes.HasFlag(FileAttributes.Hidden)
                };
                return fsItem;
            }
        }

        /// <summary>
        /// Shows only Name, so lists and debug views display the item by its name alone.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
