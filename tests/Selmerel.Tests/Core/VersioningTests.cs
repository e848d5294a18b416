using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Versioning;

namespace Selmerel.Tests.Core;

[TestClass]
public class VersioningTests
{
    private string _dir;

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-versioning-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void AProjectFileIsWrittenAndReadBack()
    {
        var path = Path.Combine(_dir, "T.cprj");
        var project = new Project { Name = path };
        project.TopFolder.AddMember(new ProjectItemFile("Orders.tf.xml"));
        project.Save();

        var loaded = Project.Load(path);

        Assert.AreEqual(path, loaded.Name);
        Assert.AreEqual("T.cprj", loaded.TopFolder.Name);
        Assert.IsTrue(loaded.TopFolder.Contains("Orders.tf.xml"));
    }

    [TestMethod]
    public void FilePathRepairGivesANodeTheCasingOnDiskWhenTheFolderHoldsNamesDifferingOnlyInCase()
    {
        // Two entries that differ only in case, as a case-sensitive file system allows.
        File.WriteAllText(Path.Combine(_dir, "orders.csv"), "");
        File.WriteAllText(Path.Combine(_dir, "Orders.csv"), "");
        File.WriteAllText(Path.Combine(_dir, "Customers.csv"), "");
        var project = new Project { Name = Path.Combine(_dir, "T.cprj") };
        project.TopFolder.AddMember(new ProjectItemFile("customers.csv"));
        project.Save();

        new ProjectFileCaseFixer(project).Fix();

        Assert.AreEqual("Customers.csv", project.TopFolder.Members.Cast<ProjectItem>().Single().Name);
    }

    [TestMethod]
    public void LoadingAMissingProjectFileThrowsCPObjectPersistenceException()
    {
        Assert.ThrowsException<CPObjectPersistenceException>(() => Project.Load(Path.Combine(_dir, "none.cprj")));
    }
}
