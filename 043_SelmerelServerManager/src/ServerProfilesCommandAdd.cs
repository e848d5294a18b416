/*
 * A command that adds a server profile through the profile control. It is enabled only while the
 * server is reachable and runs asynchronously, and any failure goes to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerProfilesCommandAdd : ServerProfileCommandBase
    {
        public ServerProfilesCommandAdd()
        {
            Descriptor = Localizable.Commands.ServerProfilesCommandAdd;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.AddNewServerProfile);
            IsAsync = true;
        }

        /// <summary>
        /// Unlike remove and save, adding needs no current profile, only a reachable server.
        /// </summary>
        public override bool Enabled => !IsServerDown();

        protected override async Task PerformAsync()
        {
            try
            {
                await ServerProfilesControl.AddProfile();
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
