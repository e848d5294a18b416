using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class FileSystemListingTests
{
    /// <summary>
    /// The folders that a file system source lists (FileSystemReader with directories shown) are reported as
    /// directories.
    /// </summary>
    [TestMethod]
    public void ListedFoldersAreDirectories()
    {
        var dir = Directory.CreateTempSubdirectory("selmerel-listing-").FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(dir, "sub"));

            var items = FilePath.GetDirectoryInfos(dir);

            Assert.AreEqual(1, items.Length);
            Assert.AreEqual("sub", items[0].Name);
            Assert.IsTrue(items[0].IsDirectory);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
