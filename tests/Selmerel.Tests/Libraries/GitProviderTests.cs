using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.Git;

namespace Selmerel.Tests.Libraries;

[TestClass]
public class GitProviderTests
{
    private string _dir;
    private readonly GitConnectInfo _info = new() { CommitterInfo = new GitCommitterInfo("Tester", "tester@example.com") };

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-git-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void TheGitTestersProviderWorksOnTheFolderItIsGiven()
    {
        var create = typeof(Selmerel.Git.Tests.GitTester).GetMethod("CreateGitProviderInstance", BindingFlags.NonPublic | BindingFlags.Static);
        var git = (IGitProvider)create.Invoke(null, [_info, _dir, null, "origin"]);
        git.Init();

        Assert.IsTrue(Directory.Exists(Path.Combine(_dir, ".git")));
    }

    [TestMethod]
    public void AClonedRepositoryTakesACommitAndShowsItInTheHistory()
    {
        var src = Directory.CreateDirectory(Path.Combine(_dir, "origin")).FullName;
        var dst = Directory.CreateDirectory(Path.Combine(_dir, "clone")).FullName;
        var origin = new GitProvider(_info, src);
        origin.Init();
        File.WriteAllText(Path.Combine(src, "Orders.tf.xml"), "<Transfer />");
        origin.Stage();
        var first = origin.Commit("first");

        var git = new GitProvider(_info, dst, url: src);
        git.Clone();
        File.WriteAllText(Path.Combine(dst, "Orders.tf.xml"), "<Transfer Name=\"Orders\" />");
        git.Stage();
        var second = git.Commit("second");
        var history = git.GetBranchHistory().ToList();

        Assert.AreEqual(2, history.Count);
        Assert.AreEqual(second, history[0].CommitSha);
        Assert.AreEqual("second", history[0].Message.TrimEnd());
        Assert.AreEqual("Tester", history[0].CommitterInfo.Name);
        Assert.AreEqual(first, history[1].CommitSha);
        Assert.AreEqual("first", history[1].Message.TrimEnd());
        Assert.AreEqual(first[..7], history[0].ParentCommits.Single());
    }

    [TestMethod]
    public void CommittingAClonedRepositoryWithoutChangesThrowsGitEmptyCommitException()
    {
        var src = Directory.CreateDirectory(Path.Combine(_dir, "origin")).FullName;
        var dst = Directory.CreateDirectory(Path.Combine(_dir, "clone")).FullName;
        var origin = new GitProvider(_info, src);
        origin.Init();
        File.WriteAllText(Path.Combine(src, "Orders.tf.xml"), "<Transfer />");
        origin.Stage();
        origin.Commit("first");
        var git = new GitProvider(_info, dst, url: src);
        git.Clone();
        git.Stage();

        var e = Assert.ThrowsException<GitException>(() => git.Commit("nothing"));
        Assert.IsInstanceOfType<GitEmptyCommitException>(e.InnerException);
    }
}
