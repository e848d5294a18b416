/*
 * Shared fixed values for the Git feature, followed by its exception hierarchy. The constants are
 * plain strings and numbers: settings and menu keys, labels, regex patterns, error-text fragments,
 * request header names and GitHub path pieces. Every exception derives from GitException. Most
 * pair a message-only constructor with one that also keeps an inner exception, and both build the
 * same text through a private static GetMessage. GetMessage reads a localized resource and, where
 * the message takes a value, fills it in with string.Format.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.Versioning.Git
{
	/// <summary>
	/// Holds only const and static readonly members, so no instance is needed. Const values are
	/// copied into the code that uses them when that code is built, so changing one means
	/// rebuilding its users.
	/// </summary>
	public class GitConstants
	{
		public const string STR_Path = "Path";
		public const string STR_Count = "Count";
		public const string STR_Index = "Index";
		public const string STR_CommitSha = "CommitSha";
		public const string STR_Name = "Name";
		public const string STR_ConnectInfo = "ConnectInfo";
		public const string STR_Email = "Email";
		public const string STR_Url = "Url";
		public const string STR_Message = "Message";
		public const string STR_Remote = "Remote";
		public const string STR_BranchName = "BranchName";
		public const string STR_PathToStage = "PathToStage";
		public const string STR_PathsToStage = "PathsToStage";
		public const string STR_PathToUnstage = "PathToUnstage";
		public const string STR_PathsToUnstage = "PathsToUnstage";
		public const string STR_NewBranchName = "NewBranchName";
		public const string STR_Username = "Username";
		public const string STR_Password = "Password";
		public const string STR_AccessToken = "AccessToken";
		public const string STR_Staged = "Staged";
		public const string STR_Unstaged = "Unstaged";
		public const string STR_RemoteName = "RemoteName";
		public const string STR_NewRemoteName = "NewRemoteName";
		public const string STR_RemoteUrl = "RemoteUrl";
		public const string STR_NewRemoteUrl = "NewRemoteUrl";
		public const string STR_Conflicted = "Conflicted";
		/// <summary>
		/// The name of the folder in which Git keeps a working directory's repository data.
		/// </summary>
		public const string STR_DotGit = ".git";
		public const string STR_GitMru = "GitMru";
		public const string STR_Git = "Git";
		/// <summary>
		/// Each Dot constant is STR_Git, a dot, and the key after it; for example,
		/// STR_GitDotGitRecentRepositories is "Git." plus STR_GitRecentRepositories. Renaming a key
		/// means changing both constants.
		/// </summary>
		public const string STR_GitDotGit = "Git.Git";
		public const string STR_GitRecentRepositoryMruList = "GitRecentRepositoryMruList";
		public const string STR_GitDotGitRecentRepositoryMruList = "Git.GitRecentRepositoryMruList";
		public const string STR_GitRecentRepositories = "GitRecentRepositories";
		public const string STR_GitDotGitRecentRepositories = "Git.GitRecentRepositories";
		public const string STR_GitFileMenu = "GitFileMenu";
		public const string STR_GitChangesetMenu = "GitChangesetMenu";
		public const string STR_GitHistory = "GitHistory";
		public const string STR_GitHistoryMenu = "GitHistoryMenu";
		public const string STR_CommitCount = "CommitCount";
		/// <summary>
		/// Git's name for the reference to the current checkout, written in upper case.
		/// </summary>
		public const string STR_Head = "HEAD";
		public const string STR_RootNode = "RootNode";
		/// <summary>
		/// In a Git refspec, the part after the colon is the destination, and refs/heads/ is the
		/// namespace for local branches. A branch name appended here therefore names a local branch
		/// as the target.
		/// </summary>
		public const string STR_RefSpecFormat = ":refs/heads/";
		public const string STR_GitLocalBranchMenu = "GitLocalBranchMenu";
		public const string STR_GitRemoteBranchMenu = "GitRemoteBranchMenu";
		public const string STR_ReadMeDotMd = "README.md";
		public const string STR_InitialCommit = "Initial Commit";
		public const string STR_FilePath = "File Path";
		public const string STR_LocalBranches = "Local Branches";
		public const string STR_RemoteBranches = "Remote Branches";
		/// <summary>
		/// Display labels for the two merge sides: Theirs is shown as Incoming and Ours as Current.
		/// </summary>
		public const string STR_Theirs = "Incoming";
		public const string STR_Ours = "Current";
		public const string STR_GitOpenBrowsers = "GitOpenBrowsers";
		public const string STR_Readonly = "Readonly";
		/// <summary>
		/// Labels used by GitCommit.ToString, which writes one "Label: value" line per field.
		/// Parents use STR_ParentCommits, and the date line adds extra spaces after its colon.
		/// </summary>
		public const string STR_Date = "Date";
		public const string STR_Author = "Author";
		public const string STR_ParentCommits = "Parent Commits";
		public const string STR_Commit = "Commit";

		/// <summary>
		/// English error-text fragments in lower case. Unlike the exception messages below, they
		/// are fixed text rather than localized resources. The 404 and 401 entries differ only in
		/// the status code.
		/// </summary>
		public const string STR_TooManyRedirectsOrAuthenticationReplays = "too many redirects or authentication replays";
		public const string STR_RequestFailedWithStatusCodeColon404 = "request failed with status code: 404";
		public const string STR_RequestFailedWithStatusCodeColon401 = "request failed with status code: 401";
		public const string STR_UnsupportedUrlProtocol = "unsupported URL protocol";
		public const string STR_RequestFailedServerNameCannotBeResolved = "failed to send request: The server name or address could not be resolved";
		public const string STR_ReceivedUnexpectedContentType = $"received unexpected content-type";
		/// <summary>
		/// Remote and branch names must consist only of one or more letters, digits, ".", "_", "-",
		/// "/" or "#". So "feature/x-1" passes and "my branch" fails on the space.
		/// </summary>
		public const string RegexSTR_RemoteNameFormat = @"^[A-Za-z0-9._\-/#]+$";
		public const string RegexSTR_BranchNameFormat = @"^[A-Za-z0-9._\-/#]+$";
		/// <summary>
		/// The pattern is anchored at both ends, so any text around an address makes it fail.
		/// </summary>
		public const string RegexSTR_EmailFormat = @"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$";
		/// <summary>
		/// With invariant culture this gives the abbreviated day name, two-digit day, abbreviated
		/// month, 24-hour time and four-digit year. It ends with K, which for a DateTimeOffset is
		/// the offset, such as +02:00.
		/// </summary>
		public const string CommitTimeFormat = "ddd dd MMM HH:mm:ss yyyy K";
		public const string EmailDomainPlaceholder = "@example.com";
		/// <summary>
		/// origin is the name Git gives to the remote a repository was cloned from.
		/// </summary>
		public const string DefaultRemote = "origin";
		/// <summary>
		/// 104857600 is 100 × 1024 × 1024 bytes.
		/// </summary>
		public const long GitFileSizeLimitInBytes = 104857600;
		/// <summary>
		/// All options but the last parse as numbers; "All" does not.
		/// BranchHistoryDefaultCommitCount, 50, equals the first option.
		/// </summary>
		public readonly static string[] BranchHistoryDropdownCommitCountOptions = new string[] { "50", "100", "200", "400", "All" };
		public const int BranchHistoryDefaultCommitCount = 50;
		/// <summary>
		/// Passed to CloudHelper.MatchesWildcard, this becomes "(?i)^.*$", which matches any text
		/// without a newline.
		/// </summary>
		public const string SelectAllWildcard = "*";
		public const int OneFourth = 0;

		public const string CustomConnectorsRepoOwner = "SelmerelDataStack";
		public const string CustomConnectorsRepoName = "SelmerelCustomConnectors";
		public const string AIRepoName = "SelmerelAI";
		/// <summary>
		/// The API base has no trailing slash, while the raw-content base has one, so paths joined
		/// to them need different separators.
		/// </summary>
		public const string GithubAPIBaseURI = "https://api.github.com";
		public const string GithubRawAPIBaseURI = "https://raw.githubusercontent.com/";
		public const string GithubRequestAuthToken = "<GITHUB_ACCESS_TOKEN>";
		/// <summary>
		/// Header names and values for GitHub requests; GitHub's REST API rejects requests that
		/// send no User-Agent header.
		/// </summary>
		public const string GithubRequestToken = "Token";
		public const string GithubRequestAuthorization = "Authorization";
		public const string GithubRequestUserAgent = "User-Agent";
		public const string GithubRequestUserAgentSelmerel = "SelmerelSoftwareClient";
		public const string STR_Readme = "readme";
		public const string STR_Repos = "repos";
		public const string STR_Contents = "contents";
		public const string STR_Main = "main";
		public const string STR_GitLower = "git";
		public const string STR_Trees = "trees";
		public const string STR_Recursive = "recursive=1";
		/// <summary>
		/// This is the pieces above joined as STR_GitLower/STR_Trees/STR_Main?STR_Recursive. With
		/// recursive=1, GitHub's trees endpoint lists the whole tree rather than only the top
		/// level. Editing one piece does not update this joined string.
		/// </summary>
		public const string CustomConnectorsRecursivePath = "git/trees/main?recursive=1";
		public const string LLMModelsGithubPath = "LLMInferenceConfiguration.xml";
	}

	/// <summary>
	/// Base of every exception here, so catching GitException covers all of them. Both constructors
	/// pass straight through to Exception.
	/// </summary>
	public class GitException : Exception
	{
		public GitException(string message)
		   : base(message) { }

		public GitException(string message, Exception exception)
			: base(message, exception) { }
	}

	/// <summary>
	/// IsException tells the two uses apart. It is false when built from a message, which defaults
	/// to empty. It is true when wrapping a caught exception, whose Message is reused and which
	/// becomes InnerException.
	/// </summary>
	public class GitPossibleException : GitException
	{
        public readonly bool IsException;

		public GitPossibleException(string message = "")
			: base(message)
        {
            IsException = false;
        }

        public GitPossibleException(Exception exception)
			: base(exception.Message, exception)
        {
            IsException = true;
        }
    }

	/// <summary>
	/// Has no inner-exception constructor. It takes its text directly from Strings rather than from
	/// a Messages entry's Text, unlike the rest.
	/// </summary>
	public class NullGitRepositoryException : GitException
	{
        public NullGitRepositoryException()
          : base(Strings.GitRepositoryMustBeOpened) { }
    }

	public class GitNameConflictException : GitException
	{
		/// <summary>
		/// string.Format places the path in the resource's {0}. A resource with more placeholders
		/// than values would throw FormatException, and one with none simply leaves the path out.
		/// </summary>
		public GitNameConflictException(string path) : base(GetMessage(path)) { }

		public GitNameConflictException(string path, Exception exception)
			: base(GetMessage(path), exception) { }

		private static string GetMessage(string path)
		{
			return string.Format(Messages.GitNameConflictExceptionMessageP0.Text, path);
		}
	}

	public class GitRepositoryNotFoundException : GitException
	{
		public GitRepositoryNotFoundException(string path)
			: base(GetMessage(path)) { }

		public GitRepositoryNotFoundException(string path, Exception exception)
			: base(GetMessage(path), exception) { }

		private static string GetMessage(string path)
		{
			return string.Format(Messages.GitRepositoryNotFoundExceptionMessageP0.Text, path);
		}
	}

	public class GitMergeOptionFileContentNullException : GitException
	{
		public GitMergeOptionFileContentNullException(GitMergeOption option) : base(GetMessage(option)) { }

		public GitMergeOptionFileContentNullException(GitMergeOption option, Exception exception)
             : base(GetMessage(option), exception) { }

		private static string GetMessage(GitMergeOption option)
		{
			return string.Format(Messages.GitMergeOptionFileContentNullExceptionP0.Text, GetUserFriendlyOption(option));
		}

		/// <summary>
		/// Turns the merge side into a localized branch label. Ours gives the current-branch text
		/// and Theirs the incoming one; any other value, Ancestor included, gives the ancestor
		/// text.
		/// </summary>
		private static string GetUserFriendlyOption(GitMergeOption option)
		{
			switch (option)
			{
				case GitMergeOption.Ours:
					return Selmerel.Localization.Localizable.Strings.GitCurrentBranch;
				case GitMergeOption.Theirs:
					return Selmerel.Localization.Localizable.Strings.GitIncomingBranch;
				default:
					return Selmerel.Localization.Localizable.Strings.GitAncestorBranch;
			}
		}
	}

	public class GitMergeConflictsNullException : GitException
	{
		/// <summary>
		/// No value is formatted in; both constructors use the resource Text as it stands.
		/// </summary>
		public GitMergeConflictsNullException() : base(GetMessage()) { }

		public GitMergeConflictsNullException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitMergeConflictsNullException.Text;
		}
	}

	public class GitConflictedFileNotExistsException : GitException
	{
		public GitConflictedFileNotExistsException(string filepath) : base(GetMessage(filepath)) { }

		public GitConflictedFileNotExistsException(string filepath, Exception exception)
			: base(GetMessage(filepath), exception) { }

		private static string GetMessage(string filepath)
		{
			return string.Format(Messages.GitConflictedFileNotExistsExceptionP0.Text, filepath);
		}
	}

	public class GitCommittedFilesNotFoundException : GitException
	{
        public GitCommittedFilesNotFoundException() : base(GetMessage()) { }

        public GitCommittedFilesNotFoundException(Exception exception)
            : base(GetMessage(), exception) { }

        private static string GetMessage()
        {
            return Messages.GitCommittedFilesNotFoundExceptionMessage.Text;
        }
	}

	public class InvalidArgumentException : GitException
	{
		/// <summary>
		/// Both values go to string.Format in order, with arg as {0} and value as {1}.
		/// </summary>
		public InvalidArgumentException(string arg, string value)
			: base(GetMessage(arg, value)) { }

		public InvalidArgumentException(string arg, string value, Exception exception)
			: base(GetMessage(arg, value), exception) { }

		private static string GetMessage(string arg, string value)
		{
			return string.Format(Messages.GitParamInvalidExceptionMessageP0P1.Text, arg, value);
		}
	}

	/// <summary>
	/// The three branch exceptions from here differ only in their resource: not found, already
	/// exists and not local each format the branch name into their own message.
	/// </summary>
	public class BranchNotFoundException : GitException
	{
		public BranchNotFoundException(string branchName) : base(GetMessage(branchName)) { }

		public BranchNotFoundException(string branchName, Exception exception)
			: base(GetMessage(branchName), exception) { }

		private static string GetMessage(string branchName)
		{
			return string.Format(Messages.GitBranchNotFoundExceptionMessageP0.Text, branchName);
		}
	}

	public class BranchAlreadyExistsException : GitException
	{
		public BranchAlreadyExistsException(string branchName) : base(GetMessage(branchName)) { }

		public BranchAlreadyExistsException(string branchName, Exception exception)
			: base(GetMessage(branchName), exception) { }

		private static string GetMessage(string branchName)
		{
			return string.Format(Messages.GitBranchAlreadyExistsExceptionMessageP0.Text, branchName);
		}
	}

	public class BranchNotLocalException : GitException
	{
		public BranchNotLocalException(string branchName) : base(GetMessage(branchName)) { }

		public BranchNotLocalException(string branchName, Exception exception)
			: base(GetMessage(branchName), exception) { }

		private static string GetMessage(string branchName)
		{
			return string.Format(Messages.GitBranchNotLocalExceptionMessageP0.Text, branchName);
		}
	}

    /// <summary>
    /// Three separate types, for stash, branch creation and the general case, each with its own
    /// message, so catch blocks can tell them apart by type.
    /// </summary>
    public class StashInitialCommitNotFoundException : GitException
    {
        public StashInitialCommitNotFoundException() : base(GetMessage()) { }

        public StashInitialCommitNotFoundException(Exception exception)
            : base(GetMessage(), exception) { }

        private static string GetMessage()
        {
            return Messages.GitStashInitialCommitNotFoundExceptionMessage.Text;
        }
    }

	public class GitEmptyCommitException : GitException
	{
		public GitEmptyCommitException() : base(GetMessage()) { }

		public GitEmptyCommitException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitEmptyCommitExceptionMessage.Text;
		}
	}

	public class BranchCreateInitialCommitNotFoundException : GitException
	{
		public BranchCreateInitialCommitNotFoundException() : base(GetMessage()) { }

		public BranchCreateInitialCommitNotFoundException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitBranchInitialCommitNotFoundExceptionMessage.Text;
		}
	}

    public class GitInitialCommitNotFoundException : GitException
    {
        public GitInitialCommitNotFoundException() : base(GetMessage()) { }

        public GitInitialCommitNotFoundException(Exception exception)
            : base(GetMessage(), exception) { }

        private static string GetMessage()
        {
            return Messages.GitInitialCommitNotFoundExceptionMessage.Text;
        }
    }

	/// <summary>
	/// Whatever string is passed is formatted into the message as given.
	/// </summary>
	public class CommitNotFoundException : GitException
	{
		public CommitNotFoundException(string commitName) : base(GetMessage(commitName)) { }

		public CommitNotFoundException(string commitName, Exception exception)
			: base(GetMessage(commitName), exception) { }

		private static string GetMessage(string commitName)
		{
			return string.Format(Messages.GitCommitNotFoundExceptionMessageP0.Text, commitName);
		}
	}

	public class RemoteNotFoundException : GitException
	{
		public RemoteNotFoundException(string remoteName) : base(GetMessage(remoteName)) { }

		public RemoteNotFoundException(string remoteName, Exception exception)
			: base(GetMessage(remoteName), exception) { }

		private static string GetMessage(string remoteName)
		{
			return string.Format(Messages.GitRemoteNotFoundExceptionMessageP0.Text, remoteName);
		}
	}

	/// <summary>
	/// The pull, checkout and push types that follow each take the branch name and format it into
	/// their own resource. A checkout conflict during a pull therefore has a type separate from a
	/// plain checkout conflict.
	/// </summary>
	public class PullRemoteBranchNotExistException : GitException
	{
		public PullRemoteBranchNotExistException(string branch) : base(GetMessage(branch)) { }

		public PullRemoteBranchNotExistException(string branch, Exception exception)
			: base(GetMessage(branch), exception) { }

		private static string GetMessage(string branch)
		{
			return string.Format(Messages.GitPullRemoteBranchNotExistExceptionMessageP0.Text, branch);
		}
	}

	public class GitCheckoutConflictException : GitException
	{
		public GitCheckoutConflictException(string branch) : base(GetMessage(branch)) { }

		public GitCheckoutConflictException(string branch, Exception exception)
			: base(GetMessage(branch), exception) { }

		private static string GetMessage(string branch)
		{
			return string.Format(Messages.GitCheckoutConflictExceptionMessageP0.Text, branch);
		}
	}

	public class GitPullCheckoutConflictException : GitException
	{
		public GitPullCheckoutConflictException(string branch) : base(GetMessage(branch)) { }

		public GitPullCheckoutConflictException(string branch, Exception exception)
			: base(GetMessage(branch), exception) { }

		private static string GetMessage(string branch)
		{
			return string.Format(Messages.GitPullCheckoutConflictExceptionMessageP0.Text, branch);
		}
	}

	public class GitPushNonFastForwardException : GitException
	{
		public GitPushNonFastForwardException(string branch) : base(GetMessage(branch)) { }

		public GitPushNonFastForwardException(string branch, Exception exception)
			: base(GetMessage(branch), exception) { }

		private static string GetMessage(string branch)
		{
			return string.Format(Messages.GitPushNonFastForwardExceptionMessageP0.Text, branch);
		}
	}

	/// <summary>
	/// filePath fills the message's single slot, as in the other types that take a path.
	/// </summary>
	public class GitCommittedFileNotBlobException : GitException
	{
		public GitCommittedFileNotBlobException(string filePath) : base(GetMessage(filePath)) { }

		public GitCommittedFileNotBlobException(string filePath, Exception exception)
			: base(GetMessage(filePath), exception) { }

		private static string GetMessage(string filePath)
		{
			return string.Format(Messages.GitCommittedFileNotBlobExceptionMessageP0.Text, filePath);
		}
	}

	/// <summary>
	/// From here on the types take no value. Each message is a resource Text as it stands, and the
	/// optional argument is kept only as InnerException.
	/// </summary>
	public class GitRemoteRepoNotFoundException : GitException
	{
		public GitRemoteRepoNotFoundException() : base(GetMessage()) { }

		public GitRemoteRepoNotFoundException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitRemoteRepoNotFoundExceptionMessage.Text;
		}
	}

	public class GitInvalidUserCredentialsException : GitException
	{
		public GitInvalidUserCredentialsException() : base(GetMessage()) { }

		public GitInvalidUserCredentialsException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitInvalidUserCredentialsExceptionMessage.Text;
		}
	}

	public class GitUnauthorizedAccessException : GitException
	{
		public GitUnauthorizedAccessException() : base(GetMessage()) { }

		public GitUnauthorizedAccessException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitUnauthorizedAccessExceptionMessage.Text;
		}
	}

	public class GitUnsupportedUrlProtocolException : GitException
	{
		public GitUnsupportedUrlProtocolException() : base(GetMessage()) { }

		public GitUnsupportedUrlProtocolException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitUnsupportedUrlProtocolExceptionMessage.Text;
		}
	}

	public class GitUnmergedIndexEntriesException : GitException
	{
		public GitUnmergedIndexEntriesException() : base(GetMessage()) { }

		public GitUnmergedIndexEntriesException(Exception exception)
		   : base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitUnmergedIndexEntriesExceptionMessage.Text;
		}
	}

	public class GitServerNameNotResolvedException : GitException
	{
		public GitServerNameNotResolvedException() : base(GetMessage()) { }

		public GitServerNameNotResolvedException(Exception exception)
			: base(GetMessage(), exception) { }

		private static string GetMessage()
		{
			return Messages.GitServerNameNotResolvedException.Text;
		}
	}
}
