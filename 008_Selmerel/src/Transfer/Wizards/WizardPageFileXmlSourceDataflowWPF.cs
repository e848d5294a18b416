/*
 * Dataflow variant of the XML source file page: it adds no members and inherits everything from
 * WizardPageFileXmlSourceWPF, differing only in the image, title and tooltip set by its attribute.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.IO;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "XmlPage", Title = "Source XML File",
		Tooltip = "Specify your source file. " +
		"Either pick an existing file to override by clicking on the “Open” button to locate an XML file you want to use as your source file or write down the path of a new file.")]
	public class WizardPageFileXmlSourceDataflowWPF : WizardPageFileXmlSourceWPF
	{
	}
}
