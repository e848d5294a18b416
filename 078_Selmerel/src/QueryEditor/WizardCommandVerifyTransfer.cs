using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Wizard command to verify the contents of a Wizard setting.
	/// </summary>
	public class WizardCommandVerifyTransfer : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WizardCommandVerifyTransfer class.
		/// </summary>
		public WizardCommandVerifyTransfer() : base()
		{
			Name = "VerifyTransfer";
            Descriptor = Localization.Localizable.Commands.WizardCommandVerifyTransfer;
            MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.Verify16);
		}

		/// <summary>
		/// Performs the action.
		/// </summary>
		protected override void Perform()
        {
            // A direct cast, so this relies on Enabled having confirmed a transfer document.
            var setting = ((DocumentWindowTransfer)IdeManager.SelectedDocument).Setting;
            if (setting == null)
                return;
            // The "VerifyOutput" dockable window is created lazily. Later runs reuse the same
            // control.
            var control = (VerificationMessagesControl)IdeManager.GetDockableWindowInnerControl("VerifyOutput");
            if (control == null)
            {
                control = new VerificationMessagesControl();
                IdeManager.SetDockableWindowInnerControl("VerifyOutput", control);
            }
            control.Verify(o: setting, name: setting.Name);
            // Activated after verification, so results are already in place when the window
            // appears.
            IdeManager.ActivateDockableWindow("VerifyOutput", false);
        }
    }
}
