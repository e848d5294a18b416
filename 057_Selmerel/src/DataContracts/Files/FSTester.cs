/*
 * Integration tests that drive the path helpers FilePath and CloudPath against a live Azure file
 * share, then check the result directly through the Azure Storage Files Shares SDK. The
 * constructor replaces JaldaLinContext.FSProviders and registers connection details in a
 * SimpleFileContext under the share name; tests pass that context to every helper call and build
 * helper paths from _rootPath. Most tests set up files or directories with ShareClient, call one
 * helper, assert existence through the SDK, and remove what they made in a finally block. All
 * tests work in the same share, and some reuse names such as HelloWorld.txt.
 */
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.MultitenantLandlordService;
using Selmerel.Transfer.Workflow;
using Azure.Storage.Files.Shares;
using Azure.Storage.Files.Shares.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core.Files;

namespace Selmerel.DataContracts.Files;

[TestClass]
public class FSTester
{
    /// <summary>
    /// Built once per instance; MSTest creates a new instance for each test method, so every test
    /// gets fresh connection info and context.
    /// </summary>
    private readonly FtpConnectInfo _connectInfo;
    /// <summary>
    /// Holds _connectInfo keyed by SHARENAME; helper calls get connection details only through this
    /// context.
    /// </summary>
    private readonly SimpleFileContext _fileContext;

    /// <summary>
    /// Used both by the SDK clients and as RootPath in the connection info, so helper paths and SDK
    /// paths address the same share.
    /// </summary>
    const string SHARENAME = "test-share";
    /// <summary>
    /// Only the SDK clients use this; helper calls take their credentials from _connectInfo
    /// instead.
    /// </summary>
    const string CONNECTION_STRING = "DefaultEndpointsProtocol=https;AccountName=examplestorage;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";

    /// <summary>
    /// Helper-side path of the share root: the UriPath.STR_Prot_Cp prefix joined with RootPath,
    /// which is SHARENAME. It is recomputed on each read, and tests append relative segments to it
    /// with FilePath.Combine.
    /// </summary>
    private string _rootPath => Path.Combine(UriPath.STR_Prot_Cp, _connectInfo.RootPath);

    public FSTester()
    {
        // Assigned through the type name before the context is built, so each new test instance
        // replaces the provider manager for the whole process.
        JaldaLinContext.FSProviders = new FSProviderManager();
        _connectInfo = GetConnectInfo();
        _fileContext = new SimpleFileContext();

        // The registration key is the same share name that forms the root segment of _rootPath.
        _fileContext.AddFileConnectionInfo(SHARENAME, _connectInfo);
    }

    /// <summary>
    /// Puts the account name and key into EncryptedString values and sets ProviderType to
    /// AzureFileShare with the share name as RootPath.
    /// </summary>
    private FtpConnectInfo GetConnectInfo()
    {
        var connectInfo = new FtpConnectInfo()
        {
            Authentication = new WebAuthentication()
            {
                ConsumerKey = new EncryptedString
                {
                    Value = "examplestorage"
                },
                ConsumerSecret = new EncryptedString
                {
                    Value = "<storage-account-key>"
                },
                AuthenticationMethod = AuthenticationMethod.ICloud,
            },
            Protocol = FtpProtocol.FTP,
            Port = 445,
            ProviderType = FSProviderType.AzureFileShare,
            RootPath = SHARENAME,
        };

        return connectInfo;
    }

    [TestMethod]
    public void ContainerExists()
    {
        var shareServiceClient = new ShareServiceClient(CONNECTION_STRING);
        
        // The prefix filter counts any share whose name starts with SHARENAME, so an existing
        // share named, say, test-share-2 would also skip creation.
        if (!shareServiceClient.GetShares(prefix: SHARENAME).Any())
        {
            shareServiceClient.CreateShare(SHARENAME);
        }

        // The root is checked with and without a trailing backslash, so the helper must accept
        // both forms.
        Assert.IsTrue(FilePath.DirectoryExists(_rootPath + "\\", _fileContext));
        Assert.IsTrue(FilePath.DirectoryExists(_rootPath, _fileContext));
    }

