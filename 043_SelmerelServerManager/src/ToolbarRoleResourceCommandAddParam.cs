/*
 * Toolbar button in the Resources group that starts adding a parameter to a resource in the role
 * resource editor. Each click creates an EditRoleResourceClickManager over the editor and calls
 * AddParameter, which works on the first selected row. Exceptions go to the server exception
 * handler.
 */
using System;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ToolbarRoleResourceCommandAddParam : WPFBarButtonCommand
    {
        public ToolbarRoleResourceCommandAddParam(EditRoleResourceControlWPF editRoleResource) : base("Resources",
            Localizable.Strings.AddParameter, Localizable.Menu.Go)
        {
            Text = Localizable.Menu.AddParameter;
            Image = IconManager.GetImage(Localizable.Images.addParameter);
            Click += ToolbarButtonAddParam;
            ToolTipEnabled = true;
            ToolTipText = Localizable.Menu.AddParameter;
            
            EditRoleResource = editRoleResource;
        }

        EditRoleResourceControlWPF EditRoleResource { get; }

        /// <summary>
        /// No state is kept between clicks, so each click reads the editor's selection as it is at
        /// that moment.
        /// </summary>
        private void ToolbarButtonAddParam(object sender, SelmerelBarCommandLinkEventArgs e)
        {
            try
            {
                var addParam = new EditRoleResourceClickManager(EditRoleResource);
                addParam.AddParameter();
            }
            catch (Exception ex)
            {
                ServerCommandBase.HandleServerException(ex);
            }
        }
    }
}
