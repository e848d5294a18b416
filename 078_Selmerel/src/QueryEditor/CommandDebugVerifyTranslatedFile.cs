/*
 * Development command that asks for a translated XLIFF input file and, once a file is chosen,
 * creates a Translator.
 */
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Localization.Translation;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
	class CommandDebugVerifyTranslatedFile : DevCommandBase
	{
		public CommandDebugVerifyTranslatedFile()
		{
			Category = "Development";
			Name = nameof(CommandDebugVerifyTranslatedFile);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.VerifyTranslatedFile,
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
			var translatedInputFile = GetFileToRead("Translated Input File", FileType.Xliff, "TranslatedInputFile");
			// A cancelled or blank choice ends the command before the Translator is created.
			if (string.IsNullOrWhiteSpace(translatedInputFile))
				return;

			var translator = new Translator();
		}
	}
}
