/*
 * Wizard page for the EDI parser options; it only supplies EdiParserOptionsControlWPF as its
 * editor control and inherits the rest from the base page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
       ImageName = "XmlPage",
       Title = "EDI Parser",
       Tooltip = "Specify EDI Source Information")]
	public class WizardPageEdiParserWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof(EdiParserOptionsControlWPF); }
		}
	}
}
