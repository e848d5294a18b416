/*
 * Declares the Session command category and a new-session command that is always enabled. The
 * command uses the missing-icon image for both its toolbar and its menu.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class SessionCommandBase : CommandBaseWPF
    {
        public SessionCommandBase()
        {
            Category = "Session";
        }
    }

    public class SessionCommandNew : SessionCommandBase
    {
        public SessionCommandNew()
        {
            Name = "NewSession";
            Descriptor = Commands.SessionCommandNew;
            var media = IconManager.MissingIconImage;
            ToolbarImage = media;
            MenuImage = media;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
        }
    }
}
