/*
 * Development command that builds the localization data for enums with EnumLocBuilder and
 * serializes it to a chosen XML file.
 */
using System;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	class CommandDebugWriteEnumLocalizationXml : DevCommandBase
	{
		public CommandDebugWriteEnumLocalizationXml()
		{
			Category = "Development";
			Name = nameof(CommandDebugWriteEnumLocalizationXml);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.WriteLocalizationFileForEnums,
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
			// The prompt text is localized. The picker runs outside the try, so only build and
			// write errors reach the error box.
			var outputXml = GetFileToWrite(Localizable.Strings.XMLOutputFile, FileType.LorlaviaXml, xmlOutputFile);
			if (string.IsNullOrWhiteSpace(outputXml))
				return;

			try
			{
				var enumLoc = EnumLocBuilder.Build();
				XmlConverter.ClassObjectToXmlFile(enumLoc, outputXml);
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