    [TestMethod]
    public void NestedDirectoryExists()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);

        // Both levels are created through the SDK first, so only the helper's lookup is under
        // test.
        var topDirectoryCient = shareClient.GetDirectoryClient("test-level1");
        
        if (!topDirectoryCient.Exists())
        {
            topDirectoryCient.Create();
        }

        var nestedDirectoryClient = topDirectoryCient.GetSubdirectoryClient("test-level2");
        
        if (!nestedDirectoryClient.Exists())
        {
            nestedDirectoryClient.Create();
        }

        try
        {
            // The relative part uses backslash separators and is checked with and without a
            // trailing separator.
            Assert.IsTrue(FilePath.DirectoryExists(FilePath.Combine(_rootPath, "test-level1\\test-level2\\"), _fileContext));
            Assert.IsTrue(FilePath.DirectoryExists(FilePath.Combine(_rootPath, "test-level1\\test-level2"), _fileContext));
        }
        finally
        {
            // The child is deleted before its parent, because a share directory must be empty
            // before it can be deleted.
            nestedDirectoryClient.Delete();
            topDirectoryCient.Delete();
        }
    }

    [TestMethod]
    public void CreateFile()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);
        
        var directoryClient = shareClient.GetRootDirectoryClient();
        var fileClient = directoryClient.GetFileClient("HelloWorld.txt");
        
        // Any leftover file is removed so that the helper creates the file rather than opening an
        // existing one.
        if (fileClient.Exists())
        {
            fileClient.Delete();
        }

        // FilePath.Create returns a writable stream, and it is closed before the SDK check.
        var writeStream = FilePath.Create(FilePath.Combine(_rootPath, "HelloWorld.txt"), _fileContext);
        writeStream.Write("HelloWorld".ToByteArray());
        writeStream.Close();

        try
        {
            Assert.IsTrue(fileClient.Exists());
        }
        finally
        {
            fileClient.Delete();
        }
    }

    [TestMethod]
    public void WriteToExistingFile()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);
        
        var directoryClient = shareClient.GetRootDirectoryClient();
        var fileClient = directoryClient.GetFileClient("HelloWorld.txt");
        
        // This is the reverse of CreateFile: a zero-length file is made first, so Create runs on a
        // path that already exists. The assertion checks only existence, not contents.
        if (!fileClient.Exists())
        {
            fileClient.Create(0);
        }

        var writeStream = FilePath.Create(FilePath.Combine(_rootPath, "HelloWorld.txt"), _fileContext);
        writeStream.Write("HelloWorld".ToByteArray());
        writeStream.Close();

        try
        {
            Assert.IsTrue(fileClient.Exists());
        }
        finally
        {
            fileClient.Delete();
        }
    }

    [TestMethod]
    public void CreateDirectory()
    {
        // One helper call must create both levels; the SDK then checks each level separately.
        FilePath.CreateDirectory(FilePath.Combine(_rootPath, "level1\\level2"), _fileContext);

        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);

        var directoryClient = shareClient.GetDirectoryClient("level1");
        var subDirectoryClient = directoryClient.GetSubdirectoryClient("level2");

        try
        {
            Assert.IsTrue(directoryClient.Exists(), "Failed to create level1 directory");
            Assert.IsTrue(subDirectoryClient.Exists(), "Failed to create level2 directory");
        }
        finally
        {
            // The child goes first, since a non-empty directory cannot be deleted.
            subDirectoryClient.Delete();
            directoryClient.Delete();
        }
    }

    [TestMethod]
    public void DeleteFile()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);
        
        var directoryClient = shareClient.GetRootDirectoryClient();
        var fileClient = directoryClient.GetFileClient("delete_this.txt");

        // The file is made through the SDK so that only the helper's delete is under test.
        if (!fileClient.Exists())
        {
            fileClient.Create(0);
        }

        FilePath.DeleteFile(FilePath.Combine(_rootPath, "delete_this.txt"), _fileContext);
        
        try
        {
            Assert.IsFalse(fileClient.Exists());
        }

        finally
        {
            // The file is removed here only when the helper failed to delete it.
            if (fileClient.Exists())
            {
                fileClient.Delete();
            }

        }
    }

    [TestMethod]
    public void DeleteDirectoryAndFiles()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);
        
        var directoryClient = shareClient.GetRootDirectoryClient();
        var subDirectoryClient = directoryClient.GetSubdirectoryClient("delete_root");
        
        // Builds delete_root containing delete_file_1.txt and delete_sub, which in turn holds
        // delete_file_2.txt and an empty delete_sub_2. This gives files at two depths and an empty
        // leaf directory.
        if (!subDirectoryClient.Exists())
        {
            subDirectoryClient.Create();
        }

        var fileClient = subDirectoryClient.GetFileClient("delete_file_1.txt");
        if (!fileClient.Exists())
        {
            fileClient.Create(0);
        }

        var subDirectory2Client = subDirectoryClient.GetSubdirectoryClient("delete_sub");
        if (!subDirectory2Client.Exists())
        {
            subDirectory2Client.Create();
        }

        var nestedFileClient = subDirectory2Client.GetFileClient("delete_file_2.txt");
        if (!nestedFileClient.Exists())
        {
            nestedFileClient.Create(0);
        }

        var subDirectory3Client = subDirectory2Client.GetSubdirectoryClient("delete_sub_2");
        if (!subDirectory3Client.Exists())
        {
            subDirectory3Client.Create();
        }

        // One call on the top directory, with null as the third argument, is expected to remove
        // the whole tree.
        CloudPath.Delete(FilePath.Combine(_rootPath, "delete_root"), _fileContext, null);

        try
        {
            Assert.IsFalse(subDirectoryClient.Exists());
        }

        finally
        {
            // Whatever survived is removed: files first, then directories from deepest to
            // shallowest, because each directory must be empty before it can be deleted.
            if (fileClient.Exists())
            {
                fileClient.Delete();
            }

            if (nestedFileClient.Exists())
            {
                nestedFileClient.Delete();
            }

            if (subDirectory3Client.Exists())
            {
                subDirectory3Client.Delete();
            }

            if (subDirectory2Client.Exists())
            {
                subDirectory2Client.Delete();
            }

            if (subDirectoryClient.Exists())
            {
                subDirectoryClient.Delete();
            }
        }
    }

    [TestMethod]
    public void CopyFile()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);
        
        var directoryClient = shareClient.GetRootDirectoryClient();
        var fileClient = directoryClient.GetFileClient("test.txt");

        if (!fileClient.Exists())
        {
            fileClient.Create(0);
        }

        // Source and target both sit in the share root.
        FilePath.Copy(FilePath.Combine(_rootPath, "test.txt"), FilePath.Combine(_rootPath, "test2.txt"), false, _fileContext);
        
        var copiedFileClient = directoryClient.GetFileClient("test2.txt");
        try
        {
            Assert.IsTrue(copiedFileClient.Exists());
        }

        finally
        {
            // The source is deleted without a check because setup guaranteed it exists; the copy
            // is removed only if the helper made it.
            fileClient.Delete();

            // clean up other cloud client
            if (copiedFileClient.Exists())
            {
                copiedFileClient.Delete();
            }
        }
        
    }

    [TestMethod]
    public void CopyNestedFile()
    {
        var shareClient = new ShareClient(
            CONNECTION_STRING,
            SHARENAME);
        
        var directoryClient = shareClient.GetRootDirectoryClient();
        
        var subDirectoryClient = directoryClient.GetSubdirectoryClient("copy_root");

        var subDirectoryClient2 = subDirectoryClient.GetSubdirectoryClient("copy_sub");

        var subDirectoryClient3 = subDirectoryClient2.GetSubdirectoryClient("copy_sub_2");

        // CreateIfNotExists stands in for the Exists/Create pairs used in the other tests.
        subDirectoryClient.CreateIfNotExists();
        subDirectoryClient2.CreateIfNotExists();
        subDirectoryClient3.CreateIfNotExists();

        var fileClient = subDirectoryClient2.GetFileClient("copy_file.txt");

        if (!fileClient.Exists())
        {
            fileClient.Create(0);
        }

        // These clients point at the three copy targets: one level deeper, one level up in
        // copy_root, and the share root. fileClient3 and fileClient4 share a file name but live in
        // different directories.
        var fileClient2 = subDirectoryClient3.GetFileClient("copy_file2.txt");
        var fileClient3 = subDirectoryClient.GetFileClient("copy_file_2.txt");
        var fileClient4 = directoryClient.GetFileClient("copy_file_2.txt");

        try
        {
            // Paths here use forward slashes, while the other tests use backslashes, so the
            // helpers are exercised with both separators.
            FilePath.Copy(FilePath.Combine(_rootPath, "copy_root/copy_sub/copy_file.txt"), FilePath.Combine(_rootPath, "copy_root/copy_sub/copy_sub_2/copy_file2.txt"), false, _fileContext);

            Assert.IsTrue(fileClient2.Exists(), "Did not copy file to copy_sub directory");

            FilePath.Copy(FilePath.Combine(_rootPath, "copy_root/copy_sub/copy_file.txt"), FilePath.Combine(_rootPath, "copy_root/copy_file_2.txt"), false, _fileContext);

            Assert.IsTrue(fileClient3.Exists(), "Did not copy file to copy_root directory");

            // The source is the file made by the first copy, so this step depends on that copy. A
            // failed assertion stops the later steps, but the finally block still runs.
            FilePath.Copy(FilePath.Combine(_rootPath, "copy_root/copy_sub/copy_sub_2/copy_file2.txt"), FilePath.Combine(_rootPath, "copy_file_2.txt"), false, _fileContext);

            Assert.IsTrue(fileClient4.Exists(), "Did not copy file to root directory");
        }

        finally
        {
            // All four files are removed before the directories, which are then deleted from
            // deepest to shallowest so each one is empty.
            if (fileClient.Exists())
            {
                fileClient.Delete();
            }

            if(fileClient2.Exists())
            {
                fileClient2.Delete();
            }

            if (fileClient3.Exists())
            {
                fileClient3.Delete();
            }

            if (fileClient4.Exists())
            {
                fileClient4.Delete();
            }

            if (subDirectoryClient3.Exists())
            {
                subDirectoryClient3.Delete();
            }

            if (subDirectoryClient2.Exists())
            {
                subDirectoryClient2.Delete();
            }

            if (subDirectoryClient.Exists())
            {
                subDirectoryClient.Delete();
            }
        }
    }

    [TestMethod]
    private void CopyDirectory()
    {
        Assert.IsTrue(false);
    }
}
