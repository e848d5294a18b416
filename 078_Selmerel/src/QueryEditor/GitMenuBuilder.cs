/*
 * Builds the top-level Git menu as a popup button whose default links hold repository, branch,
 * browser and settings commands in a fixed order; a true third argument marks a link that starts a
 * new group. Two entries are nested popups: Open Browsers, holding the changes and branches
 * browser commands, and Recent Repositories, holding an expander that is filled when needed. When
 * the bar manager raises CommandPopup for "Git.Git", the expander registered as
 * "Git.GitRecentRepositoryMruList" is filled with GitCommandOpenMruRepository items, the
 * "Git.GitRecentRepositories" item is removed, and the sender's menu is updated. The registered
 * names must match the strings looked up in those handlers.
 */
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    public class GitMenuBuilder : ToolBarBuilderBase
    {
        public ToolBarPopupButtonCommand BuildMainMenuItem()
        {
            // The popup handler matches on the full name "Git.Git", so these two strings must stay
            // in step with it.
            var gitCommand = new ToolBarPopupButtonCommand("Git", "Git")
            {
                Text = Localizable.Menu.AmpGit
            };

            AddGitCommands(gitCommand.DefaultCommandLinks);

            return gitCommand;
        }

        private void AddGitCommands(ISelmerelBarCommandLinkCollection links)
        {
            // Commands added by type and commands added as ready-made instances are mixed; the
            // true argument starts a new group before the link.
            AddLink(links, typeof(GitCommandOpenRepository), true);
            AddLink(links, typeof(GitCommandCreateRepository));
            AddLink(links, typeof(GitCommandCloneRepository));
            AddRecentRepositoryCommand(links);
            AddLink(links, typeof(GitCommandFetch), true);
            AddLink(links, new GitCommandNewBranch(null), true);
            AddLink(links, new GitCommandMergeBranch(null));
            AddLink(links, new GitCommandViewBranchHistory());
            AddLink(links, typeof(GitCommandCloseRepository), true);
            AddLink(links, typeof(GitCommandOpenInFileExplorer), true);
            AddLink(links, typeof(GitCommandOpenInCommandPrompt));
            AddOpenBrowsersCommand(links);
            AddLink(links, typeof(GitCommandManageRemote), true);
            AddLink(links, typeof(GitCommandSettings));
        }

        private void AddOpenBrowsersCommand(ISelmerelBarCommandLinkCollection links)
        {
            var toolbarPopupGroup = new ToolBarPopupButtonCommand("Git", "GitOpenBrowsers",
                Localizable.Commands.GitCommandOpenBrowsers.MenuItemText)
            {
                Enabled = true
            };

            var image = IconManager.GetImage(Localizable.Images.GitBrowser);
            // The branch browser icon is scaled to 16 by 16 pixels before the group uses it.
            toolbarPopupGroup.Image = IconManager.ResizeImage(image, 16, 16);
            AddLink(toolbarPopupGroup.DefaultCommandLinks, new GitCommandViewChangesBrowser(), true);
            AddLink(toolbarPopupGroup.DefaultCommandLinks, new GitCommandViewBranchesBrowser());
            AddLink(links, toolbarPopupGroup.CreateCommandLink(), true);
        }

        private void AddRecentRepositoryCommand(ISelmerelBarCommandLinkCollection commandLinks)
        {
            var recentProjectGroupItemCommand = new RecentRepositoryToolBarPopUpCommand("Git",
                "GitRecentRepositories", Localizable.Commands.GitCommandRecentRepositories.MenuItemText);

            // Registered with the bar manager's command collection before its link is created and
            // added.
            IdeManager.BarManager.Commands.Add(recentProjectGroupItemCommand);
            AddMruMenuGroupItemCommand(recentProjectGroupItemCommand.DefaultCommandLinks);
            AddLink(commandLinks, recentProjectGroupItemCommand.CreateCommandLink(), true);
        }

        private void AddMruMenuGroupItemCommand(ISelmerelBarCommandLinkCollection commandLinks)
        {
            // CanCustomizeCreate is turned off for the expander that holds the recent repository
            // items.
            var mruGroupItem =
                new ToolBarExpanderButtonCommand("Git", "GitRecentRepositoryMruList", "GitMru", -1)
                {
                    CanCustomizeCreate = false
                };

            // Registering it is what lets PopulateGitMruMenu find it later by the name
            // "Git.GitRecentRepositoryMruList".
            IdeManager.BarManager.Commands.Add(mruGroupItem);
            AddLink(commandLinks, mruGroupItem.CreateCommandLink(), true);
            // Each call of this method adds one subscription to CommandPopup.
            IdeManager.BarManager.CommandPopup += barmanager_CommandPopup;
        }

        private void barmanager_CommandPopup(object sender, UserInterface.EventHandlers.SelmerelBarCommandLinkEventArgs e)
        {
            // Popups of other commands are ignored, and the null-conditional also skips events
            // that carry no command.
            if (e.Command?.FullName == "Git.Git")
            {
                PopulateGitMruMenu(sender);
            }
        }

        private void PopulateGitMruMenu(object sender)
        {
            var mruItemBuilder = new MruItemBuilder();
            var gitMruGroupItem =
                (ISelmerelBarExpanderButtonCommand)IdeManager.BarManager.Commands["Git.GitRecentRepositoryMruList"];
            // Fills the expander's links with recent-repository items tagged "GitMru", each backed
            // by GitCommandOpenMruRepository; the cast throws if the registered command is not an
            // expander.
            mruItemBuilder.AddMruItems(gitMruGroupItem.CommandLinks, "GitMru", typeof(GitCommandOpenMruRepository));

            ((WPFBarManager)IdeManager.BarManager).RemoveMenuItem("Git.GitRecentRepositories");
            // The sender must be a MenuItemCommand or the cast throws; if its UiCommand is not
            // composite, `as` passes null to UpdateMenuItem.
            IdeManager.BarManager.UpdateMenuItem(((MenuItemCommand)sender).UiCommand as UserInterface.ISelmerelCompositeCommand);
        }
    }
}
