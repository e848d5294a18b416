/*
 * Collects every type returned for PagePropertiesAttribute, records its full name with the
 * attribute's title and tooltip, and serializes that list to an XML file the user picks. A blank
 * path from the prompt ends the command, and any exception is shown in an error box.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	/*===============================================================================================
	* CLASS COMMAND DEBUG WRITE WIZARD PAGE PROPERTIES LOCALIZATION XML
	*==============================================================================================*/
	internal class CommandDebugWriteWizardPagePropertiesLocalizationXml : DevCommandBase
	{
		public CommandDebugWriteWizardPagePropertiesLocalizationXml()
		{
			Category              = "Development";
			Name                  = "WriteWizardLocalizationXml";
			Descriptor            = new LocalizableCommand {MenuItemText = Localizable.Strings.WriteLocalizationFileForWizardPages};

			ImageSource image     = IconManager.MissingIconImage;
			object      imageWpf  = image;
			MenuImage             = image;
			ToolbarImage          = imageWpf;
		}

		public override bool Enabled => true;

		protected override void Perform()
		{
			string filePath = GetFileToWrite(Localizable.Strings.XMLOutputFile, FileType.Xml, Localizable.Strings.xmlOutputFile);
			if (string.IsNullOrWhiteSpace(filePath))
				return;

			try
			{
				LocWizardPages pages = new();

				foreach (Type type in Localizable.GetTypesWith<PagePropertiesAttribute>(false))
				{
					LocWizardPageDesc desc = new() { Name = type.FullName };
					// Takes the first non-inherited instance; a type without one is left out, so
					// the file can hold fewer entries than types scanned.
					PagePropertiesAttribute att = (PagePropertiesAttribute)type.GetCustomAttributes(typeof(PagePropertiesAttribute), false).FirstOrDefault();
					if (att != null)
					{
						desc.Title   = att.Title;
						desc.Tooltip = att.Tooltip;
						pages.Add(desc);
					}
				}

				// Runs only after the loop completes, so an exception during the scan means no
				// file is written.
				XmlConverter.ClassObjectToXmlFile(pages, filePath);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
