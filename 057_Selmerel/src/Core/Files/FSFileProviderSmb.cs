/*
 * Serves files from SMB shares through SharpCifs. Every operation builds an SmbFile from the
 * connection Url plus a relative path via Connect. GetFile turns that SmbFile into an input or
 * output stream according to FileMode and FileAccess, and DownloadItem and UploadItem copy through
 * it. OnGetList enumerates a folder into FSItem records, and stream creation and listing hold the
 * shared CPFileStream.Smblock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using SharpCifs.Smb;
using SharpCifs.Util.Sharpen;
using Directory = System.IO.Directory;
using File = System.IO.File;
using FileAccess = System.IO.FileAccess;
using FileNotFoundException = System.IO.FileNotFoundException;
using FileSystemInfo = System.IO.FileSystemInfo;
using FileShare = System.IO.FileShare;
using IOException = System.IO.IOException;
using Path = System.IO.Path;

namespace Selmerel.Core.Files
    {
        public class FSFileProviderSmb : FSFileProviderFileProtocol
        {


            public override FSProviderType ProviderType => FSProviderType.Smb;

            protected override IFSConnection OnCreateConnection(FtpConnectInfo connectInfo)
            {
                return new FSConnectionSmb(connectInfo);
            }

            /// <summary>
            /// The path is appended to the Url with no separator, so Url "X/share/" plus "a/b.txt"
            /// gives "X/share/a/b.txt". A non-empty UserName.Value selects NTLM with a null domain
            /// and sets secured to true; otherwise the file is opened without credentials.
            /// </summary>
            SmbFile Connect(IFSConnection connection, out bool secured, string FullPath = "")
            {
                SmbFile file = null;
                secured = false;
                if (!(string.IsNullOrEmpty((connection as FSConnectionSmb).ConnectInfo.UserName.Value)))
                {
                    var accessToken = new NtlmPasswordAuthentication(null, (connection as FSConnectionSmb).ConnectInfo.UserName.Value, (connection as FSConnectionSmb).ConnectInfo.Password.Value);
                    file = new SmbFile((connection as FSConnectionSmb).ConnectInfo.Url + FullPath, accessToken);
                    secured = true;
                }
                else
                {
                    file = new SmbFile((connection as FSConnectionSmb).ConnectInfo.Url + FullPath);
                }
                
                return file;
            }

            protected override void DeleteDirectory(IFSConnection connection, ContainerAndPath bp, bool recursive)
            {
                bool secured = false;
                var file = Connect(connection, out secured, bp.FullPath);
                // A missing path is a no-op rather than an error.
                if(file.Exists())
                    file.Delete();
                
            }

            public override void DownloadItem(IFSConnection connection, ContainerAndPath bp, Stream writer)
            {
                var secured = false;
                var file = Connect(connection, out  secured, bp.FullPath);
                // Open mode never creates the file; the caller's writer is left open for the
                // caller to manage.
                var s = GetFile(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                s.CopyTo(writer);
                s.Close();

            }


            public Stream GetFile(SmbFile file, FileMode mode, FileAccess access, FileShare share = FileShare.Read)
            {
                // The lock covers only choosing and creating the stream; reads and writes on the
                // returned stream happen after it is released.
                lock (CPFileStream.Smblock)
                {
                    var path = file.GetPath();
                    switch (mode)
                    {
                        // Open creates nothing and goes straight to the access check, so a missing
                        // file is not created here.
                        case FileMode.Open:
                            break;

                        case FileMode.Append:
                            {
                                // Append skips the access check and always returns an appending
                                // stream built from the path string.
                                return new SmbFileOutputStream(path, true);
                            }

                        default:
                            {
                                // Every other mode (Create, CreateNew, OpenOrCreate, Truncate)
                                // creates the file when it is missing, wrapping any failure in a
                                // CPException with a localized message.
                                try
                                {
                                    if (!file.Exists())
                                    {
                                        file.CreateNewFile();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    throw new CPException(
                                        Localizable.Messages.UnableToCreateFile.Text, ex);
                                }

                                break;
                            }
                    }

                    // Only FileAccess.Read yields an input stream; Write and ReadWrite both get an
                    // output stream.
                    if (access == FileAccess.Read)
                        return file.GetInputStream();

                    return file.GetOutputStream();
                }
            }

            protected override IEnumerable<FSItem> OnGetList(IFSConnection connection, ListOptions options)
            {
                // As an iterator, this runs only on the first MoveNext, and Smblock stays held
                // across every yield until enumeration ends or is disposed, so the caller's
                // per-item work also runs under the lock.
                lock (CPFileStream.Smblock)
                {
                    var files = new List<FSItem>();
                    var secured = false;
                    
                    var file = Connect(connection, out secured, options.FolderPath);


                    // SharpCifs times are milliseconds since the Unix epoch in UTC; for example,
                    // 86,400,000 is one day after the epoch, then converted to local time.
                    var epocDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    SmbFile[] list = null;

                    try
                    {
                        list = file.ListFiles();
                    }
                    catch (Exception ex)
                    {
                        // Any listing failure is rethrown as a CPException wrapping the original.
                        throw new CPException(ex);
                    }

                    foreach (var item in list)
                    {
                        // The wildcard test uses the raw name, so a directory is matched with its
                        // trailing slash; the slash is trimmed only for Name, so "docs/" becomes
                        // "docs".
                        if (CloudHelper.MatchesWildcard(item.GetName(), options.Pattern))
                        {
                            var fileItem = new FSItem
                            {
                                CreationTime = epocDate.AddMilliseconds(item.CreateTime()).ToLocalTime(),
                                FullName = item.GetPath(),
                                Group = "",
                                IsDirectory = item.IsDirectory(),
                                Name = item.GetName().EndsWith("/")
                                    ? item.GetName().Substring(0, item.GetName().Length - 1)
                                    : item.GetName(),
                                Owner = "",
                                Secured = secured,
                                Length = item.Length(),
                                UpdateDtTm = epocDate.AddMilliseconds(item.LastModified()).ToLocalTime()
                            };

                            // Items matching the pattern are yielded only if CheckListOptions also
                            // accepts them.
                            if (options.CheckListOptions(fileItem))
                                yield return fileItem;
                        }

                    }
                }
            }

            public override void UploadItem(IFSConnection connection, ContainerAndPath bp, Stream reader)
            {
                var secured = false;
                var file = Connect(connection, out secured, bp.FullPath);
                // Strips the file name to get the parent folder, so "a/b/c.txt" gives "a/b/",
                // which is created first when missing.
                var checkFolder = bp.FullPath.Substring(0, bp.FullPath.Length - FilePath.GetFileName(bp.FullPath).Length);
                var secured1 = false;

                var dir = Connect(connection, out secured1, checkFolder);
                if (!dir.Exists())
                    OnCreateFolder(connection, checkFolder);

                try
                {
                    // OpenOrCreate makes GetFile create a missing file before returning its output
                    // stream.
                    using var strm = GetFile(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None);
                    reader.CopyTo(strm);
                    strm.Close();
                }
                catch (Exception e)
                {
                    throw;
                }
            }

            protected override void OnCreateFolder(IFSConnection connection, string folderPath)
            {
                var secured = false;
                var di = Connect(connection, out secured, folderPath);
                // An existing folder is left as is.
                if (!di.Exists())
                    di.Mkdir();
            }
        }
    }
