/*
 * A command that removes the current server profile through the profile control. It runs
 * asynchronously, and any failure goes to HandleServerException.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerProfilesCommandRemove : ServerProfileCommandBase
    {
        public ServerProfilesCommandRemove()
        {
            Descriptor = Localizable.Commands.ServerProfilesCommandRemove;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove);
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // The default profile can never be removed: the command is off when no profile is
                // current, when the current one has the localized default name, or when the server
                // is down. The checks short-circuit, so Name is read only after the null check.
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
                await ServerProfilesControl.RemoveProfile();
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
