/*
 * Builds the right-click menu for the Git changes tree by choosing a builder from the runtime type
 * of the clicked node: staged root, unstaged root, staged file, unstaged file or conflicted file.
 * Any other node gets no menu. Root menus act on the file paths under the root and disable their
 * commands when there are none. File menus wrap the single node in a list and use its Text as the
 * path. Conflict menus hold two nested popup buttons, one to resolve and one to preview, whose
 * entries depend on the conflict type. A built menu is added to the IDE bar manager before it is
 * returned.
 */
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;

namespace Selmerel.QueryEditor
{
    public class GitChangesMenuBuilder : ToolBarBuilderBase
    {
        public PopupMenuBase? BuildPopupMenu(TreeViewItem items)
        {
            var popupMenu = GetPopupMenu(items);

            if (popupMenu is null)
            {
                return null;
            }

            // Only non-null menus reach the bar manager's list.
            IdeManager.BarManager.PopupMenus.Add(popupMenu);

            return popupMenu;
        }

        /// <summary>
        /// Each case is a separate node class. A node that matches none of them, including null,
        /// falls to the discard and gets no menu.
        /// </summary>
        private PopupMenuBase? GetPopupMenu(TreeViewItem nodes)
        {
            return nodes switch {
                GitChangeTreeRootNodeStaged rootNodeStaged => BuildRootNodeStagedMenu(rootNodeStaged),
                GitChangeTreeRootNodeUnstaged rootNodeUnstaged => BuildRootNodeUnstagedMenu(rootNodeUnstaged),
                GitChangeTreeStagedFileNode stagedFileNode => BuildSingleFileNodeStagedMenu(stagedFileNode),
                GitChangeTreeUnstagedFileNode unstagedFileNode => BuildSingleFileNodeUnstagedMenu(unstagedFileNode),
                GitChangeTreeConflictFileNode conflictFileNode => BuildFileNodeConflictMenu(conflictFileNode),
                _ => null
            };
        }
        
        private PopupMenuBase BuildRootNodeStagedMenu(GitChangeTreeRootNodeStaged rootNodeStaged)
        {
            var popupMenu = PopupMenuBase.CreateInstance("GitChangesetMenu", IdeManager);

            // Unstage all still appears for an empty staged root, but disabled.
            popupMenu.CommandLinks.Add(
                CreateTreeCommand(
                    new GitCommandUnstageAll(),
                    enabled: rootNodeStaged.GetFilePaths().Any()
                )
            );

            return popupMenu;
        }

        private PopupMenuBase BuildRootNodeUnstagedMenu(GitChangeTreeRootNodeUnstaged rootNodeUnstaged)
        {
            var popupMenu = PopupMenuBase.CreateInstance("GitChangesetMenu", IdeManager);
            
            popupMenu.CommandLinks.Add(
                CreateTreeCommand(
                    new GitCommandStageAll(),
                    enabled: rootNodeUnstaged.GetFilePaths().Any()
                )
            );

            // Roll back starts a new group and is disabled when the root has no files.
            popupMenu.CommandLinks.Add(
                CreateTreeCommand(
                    new GitCommandRollBack(rootNodeUnstaged.GetFilePaths()),
                    true,
                    rootNodeUnstaged.GetFilePaths().Any()
                )
            );

            // Delete new files gets only untracked paths. Example: a root with a.sql Modified and
            // b.sql Untracked yields ["b.sql"], so the command is enabled.
            popupMenu.CommandLinks.Add(
                CreateTreeCommand(
                    new GitCommandDeleteNewFiles(GetFilePathsByStatus(rootNodeUnstaged, GitFileStatus.Untracked)),
                    enabled: GetFilePathsByStatus(rootNodeUnstaged, GitFileStatus.Untracked).Any())
            );

            return popupMenu;
        }

