/*
 * Wizard page for building EDI messages; it only supplies EdiBuilderOptionsControlWPF as its
 * editor control and inherits all navigation and validation from WizardPageFlowBaseWPF.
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
       Title = "EDI Builder",
       Tooltip = "Specify Information to Build EDI Messages")]
	public class WizardPageEdiBuilderWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof(EdiBuilderOptionsControlWPF); }
		}
	}
}
