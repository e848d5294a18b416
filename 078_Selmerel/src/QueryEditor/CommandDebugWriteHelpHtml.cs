/*
 * Reads a function XML file and transforms each RuleFunction element with the embedded
 * functions.xslt stylesheet. It writes one .htm file per function into c:\help, named after the
 * element's Display child, and reports completion or the first error in a message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	class CommandDebugWriteHelpHtml : DevCommandBase
	{
		public CommandDebugWriteHelpHtml()
		{
			Category = "Development";
			Name = nameof(CommandDebugWriteHelpHtml);
			Descriptor = new LocalizableCommand
			{
				MenuItemText = Localizable.Strings.WriteBuiltinFunctionHelpHTMLFiles,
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
			var xmlFunctionsFile = GetFileToRead("XML Input File", FileType.LorlaviaXml, "XmlFunctionHelpFile");
			if (string.IsNullOrWhiteSpace(xmlFunctionsFile))
				return;

			// Fixed output folder. XmlTextWriter does not create folders, so a missing folder
			// fails at the first file.
			string targetDir = @"c:\help";

			try
			{
				// The resource name is built from this class's namespace, so the stylesheet must
				// be embedded as Selmerel.QueryEditor.XmlEditorFiles.functions.xslt.
				string templateFile = GetType().Namespace + ".XmlEditorFiles.functions.xslt";

				XmlReader xr = new XmlTextReader(CPStreamReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream(templateFile)));
				XslCompiledTransform xslTransform = new XslCompiledTransform();
				xslTransform.Load(xr);

				XPathDocument xp = new XPathDocument(xmlFunctionsFile);
				// //RuleFunction matches these elements at any depth in the document.
				XPathNodeIterator iter = xp.CreateNavigator().Select("//RuleFunction");

				while (iter.MoveNext())
				{
					// Without a Display child the name is null, and the file name becomes just
					// ".htm".
					string functionName = iter.Current.SelectSingleNode("Display")?.Value;
					// Each element's outer XML is parsed again as its own document, so the
					// stylesheet sees a single function as the root.
					XPathDocument xpIn = new XPathDocument(new StringReader(iter.Current.OuterXml));

					// A null encoding makes XmlTextWriter write UTF-8.
					XmlTextWriter output = new XmlTextWriter(FilePath.Combine(targetDir, functionName + ".htm"), null);

					xslTransform.Transform(xpIn, null, output);
					output.Close();
				}

				// This message appears only after every element was written; the first failure
				// stops the loop and shows the error.
				InfoBoxWPF.ShowMessage("HTML Generation Completed.");
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