        private PopupMenuBase? BuildSingleFileNodeStagedMenu(GitChangeTreeStagedFileNode stagedFileNode)
        {
            if (stagedFileNode is null)
            {
                return null;
            }

            // Wrapping the node in a list lets the list-based builder handle the single-node case.
            var stagedFileNodes = new List<GitChangeTreeStagedFileNode> {stagedFileNode};
            return BuildFileNodeStagedMenu(stagedFileNodes);
        }

        private PopupMenuBase BuildFileNodeStagedMenu(IEnumerable<GitChangeTreeStagedFileNode> stagedFileNodes)
        {
            var popupMenu = PopupMenuBase.CreateInstance("GitChangesetMenu", IdeManager);
            
            // Node Text serves as the file path that is passed to the command.
            popupMenu.CommandLinks.Add(
                CreateTreeCommand(
                    new GitCommandUnstage(GetFilePathsFromFileNodes(stagedFileNodes))
                )
            );

            return popupMenu;
        }

        private PopupMenuBase? BuildSingleFileNodeUnstagedMenu(GitChangeTreeUnstagedFileNode unstagedFileNode)
        {
            if (unstagedFileNode is null)
            {
                return null;
            }

            var unstagedFileNodes = new List<GitChangeTreeUnstagedFileNode> {unstagedFileNode};
            return BuildFileNodeUnstagedMenu(unstagedFileNodes);
        }

        private PopupMenuBase BuildFileNodeUnstagedMenu(ICollection<GitChangeTreeUnstagedFileNode> unstagedFileNodes)
        {
            var popupMenu = PopupMenuBase.CreateInstance("GitChangesetMenu", IdeManager);
            
            popupMenu.CommandLinks.Add(
                CreateTreeCommand(
                        new GitCommandStage(unstagedFileNodes.Select(node => node.Text)))
                );

            // Roll back is offered if any node is not untracked, and delete new files only when
            // all nodes are untracked. Example: a single Untracked node gives delete, while a
            // single Modified node gives roll back. Either one starts a new group.
            popupMenu.CommandLinks.Add((unstagedFileNodes.Any(file => file.FileStatus != GitFileStatus.Untracked)) 
                                           ? CreateTreeCommand(new GitCommandRollBack(GetFilePathsFromFileNodes(unstagedFileNodes)), true)
                                           : CreateTreeCommand(new GitCommandDeleteNewFiles(GetFilePathsFromFileNodes(unstagedFileNodes)), true));
            
            return popupMenu;
        }

        private PopupMenuBase BuildFileNodeConflictMenu(GitChangeTreeConflictFileNode conflictFileNode)
        {
            var popupMenu = PopupMenuBase.CreateInstance("GitFileMenu", IdeManager);

            AddResolveConflictCommands(conflictFileNode, popupMenu.CommandLinks);
            AddPreviewConflictCommands(conflictFileNode, popupMenu.CommandLinks);

            return popupMenu;
        }

        /// <summary>
        /// One popup button whose submenu depends on the conflict type. For ExcludeOurs it holds
        /// the two exclude commands, both given the ancestor path; for any other type it holds take
        /// ours with the ours path and take theirs with the theirs path. The button link itself
        /// starts a group.
        /// </summary>
        private void AddResolveConflictCommands(GitChangeTreeConflictFileNode fileNode, ISelmerelBarCommandLinkCollection links)
        {
            var resolveCommand = new ToolBarPopupButtonCommand("Git",
                                                               "Git",
                                                               Localizable.Commands.GitCommandResolveConflict.MenuItemText)
            {Enabled = true};

            var image = IconManager.GetImage(Localizable.Images.GitResolve);
            // The icon is scaled to 16 by 16 pixels for the menu entry.
            resolveCommand.Image = IconManager.ResizeImage(image, 16, 16);

            if (fileNode.Conflict.GetConflictType() != GitMergeOption.ExcludeOurs)
            {
                AddPopupLink(resolveCommand.DefaultCommandLinks, new GitCommandResolveConflictTakeOurs(fileNode.Conflict.OursPath), true);
                AddPopupLink(resolveCommand.DefaultCommandLinks, new GitCommandResolveConflictTakeTheirs(fileNode.Conflict.TheirsPath));
            }
            else
            {
                AddPopupLink(resolveCommand.DefaultCommandLinks, new GitCommandResolveConflictExcludeOurs(fileNode.Conflict.AncestorPath), true);
                AddPopupLink(resolveCommand.DefaultCommandLinks, new GitCommandResolveConflictExcludeTheirs(fileNode.Conflict.AncestorPath));
            }

            AddLink(links, resolveCommand.CreateCommandLink(), true);
        }

