/*
 * Runs a Git provider through its repository operations as a set of static scenario methods. Each
 * method checks results with MSTest's Assert and prints a "Passed" line when no check throws. Each
 * method builds a GitConnectInfo: a bare one carrying only committer name and email, or the one
 * from GetGitConnectInfo, which adds bearer-token credentials for the scenarios that talk to a
 * remote URL. It then creates its own folder and gets the provider from CreateGitProviderInstance.
 * Most methods follow the order Init, create an empty file, Stage, Commit, and only then branch,
 * merge, stash, reset or revert, because those steps act on an existing commit. Methods share no
 * state except the disk; no method removes the folders or files it creates.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Selmerel.Services;
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.Git.Tests;

/// <summary>
/// Not marked [TestClass], so these are plain static methods that run only when a caller invokes
/// them; a failed Assert throws AssertFailedException, which skips the method's "Passed" line and
/// ends the method there.
/// </summary>
public static class GitTester
{
    /// <summary>
    /// Uses nested member initializers (AuthenticationInfo = { ... }), which set properties on the
    /// objects GitConnectInfo already holds instead of replacing them. Those inner objects must
    /// therefore be non-null right after construction, or the initializer throws
    /// NullReferenceException.
    /// </summary>
    public static GitConnectInfo GetGitConnectInfo()
    {
        var connectInfo = new GitConnectInfo()
        {
            AuthenticationInfo =
            {
                Username = "committer@mail.example",
                Token =
                {
                    AccessToken = { Value = "<ACCESS_TOKEN>"}
                },
                ApiSecuritySchemeType = Selmerel.Core.ApiSecuritySchemeType.BearerToken
            },
            CommitterInfo =
            {
                Name = "Sample Committer",
                Email = "committer@mail.example"
            }
        };

        return connectInfo;
    }

    /// <summary>
    /// url and remote are optional; remote defaults to "origin", the same name the remote scenarios
    /// pass to AddRemote. Returning IGitProvider keeps every scenario limited to the interface's
    /// members.
    /// </summary>
    private static IGitProvider CreateGitProviderInstance(GitConnectInfo gitConnectInfo, string path, string? url = null, string? remote = "origin")
    {
        return new GitProvider(gitConnectInfo, path, url, remote);
    }

    /// <summary>
    /// Creates branch a1 from the first commit and switches to it. It passes only if
    /// GetCurrentBranch returns a value that Assert.AreEqual finds equal to the value CreateBranch
    /// returned.
    /// </summary>
    public static void TestCheckout()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestCheckout\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        // File.Create returns an open FileStream; Close releases the handle at once, so the file
        // exists with 0 bytes and is not held open when Stage runs.
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        // In Git a branch needs a commit to point at, so a commit is made before CreateBranch in a
        // freshly initialised repository.
        repo.Commit("test_commit_1");
        var createdBranch = repo.CreateBranch("a1");
        repo.Checkout(createdBranch);

        // Assert
        Assert.AreEqual(createdBranch, repo.GetCurrentBranch());

        Console.WriteLine("TestCheckout: Passed");
    }

    public static void TestCommit()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestCommit\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();

        var message = "first commit";
        // The id returned by Commit is fed straight back to GetCommitFromId, so the two methods
        // must agree on the id format.
        var id = repo.Commit(message);

        // Assert
        var commit = repo.GetCommitFromId(id);
        // string.Equals is ordinal, so the stored message must come back exactly, for example
        // "first commit" with no added newline or whitespace.
        Assert.IsTrue(message.Equals(commit.Message));

        Console.WriteLine("TestCommit: Passed");
    }

    /// <summary>
    /// Commits a second file on branch a1, returns to "master" and cherry-picks that commit. This
    /// relies on Init having created the first branch under the name "master".
    /// </summary>
    public static void TestCherryPick()
    {
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestCherryPick\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code22.txt").Close();
        repo.Stage();
        repo.Commit("first commit");

        var id = repo.CreateBranch("a1");
        repo.Checkout(id);
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        var sid = repo.Commit("file created");

        repo.Checkout("master");
        
        // Assert
        Assert.IsInstanceOfType(repo.CherryPick(sid), typeof(CherryPickOutcome));

        Console.WriteLine("TestCherryPick: Passed");
    }

    /// <summary>
    /// Builds a provider with a remote URL and the token credentials but calls no provider method.
    /// The method passes whenever construction does not throw.
    /// </summary>
    public static void TestClone()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\TestClone\";
        Directory.CreateDirectory(path);
        string url = "https://git.example/sample-owner/testcase2-clone.git";

        var repo = CreateGitProviderInstance(connectInfo, path, url);

        Console.WriteLine("TestClone: Passed");
    }

    /// <summary>
    /// The order Init, AddRemote, Fetch matters: Fetch needs the "origin" remote registered first,
    /// and reaching the URL needs network access and the credentials from GetGitConnectInfo.
    /// </summary>
    public static void TestFetch()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\TestFetch\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase2-clone.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);

        repo.Init();
        repo.AddRemote("origin", url);

        // Act
        repo.Fetch();

        // Assert
        Assert.IsTrue(repo.RetrieveBranches(true).Any());

        Console.WriteLine("TestFetch: Passed");
    }

    /// <summary>
    /// Only checks that Init's returned string contains "git" anywhere; the branch-manipulation
    /// scenario checks for ".git".
    /// </summary>
    public static void TestInit()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestInit\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act & Assert
        Assert.IsTrue(repo.Init().Contains("git"));

        Console.WriteLine("TestInit: Passed");
    }

    /// <summary>
    /// Commits once on master, branches a1, adds a commit on a1, then merges a1 into master. Master
    /// gains no commit of its own after the branch point, so the merge has no diverging changes to
    /// reconcile.
    /// </summary>
    public static void TestMerge()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestMerge\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();

        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("file created");

        var createdBranchId = repo.CreateBranch("a1");
        repo.Checkout(createdBranchId);

        File.Create(path + "created_from_code22.txt").Close();
        repo.Stage();
        repo.Commit("file created");

        repo.Checkout("master");

        // Assert
        Assert.IsInstanceOfType(repo.Merge(createdBranchId), typeof(MergeOutcome));

        Console.WriteLine("TestMerge: Passed");
    }
    
    /// <summary>
    /// Pulls from "origin" into a repository that has no local commits yet; the only check is that
    /// the result is a MergeOutcome.
    /// </summary>
    public static void TestPull()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\TestPull\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase2-clone.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);
        repo.Init();
        repo.AddRemote("origin", url);
        
        // Assert
        Assert.IsInstanceOfType(repo.Pull(), typeof(MergeOutcome));

        Console.WriteLine("TestPull: Passed");
    }
    
    /// <summary>
    /// Commits a file locally, then pushes to the remote registered just before. The method has no
    /// Assert, so it passes whenever Push does not throw.
    /// </summary>
    public static void TestPush()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\TestPush\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase2-clone.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);
        repo.Init();
        repo.AddRemote("origin", url);
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("file created");
        
        // Assert
        repo.Push();

        Console.WriteLine("TestPush: Passed");
    }
    
    /// <summary>
    /// No Checkout follows CreateBranch, so the second commit lands on the branch already checked
    /// out, while a1 stays at the first commit. Rebase then receives a1's identifier and "master".
    /// </summary>
    public static void TestRebase()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestRebase\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);
        
        // Act
        repo.Init();

        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("file created");

        var createdBranchSha = repo.CreateBranch("a1");

        File.Create(path + "created_from_code22.txt").Close();
        repo.Stage();
        repo.Commit("file created");

        // Assert
        Assert.IsInstanceOfType(repo.Rebase(createdBranchSha, "master"), typeof(RebaseOutcome));

        Console.WriteLine("TestRebase: Passed");
    }
    
    /// <summary>
    /// AddRemote must return the remote's name; the check expects exactly "origin".
    /// </summary>
    public static void TestRemoteAdd()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\TestRemoteAdd\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase2-clone.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);
        repo.Init();
        
        // Assert
        string remote = repo.AddRemote ("origin", url);
        Assert.AreEqual("origin", remote);

        Console.WriteLine("TestRemoteAdd: Passed");
    }
    
    /// <summary>
    /// The file is committed empty, then rewritten and staged, then hard-reset. The final 0-byte
    /// length can only come from the committed content.
    /// </summary>
    public static void TestReset()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestReset\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("file created");
        // commit done above
        using (StreamWriter sw = new StreamWriter(path + "created_from_code.txt"))
        {
            // The using block disposes the writer, which flushes "Hi everyone!" plus a newline to
            // disk before Stage runs; without that disposal the file could still read as empty
            // when staged.
            sw.WriteLine("Hi everyone!");
        }
        repo.Stage();
        // In Git a hard reset discards both staged and working-tree changes, so the file goes back
        // to its committed empty state.
        repo.Reset(ResetType.Hard);
        
        // Assert
        var fileText = new FileInfo(path + "created_from_code.txt");
        Assert.IsTrue(fileText.Length == 0);

        Console.WriteLine("TestReset: Passed");
    }
    
    /// <summary>
    /// Commits an empty file, then commits a change to it, then reverts that second commit. The
    /// file must be back to 0 bytes, the content from before the reverted commit.
    /// </summary>
    public static void TestRevert()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestRevert\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();

        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("file created");
        using (StreamWriter sw = new StreamWriter(path + "created_from_code.txt"))
        {
            sw.WriteLine("Hi everyone!");
        }

        repo.Stage();
        var firstChangeCommitSha = repo.Commit("file modified");
        repo.Revert(firstChangeCommitSha);
        
        // Assert
        var fileText = new FileInfo(path + "created_from_code.txt");
        // A new FileInfo is created after Revert, so Length reflects the file on disk at that
        // moment rather than an earlier snapshot.
        Assert.IsTrue(fileText.Length == 0);

        Console.WriteLine("TestRevert: Passed");
    }
    
    /// <summary>
    /// Checks the staged set through GetRepositoryStatus().AddedFiles. The file is matched by the
    /// bare name "created_from_code.txt", so FilePath must be relative to the repository root, not
    /// the absolute path used to create the file.
    /// </summary>
    public static void TestStage()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestStage\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        
        // Assert
        Assert.IsTrue(repo.GetRepositoryStatus().AddedFiles.Select(entry => entry.FilePath).Contains("created_from_code.txt"));

        Console.WriteLine("TestStage: Passed");
    }
    
    /// <summary>
    /// Stages a new file and unstages it; the check passes if the name is absent from AddedFiles,
    /// including when AddedFiles is empty.
    /// </summary>
    public static void TestUnStage()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestUnStage\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Unstage();
        
        // Assert
        
        Assert.IsFalse(repo.GetRepositoryStatus().AddedFiles.Select(entry => entry.FilePath).Contains("created_from_code.txt"));
        
        Console.WriteLine("TestUnStage: Passed");
    }
    
    /// <summary>
    /// Modifies a committed empty file and stashes the change; Stash must also restore the working
    /// copy, or the file keeps its 14 bytes and the check fails.
    /// </summary>
    public static void TestStash()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestStash\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        using (StreamWriter sw = new StreamWriter(path + "created_from_code.txt"))
        {
            sw.WriteLine("Hi everyone!");
        }
        repo.Stash();
        
        // Assert
        var fileText = new FileInfo(path + "created_from_code.txt");
        Assert.IsTrue(fileText.Length == 0); 

        Console.WriteLine("TestStash: Passed");
    }
    
    /// <summary>
    /// The first Assert confirms that Stash emptied the file. This makes the final non-empty check
    /// prove that StashPop(0) brought the change back. In Git's numbering, 0 is the most recent
    /// stash entry.
    /// </summary>
    public static void TestStashPop()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestStashPop\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        using (StreamWriter sw = new StreamWriter(path + "created_from_code.txt"))
        {
            sw.WriteLine("Hi everyone!");
        }
        repo.Stash();
        var fileText = new FileInfo(path + "created_from_code.txt");
        Assert.IsTrue(fileText.Length == 0);
        // Only one stash entry exists at this point, so index 0 is the one just created.
        repo.StashPop(0);
        
        // Assert
        var fileInfo = new FileInfo(path + "created_from_code.txt"); 
        Assert.IsFalse(fileInfo.Length == 0); 

        Console.WriteLine("TestStashPop: Passed");
    }
    
    /// <summary>
    /// Searches both RetrieveBranches(true) and RetrieveBranches(false), so the test passes
    /// whichever list holds the identifier returned by CreateBranch.
    /// </summary>
    public static void TestCreateBranch()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestCreateBranch\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        var id = repo.CreateBranch("a1");
        
        // Assert
        Assert.IsTrue(repo.RetrieveBranches(true).Contains(id) ||
                      repo.RetrieveBranches(false).Contains(id));

        Console.WriteLine("TestCreateBranch: Passed");
    }
    
    /// <summary>
    /// Deletes the branch by the identifier CreateBranch returned and checks that the identifier is
    /// in neither list. A branch id that still appears under either flag fails the check.
    /// </summary>
    public static void TestDeleteBranch()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestDeleteBranch\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");

        var id = repo.CreateBranch("a1");
        repo.DeleteBranch(id);
        
        // Assert
        Assert.IsFalse(repo.RetrieveBranches(true).Contains(id) ||
                      repo.RetrieveBranches(false).Contains(id));

        Console.WriteLine("TestDeleteBranch: Passed");
    }
    
    /// <summary>
    /// RenameBranch takes the old identifier and returns a new one; the check needs only the
    /// substring "b1" in it.
    /// </summary>
    public static void TestRenameBranch()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestRenameBranch\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");

        var id = repo.CreateBranch("a1");
        var newName = "b1";

        // Assert
        Assert.IsTrue(repo.RenameBranch(id, newName).Contains(newName));

        Console.WriteLine("TestRenameBranch: Passed");
    }
    
    /// <summary>
    /// Same Init, AddRemote, Fetch order as the fetch scenario; it needs network access and the
    /// token credentials for the remote to list any branches.
    /// </summary>
    public static void TestRetrieveRemoteBranches()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\TestRetrieveRemoteBranches\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase2-clone.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);

        repo.Init();
        repo.AddRemote("origin", url);
        repo.Fetch();

        // Act
        // Assert
        Assert.IsTrue(repo.RetrieveBranches(true).Any());

        Console.WriteLine("TestRetrieveRemoteBranches: Passed");
    }
    
    /// <summary>
    /// Both master and a1 exist locally after the commit and CreateBranch, so
    /// RetrieveBranches(false) needs to return at least one of them.
    /// </summary>
    public static void TestRetrieveLocalBranches()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestRetrieveLocalBranches\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        repo.CreateBranch("a1");

        // Assert
        Assert.IsTrue(repo.RetrieveBranches(false).Any());

        Console.WriteLine("TestRetrieveLocalBranches: Passed");
    }
    
    /// <summary>
    /// Asks for branch history with null as the first argument and 50 as the second. With a single
    /// commit in the repository, the sequence must include that commit's CommitSha.
    /// </summary>
    public static void TestCommitLog()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestCommitLog\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        // Act
        repo.Init();

        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        var id = repo.Commit("first commit");
        var changelog = repo.GetBranchHistory(null, 50);

        // Assert
        Assert.IsTrue(changelog.Select(commit => commit.CommitSha).Contains(id));

        Console.WriteLine("TestCommitLog: Passed");
    }
    
    /// <summary>
    /// The file is modified after the commit but not staged, so Diff must report working-tree
    /// changes. The match is by the relative name, as with AddedFiles.
    /// </summary>
    public static void TestDiff()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestDiff\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);

        repo.Init();

        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        using (StreamWriter sw = new StreamWriter(path + "created_from_code.txt"))
        {
            sw.WriteLine("Hi! How are you?");
        }

        // Act
        var diff = repo.Diff();

        // Assert
        Assert.IsTrue(diff.Select(info => info.Path).ToList().Contains("created_from_code.txt"));

        Console.WriteLine("TestDiff: Passed");
    }
    
    /// <summary>
    /// Chains the branch calls: each step's returned identifier feeds the next call. CreateBranch's
    /// result must contain "a1", RenameBranch's must contain "a383", and the renamed identifier is
    /// the one deleted and then looked for in both branch lists.
    /// </summary>
    public static void TestCaseBranchManipulation()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\BranchManipulationTestCase\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);
        
        // Act
        Assert.IsTrue(repo.Init().Contains(".git"));
        
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        
        var createdBranch = "a1";
        var createdBranchId = repo.CreateBranch(createdBranch);
        // The check is by substring, so any identifier that embeds the name "a1" passes.
        Assert.IsTrue(createdBranchId.Contains(createdBranch));

        var renamedBranch = "a383";
        var renamedBranchId = repo.RenameBranch(createdBranchId, renamedBranch);
        Assert.IsTrue(renamedBranchId.Contains(renamedBranch));
        
        repo.DeleteBranch(renamedBranchId);
        Assert.IsFalse(repo.RetrieveBranches(true).Contains(renamedBranchId) ||
                      repo.RetrieveBranches(false).Contains(renamedBranchId));
        
        Console.WriteLine("TestCaseBranchManipulation: Passed");
    }
    
    /// <summary>
    /// Runs against the remote URL without calling Init. It creates branches a1 and b1, commits on
    /// b1 and pushes, switches to master and pulls, merges b1 into master and pushes again. It then
    /// checks out a1 and rebases it with "master".
    /// </summary>
    public static void TestCaseClone()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();
        string path = @"D:\Development\Project Git\Git Testing\CloneTestCase\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase2-clone.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);
        
        // act
        var branch1Sha = repo.CreateBranch("a1");
        var branch2Sha = repo.CreateBranch("b1");

        repo.Checkout(branch2Sha);

        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();

        var commitSha = repo.Commit("first commit");
        // Round-trips the commit id through GetCommitFromId; the two SHAs must be equal.
        var receivedCommitSha = repo.GetCommitFromId(commitSha).CommitSha;
        Assert.AreEqual(commitSha, receivedCommitSha);
        
        repo.Push();
        repo.Checkout("master");

        var pullResult = repo.Pull();

        // Assert
        Assert.IsInstanceOfType(pullResult, typeof(MergeOutcome));

        // Assert
        var mergeResult = repo.Merge(branch2Sha); 
        Assert.IsInstanceOfType(mergeResult, typeof(MergeOutcome));
        repo.Push();

        repo.Checkout(branch1Sha);
        // The rebase result is not checked, so this call passes whenever it does not throw.
        repo.Rebase(branch1Sha, "master");

        Console.WriteLine("TestCaseClone: Passed");
    }
    
    /// <summary>
    /// Initialises locally, adds the remote, commits and pushes, then fetches and merges the
    /// current branch. The merge uses the value GetCurrentBranch returns, so the merge source is
    /// the branch that is already checked out.
    /// </summary>
    public static void TestCaseInit()
    {
        // Arrange
        var connectInfo = GetGitConnectInfo();

        string path = @"D:\Development\Project Git\Git Testing\InitTestCase\";
        Directory.CreateDirectory(path);

        string url = "https://git.example/sample-owner/testcase3-init.git";
        var repo = CreateGitProviderInstance(connectInfo, path, url);
        // Act
        repo.Init();
        repo.AddRemote("origin", url);
        
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        var commitShaCreateFile = repo.Commit("first commit");
        // Push comes after AddRemote and the first commit; with no commit there would be nothing
        // on the branch to send.
        repo.Push();

        repo.Fetch();
        
        var currentBranch = repo.GetCurrentBranch();
        
        repo.Merge(currentBranch);

        Console.WriteLine("TestCaseInit: Passed");
    }
    
    /// <summary>
    /// The file is committed empty, then rewritten; UndoChanges must restore the 0-byte committed
    /// content without any Stage in between.
    /// </summary>
    public static void TestUndoChanges()
    {
        // Arrange
        var connectInfo = new GitConnectInfo();
        connectInfo.CommitterInfo.Email = "committer@mail.example";
        connectInfo.CommitterInfo.Name = "Sample Committer";

        string path = @"D:\Development\Project Git\Git Testing\TestUndoChanges\";
        Directory.CreateDirectory(path);

        var repo = CreateGitProviderInstance(connectInfo, path);
        
        // Act
        repo.Init();
        File.Create(path + "created_from_code.txt").Close();
        repo.Stage();
        repo.Commit("first commit");
        using (StreamWriter sw = new StreamWriter(path + "created_from_code.txt"))
        {
            sw.WriteLine("Hi everyone!");
        }
        // Unlike the status and diff checks, which match the bare file name, UndoChanges is given
        // the full absolute path built from the folder path.
        var path1 = new List<string> {path + "created_from_code.txt"};
        repo.UndoChanges(path1);
        
        // Assert
        var fileText = new FileInfo(path + "created_from_code.txt");
        Assert.IsTrue(fileText.Length == 0); 

        Console.WriteLine("TestUndoChanges: Passed");
    }
}
