/*
 * Fills the changes browser toolbar with five commands, each created by reflection from its type
 * and bound to the given control: refresh, then fetch, pull and push as one group, then close
 * repository in its own group.
 */
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.QueryEditor
{
    public class GitChangesToolbarBuilder : ToolBarBuilderBase
    {
        public void BuildBrowserToolbar(ISelmerelToolBar toolbar, GitChangesToolbarControlWPF control)
        {
            var barManager = IdeManager.BarManager;

            // Basic Controls
            AddGitChangesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandRefreshChangesBrowser), control, barManager, false);

            AddGitChangesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandFetch), control, barManager, true);
            AddGitChangesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandPull), control, barManager, false);
            AddGitChangesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandPush), control, barManager, false);

            AddGitChangesBrowserToolbarMenuLink(toolbar.CommandLinks, typeof(GitCommandCloseRepository), control, barManager, true);
            
            // The toolbar is given the same bar manager that the links were added with.
            toolbar.BarManager = barManager;
        }
        
        /// <summary>
        /// The command gets the control as its context before it is linked, and the boolean decides
        /// whether this link starts a new group.
        /// </summary>
        private void AddGitChangesBrowserToolbarMenuLink(ISelmerelBarCommandLinkCollection commandLinks, Type type, GitChangesToolbarControlWPF control, ISelmerelBarManager barManager, bool beginAGroup)
        {
            var command = CreateCommand(type);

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