        private void AddPreviewConflictCommands(GitChangeTreeConflictFileNode fileNode, ISelmerelBarCommandLinkCollection links)
        {
            var previewCommand = new ToolBarPopupButtonCommand("Git",
                                                               "Git",
                                                               Localizable.Commands.GitCommandPreviewConflict.MenuItemText)
            {Enabled = true};

            var image = IconManager.GetImage(Localizable.Images.GitPreview);
            previewCommand.Image = IconManager.ResizeImage(image, 16, 16);

            // Same test as in AddResolveConflictCommands; the result is passed to both preview
            // commands.
            var conflictTypeIsNormal = fileNode.Conflict.GetConflictType() != GitMergeOption.ExcludeOurs;

            // The preview commands take the node text as the file, not the stored conflict paths.
            AddPopupLink(previewCommand.DefaultCommandLinks, new GitCommandPreviewConflict(fileNode.Text, GitMergeOption.Ours, conflictTypeIsNormal), true);
            AddPopupLink(previewCommand.DefaultCommandLinks, new GitCommandPreviewConflict(fileNode.Text, GitMergeOption.Theirs, conflictTypeIsNormal));
            
            AddLink(links, previewCommand.CreateCommandLink());
        }

        /// <summary>
        /// Links for top-level menu entries, made with MakeLink. The bool is turned into an
        /// explicit True or False, so the link never keeps a default state.
        /// </summary>
        private ISelmerelBarCommandLink CreateTreeCommand(GitCommandBase command, bool beginAGroup = false, bool enabled = true)
        {
            var commandLink = MakeLink(command);

            commandLink.BeginAGroup = beginAGroup;
            commandLink.Enabled = enabled ? UserInterface.Enums.SelmerelDefaultableBoolean.True : UserInterface.Enums.SelmerelDefaultableBoolean.False;
            
            return commandLink;
        }

        /// <summary>
        /// Used for entries inside the nested popup buttons, which are made with MakePopupMenuLink
        /// instead of MakeLink.
        /// </summary>
        private void AddPopupLink(ISelmerelBarCommandLinkCollection commandLinks, ICommand commandClass, bool beginAGroup = false)
        {
            var commandLink = MakePopupMenuLink(commandClass);

            commandLink.BeginAGroup = beginAGroup;

            commandLinks.Add(commandLink);
        }

        private IEnumerable<string> GetFilePathsByStatus(GitChangeTreeRootNodeUnstaged rootNode, GitFileStatus status)
        {
            return GetFilePathsByStatus(rootNode.GetFileNodes(), status);
        }

        /// <summary>
        /// Keeps only nodes whose status equals the given one exactly and yields their Text values;
        /// LINQ evaluates this lazily on each enumeration.
        /// </summary>
        private IEnumerable<string> GetFilePathsByStatus(IEnumerable<GitChangeTreeFileNode> fileNodes, GitFileStatus status)
        {
            return fileNodes.Where(file => file.FileStatus == status).Select(file => file.Text);
        }

        /// <summary>
        /// Maps each node to its Text, which this builder uses as the file path.
        /// </summary>
        private IEnumerable<string> GetFilePathsFromFileNodes(IEnumerable<GitChangeTreeFileNode> nodes)
        {
            return nodes.Select(node => node.Text);
        }
    }
}
