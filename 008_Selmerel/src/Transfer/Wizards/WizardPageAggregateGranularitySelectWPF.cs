/*
 * Wizard page for the aggregate granularity editor that lets the user move forward only when the
 * editor reports its layout as valid.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Selmerel.DataTransfer.Wizards;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModelPage", Title = "Entity Properties", Tooltip = "Set general properties for data model entity table info")]
	public class WizardPageAggregateGranularitySelectWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(AggregateGranularitySelectControlWPF);
		public override bool CanMoveNext
		{
			get
			{
				if (((AggregateGranularitySelectControlWPF)editorControl).IsLayoutOk(out var errors))
				{
					return true;
				}

				// The collected errors are joined with a newline delimiter, so each error can show
				// on its own line in a single error box.
				InfoBoxWPF.ShowError(errors.ToDelimitedPath("\n"));
				return false;
			}
		}
	}
}
