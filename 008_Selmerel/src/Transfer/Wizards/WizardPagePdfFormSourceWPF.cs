/*
 * Wizard page for a PDF form source. CanMoveNext builds the item's layout from the designer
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
	[PageProperties("Pdf Form Source Properties")]
	public class WizardPagePdfFormSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(PdfFormControlSourceWPF);

		private DataflowItemDataSourcePdfForm dataflowItemDataSourcePdfForm => (DataflowItemDataSourcePdfForm)ItemData;

		public override bool CanMoveNext
		{
			get
			{
				try
				{
					dataflowItemDataSourcePdfForm.BuildLayout(DesignerContext);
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
