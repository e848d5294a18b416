/*
 * Base class for Git menu and toolbar commands. It puts every command in the Git category with a
 * placeholder icon that subclasses replace. Each command gets its own repository and browser
 * managers. A command is enabled, including in popups, only while the shared Git controller
 * reports an open repository.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git.Managers;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.QueryEditor;

internal abstract class GitCommandBase : CommandBaseWPF
{
    public ActivityIndicatorController _activityIndicatorUpdate = ActivityIndicatorController.GetInstance();
    protected readonly GitBrowsersManager _BrowsersManager;
    protected readonly GitRepositoryManager _RepositoryManager;

    protected GitCommandBase()
    {
        Category = "Git";
        ImageSource imageSource = IconManager.MissingIconImage;
        ToolbarImage = (MenuImage = imageSource);
        _RepositoryManager = new GitRepositoryManager();
        _BrowsersManager = new GitBrowsersManager(false);
    }

    protected static IGitController GitController => JaldaLinContext.GitController;

    public override bool Enabled => GitController.IsRepositoryOpen;

    public override bool PopupEnabled => Enabled;

    /// <summary>
    /// The comparison is ordinal and case-sensitive, so "Main" does not match "main".
    /// </summary>
    protected static bool IsCurrentBranch(string branchName) =>
        string.Equals(GitController.GetCurrentBranch(), branchName);
}
