/*
 * Wizard page for a PDF form destination. CanMoveNext builds the item's layout from the designer
 * context each time it is asked. Any error from that build is shown and blocks advancing, and the
 * base page checks are not consulted.
 */
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destinations;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties("Pdf Form Destination Properties")]
	public class WizardPagePdfFormDestWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(PdfFormControlDestWPF);

		private DataflowItemDataDestPdfForm dataflowItemDataDestPdfForm => (DataflowItemDataDestPdfForm)ItemData;

		public override bool CanMoveNext
		{
			get
			{
				try
				{
					dataflowItemDataDestPdfForm.BuildLayout(DesignerContext);
				}
				catch (Exception exception)
				{
					InfoBoxWPF.ShowError(this, exception);
					return false;
				}

				return true;
			}
		}
	}
}
