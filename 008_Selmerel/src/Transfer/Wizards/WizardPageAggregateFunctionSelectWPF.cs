/*
 * Wizard page that hosts the aggregate function editor and decides whether the wizard may leave
 * it. In both directions it first has the editor update its current instance, so the user's edits
 * are applied before the page is left. Moving forward also needs at least one field chosen for
 * aggregation, with a message box when none is, and needs the editor's own check of the applied
 * functions to pass.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Selmerel.DataTransfer.Wizards;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Aggregate Function Properties", Tooltip = "Aggregate Function Properties")]
	public class WizardPageAggregateFunctionSelectWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(AggregateFunctionSelectEditorControlWPF);

		public override bool CanMoveNext
		{
			get
			{
				var aggregateFunctionSelectControl = editorControl as AggregateFunctionSelectEditorControlWPF;
				aggregateFunctionSelectControl.UpdateCurrentInstance();
				if (!aggregateFunctionSelectControl.IsAggregateFieldSelected())
				{
					MessageBoxWPF.Show(Messages.PleaseSelectAtleastOneFieldForAggregation.Text);
					return false;
				}

				// This page shows no message of its own when this check fails; it only blocks the
				// move.
				if (!aggregateFunctionSelectControl.RightFunctionsApplied())
				{
					return false;
				}

				return true;
			}
		}
		public override bool CanMoveBack
		{
			get
			{
				var aggregateFunctionSelectControl = editorControl as AggregateFunctionSelectEditorControlWPF;
				// Going back is never blocked, but the current instance is still updated so edits
				// made here are kept.
				aggregateFunctionSelectControl.UpdateCurrentInstance();

				return true;
			}
		}
	}
}
