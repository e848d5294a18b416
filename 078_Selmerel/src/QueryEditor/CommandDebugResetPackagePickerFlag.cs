/*
 * Development command that stores the text "False" as the user-context default for
 * PackagePickeDisabled and then confirms this with a message.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Core.Localization;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	internal class CommandDebugResetPackagePickerFlag : DevCommandBase
	{
		public CommandDebugResetPackagePickerFlag()
		{
			Category = "Development";
			Name = nameof(CommandDebugResetPackagePickerFlag);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = "Reset Package Picker (Don't show again) Flag",
			};

            ImageSource image = IconManager.MissingIconImage;
            MenuImage = image;
            ToolbarImage = image;
		}

		public override bool Enabled
		{
			get { return true; }
		}

		protected override void Perform()
		{
			try
			{
				// The key is passed exactly as spelled here. The confirmation appears only if the
				// deposit does not throw; otherwise the error box is shown.
				JaldaLinContext.Client.UserContext.DepositDefault("PackagePickeDisabled", "False");
				InfoBoxWPF.ShowMessage(Localizable.Messages.PackagePickerDontShowAgainFlagIsResetToFalse.Text);
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
