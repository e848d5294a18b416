/*
 * Toolbar button in the Resources group that changes the permission of resources in the role
 * resource editor. Each click builds an EditRoleResourceTogglePermission over the editor and calls
 * ChangePermission. Any exception is passed to the server exception handler rather than escaping
 * the click.
 */
using System;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarRoleResourceCommandChangePermission : WPFBarButtonCommand
    {
        public ToolbarRoleResourceCommandChangePermission(EditRoleResourceControlWPF editRoleResource) : base(
            "Resources", Localizable.Strings.AddParameter, Localizable.Menu.Go)
        {
            Text = Localizable.Menu.ChangePermission;
            Image = IconManager.GetImage(Localizable.Images.ChangePermission16);
            Click += ToolbarButtonAddParam;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.ChangePermission;

            EditRoleResource = editRoleResource;
        }

        EditRoleResourceControlWPF EditRoleResource { get; }

        private void ToolbarButtonAddParam(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            try
            {
                // A fresh toggle object per click means it works on the editor's state at the time
                // of that click.
                var togglePermission = new EditRoleResourceTogglePermission(EditRoleResource);
                togglePermission.ChangePermission();          
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
