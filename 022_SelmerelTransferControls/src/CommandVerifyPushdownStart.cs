/*
 * Provides the pushdown variant of the start-verification command: it reuses CommandVerifyStart
 * with IsPushdown set, and is enabled only when the base command is enabled and the selected
 * document implements ISupportsPushdown.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class CommandVerifyPushdownStart : CommandVerifyStart
    {
        public CommandVerifyPushdownStart()
        {
            Category = "Verification";
            Name = "VerifyPushdown";
            Descriptor = Localizable.Commands.WizardCommandVerifyPushDown;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.VerifyPushdown16);
            IsPushdown = true;
        }

        public override bool Enabled => base.Enabled && IdeManager.Instance.SelectedDocument is ISupportsPushdown;
    }
}
