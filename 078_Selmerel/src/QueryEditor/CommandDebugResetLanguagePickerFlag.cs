/*
 * Development command that stores the text "False" as the user-context default for
 * LanguagePickerDisabled and then confirms this with a message.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Core.Localization;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	internal class CommandDebugResetLanguagePickerFlag : DevCommandBase
	{
		public CommandDebugResetLanguagePickerFlag()
		{
			Category = "Development";
			Name = nameof(CommandDebugResetLanguagePickerFlag);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = "Reset Language Picker (Don't show again) Flag",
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
				// The value is stored as a string, not a boolean. The confirmation appears only if
				// the deposit does not throw; otherwise the error box is shown.
				JaldaLinContext.Client.UserContext.DepositDefault("LanguagePickerDisabled", "False");
				InfoBoxWPF.ShowMessage(Localizable.Messages.LanguagePickerDontShowAgainFlagIsResetToFalse.Text);
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
