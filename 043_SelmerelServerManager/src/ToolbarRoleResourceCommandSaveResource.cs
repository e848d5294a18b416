/*
 * Save button for the role resource editor. Each click creates an EditRoleResourceClickManager and
 * calls SaveRole, which asks a yes/no question naming the role. Only on Yes does it copy the
 * edited resources onto the role and save it to the current server. Any exception, including one
 * raised during the save, goes to HandleServerException.
 */
using System;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarRoleResourceCommandSaveResource : WPFBarButtonCommand
    {
        public ToolbarRoleResourceCommandSaveResource(EditRoleResourceControlWPF editRoleResource) : base("Resources",
            Localizable.Strings.SavePerm, Localizable.Menu.Go)
        {
            Text = Localizable.Menu.Save;
            Image = IconManager.GetImage(Localizable.Images.SavePerm);
            Click += ToolbarButtonSaveAccessGrid_Click;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.Save;

            EditRoleResource = editRoleResource;
        }

        EditRoleResourceControlWPF EditRoleResource { get; }

        private void ToolbarButtonSaveAccessGrid_Click(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            try
            {
                var save = new EditRoleResourceClickManager(EditRoleResource);
                save.SaveRole();
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
