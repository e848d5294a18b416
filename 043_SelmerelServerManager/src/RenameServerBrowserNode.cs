/*
 * Renames a role node in a tree view. It checks that no sibling already shows the trimmed new
 * name, saves the renamed role to the current server and updates the node, then swaps the old role
 * name for the new one in each user under the grandparent's users node. CanRename refuses roles
 * named "ROOT".
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Linq;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class RenameServerBrowserNode
    {
        internal bool CanRename(TreeNode node)
        {
            return node is TreeSubNodeRoles && ((Role)node.Tag).Name != "ROOT";
        }

        internal void Rename(string newName, TreeNode node)
        {
            // Trimming before the duplicate check makes "Admin " collide with "Admin".
            var name = newName.Trim();

            // Runs before any change, so a duplicate leaves role and node untouched; the node
            // itself is also compared, so reusing its current text throws.
            ThrowIfExist(node, name);

            var role = (Role)node.Tag;
            // RefreshDependents matches users' role entries against this old name.
            var oldName = role.Name;
            role.Name = name;

            JaldaLinContext.Client.Servers.Current.SaveRole(role);
            EditResourceWindowNotifier.RoleRemoved(role);

            node.Tag = role;
            node.Text = name;

            RefreshDependents(oldName, node);
        }

        private void RefreshDependents(string oldName, TreeNode node)
        {
            // The new name is read back from the node, so Rename must set Text before calling
            // this.
            var newName = node.Text;
            var parent = node.Parent;
            if (parent == null) return;

            var grandParent = parent.Parent;
            if (grandParent == null) return;

            // If the roles node has no parent, or that node has no users node, users are left
            // unchanged.
            var userNodes = grandParent.Nodes.OfType<TreeNodeUsers>().FirstOrDefault();
            if (userNodes == null) return;

            userNodes.Nodes.OfType<TreeSubNodeUsers>().ForEach(uNode =>
            {
                var user = (User)uNode.Tag;
                var roles = user.GetRoles();
                var shouldSetRole = false;
                // Every matching entry is replaced, e.g. {"a","old"} becomes {"a","new"}; SetRoles
                // runs only when something changed.
                for (int i = 0; i < roles.Length; i++)
                {
                    if (roles[i] == oldName)
                    {
                        shouldSetRole = true;
                        roles[i] = newName;
                    }
                }

                if (shouldSetRole)
                {
                    user.SetRoles(roles);
                }
            });
        }

        private void ThrowIfExist(TreeNode node, string newName)
        {
            // Compares displayed text exactly, so case differences count as distinct.
            if (node.Parent.Nodes.OfType<TreeNode>().Any(child => child.Text == newName))
            {
                throw new ServerException(Localizable.Strings.ARoleWithSameNameExists);
            }
        }
    }
}
