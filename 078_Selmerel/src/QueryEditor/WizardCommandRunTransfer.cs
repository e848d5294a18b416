namespace Selmerel.QueryEditor
{
	/// <summary>
	/// Wizard command to run the Wizard setting.
	/// </summary>
	public class WizardCommandRunTransfer : WizardCommandBase
	{
		/// <summary>
		/// Initializes a new instance of the WizardCommandRunTransfer class.
		/// </summary>
		public WizardCommandRunTransfer() : base()
		{
			// The command name differs from the class name.
			Name = "RunSetting";
            Descriptor = Localization.Localizable.Commands.WizardCommandRunTransfer;
            MenuImage = ToolbarImage = WindowsControls.IconManager.GetImage(Localization.Localizable.Images.Run16);
		}

		/// <summary>
		/// Performs the action.
		/// </summary>
		protected override void Perform()
        {
        }
    }
}
