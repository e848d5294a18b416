/*
 * Fills the branch browser toolbar with six command links in a fixed order: refresh, fetch, pull,
 * push, new branch and close repository. Each link's command gets the given control as its
 * context. Commands named by type are created through a parameterless constructor, while new
 * branch is passed in as an instance built with a null argument. The boolean on each call starts a
 * new visual group, which gives the groups refresh | fetch pull push | new branch | close
 * repository.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.QueryEditor
{
    public class GitBranchesToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildBrowserToolbar(ISelmerelToolBar toolbar, GitBranchesBrowserControlWPF control)
        {
            var barManager = IdeManager.BarManager;

            AddGitBranchesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandRefreshBranchBrowser), control, barManager, false);
            AddGitBranchesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandFetch), control, barManager, true);
            AddGitBranchesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandPull), control, barManager, false);
            AddGitBranchesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandPush), control, barManager, false);
            AddGitBranchesBrowserToolbarMenuLink(toolbar.CommandLinks, new GitCommandNewBranch(null), control, barManager, true);
            AddGitBranchesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandCloseRepository), control, barManager, true);
            
            // The toolbar is given the same bar manager that the links were added with.
            toolbar.BarManager = barManager;
        }

        /// <summary>
        /// Type overload: it creates the command and then hands off to the instance overload, so
        /// both paths set ContextControl the same way.
        /// </summary>
        private void AddGitBranchesBrowserToolbarMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, GitBranchesBrowserControlWPF control, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var command = CreateCommand(type);
            AddGitBranchesBrowserToolbarMenuLink(commandLinks, command, control, barManager, beginAGroup);
        }

        private void AddGitBranchesBrowserToolbarMenuLink(ISelmerelBarCommandLinkCollection commandLinks, CommandBaseWPF command, GitBranchesBrowserControlWPF control, ISelmerelBarManager barManager, bool beginAGroup)
        {
            command.ContextControl = control;
            AddPopupMenuLink(commandLinks, command, beginAGroup, barManager);
        }

        private CommandBaseWPF CreateCommand(Type commandClass)
        {
            // The type needs a public parameterless constructor and must derive from
            // CommandBaseWPF; otherwise Activator or the cast throws.
            return (CommandBaseWPF)Activator.CreateInstance(commandClass);
        }
    }
}
