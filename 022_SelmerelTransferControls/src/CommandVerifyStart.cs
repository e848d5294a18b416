using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Verifies the selected document's object in the verification pane.
    /// </summary>
    public class CommandVerifyStart : CommandBase
    {
        public CommandVerifyStart()
        {
            Category = "Verification";
            Name = "Verify";
            Descriptor = Localizable.Commands.CommandVerifyStart;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Verify16);
        }

        protected bool IsPushdown { get; set; }

        public override bool Enabled => IdeManager.Instance.SelectedDocument is ISupportsVerify;

        protected override void Perform()
        {
            if (IdeManager.Instance.SelectedDocument is ISupportsVerify supportsVerify && supportsVerify.VerifyObject is not null)
            {
                Verifier.RunVerify(supportsVerify.VerifyObject,
                    IdeManager.Instance.SelectedDocument.Text,
                    isValidationMessage: true,
                    isPushdownVerification: IsPushdown);
            }
        }
    }
}
