/*
 * A command that saves the current server profile through the profile control. It runs
 * asynchronously, and any failure goes to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerProfilesCommandSave : ServerProfileCommandBase
    {
        public ServerProfilesCommandSave()
        {
            Descriptor = Localizable.Commands.ServerProfilesCommandSave;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Save16_Image);
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // The same rule as remove: the command is off with no current profile, for the
                // profile with the localized default name, and while the server is down. The null
                // check comes first, so Name is never read on a null profile.
                return 
                    ServerProfilesControl.CurrentProfile != null 
                    && ServerProfilesControl.CurrentProfile.Name != Localizable.Strings.DefaultServerProfileName
                    && !IsServerDown();
            }
        }

        protected override async Task PerformAsync()
        {
            try
            {
                await ServerProfilesControl.SaveProfileAsync();
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
