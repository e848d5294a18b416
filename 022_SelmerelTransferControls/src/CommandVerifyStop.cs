/*
 * Provides the command that stops a running verification, found through the docked "VerifyOutput"
 * window whose inner control both reports whether verification is running and performs the stop.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class CommandVerifyStop : CommandBase
    {
        public CommandVerifyStop()
        {
            Category = "Verification";
            Descriptor = Localizable.Commands.CommandVerifyStop;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Stop16);
        }

        public override bool Enabled
        {
            get
            {
                // If the IDE has no such window the lookup yields null, which keeps the command
                // disabled rather than throwing.
                var ctl = (VerificationMessagesControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput");

                return ctl != null && ctl.IsVerificationRunning;
            }
        }

        protected override void Perform()
        {
            var ctl = (VerificationMessagesControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput");
            // Stopping is handed to the same control whose IsVerificationRunning flag gates
            // Enabled.
            ctl.Stop();
        }
    }
}
