/*
 * Development command that turns every registered RuleFunction into a function description and
 * serializes the collected LocFunctions to a chosen XML file.
 */
using System.Linq;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	class CommandDebugWriteFunctionLocalizationXml : DevCommandBase
	{
		public CommandDebugWriteFunctionLocalizationXml()
		{
			Category = "Development";
			Name = nameof(CommandDebugWriteFunctionLocalizationXml);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localization.Localizable.Strings.WriteLocalizationFileForBuiltinFunctions,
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
			// A cancelled or blank choice returns before any function is read.
			var outputXml = GetFileToWrite(Localizable.Strings.XMLOutputFile, FileType.LorlaviaXml, xmlOutputFile);
			if (string.IsNullOrWhiteSpace(outputXml))
				return;

			try
			{
				var functions = new LocFunctions();
				// Descriptions are added in the order the registry enumerates them; function kinds
				// other than RuleFunction are skipped.
				foreach (var rf in JaldaLinContext.Functions.Functions.OfType<RulesEngine.RuleFunction>())
					functions.Add(rf.CreateFunctionDesc());
				XmlConverter.ClassObjectToXmlFile(functions, outputXml);
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
