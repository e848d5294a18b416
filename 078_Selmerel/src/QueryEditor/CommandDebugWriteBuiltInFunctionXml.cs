/*
 * Development command that writes every RuleFunction among the registered functions to a chosen
 * XML file, wrapped in a LorlaviaFunctions object.
 */
using System.Linq;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor
{
	class CommandDebugWriteBuiltInFunctionXml : DevCommandBase
	{
		public CommandDebugWriteBuiltInFunctionXml()
		{
			Category = "Development";
			Name = nameof(CommandDebugWriteBuiltInFunctionXml);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.WriteBuiltinFunctionXml,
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
			var outputXml = GetFileToWrite("XML Output File", FileType.LorlaviaXml, xmlOutputFile);
			// The picker runs outside the try, so only errors from gathering and writing reach the
			// error box.
			if (string.IsNullOrWhiteSpace(outputXml))
				return;

			try
			{
				// OfType keeps only RuleFunction entries and skips other function kinds; ToList
				// gives the serializer a concrete list.
				var functions = JaldaLinContext.Functions.Functions.OfType<RuleFunction>().ToList();
				XmlConverter.ClassObjectToXmlFile(new LorlaviaFunctions {Functions = functions,}, outputXml);
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
