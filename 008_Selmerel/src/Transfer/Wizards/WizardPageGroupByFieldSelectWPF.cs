/*
 * Wizard page for choosing aggregate group-by fields. It hands both navigation checks to its
 * editor control and refuses either move when that control is missing or of another type.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

using Selmerel.DataTransfer.Wizards;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Aggregate Group By", Tooltip = "Aggregate Group By")]
	public class WizardPageGroupByFieldSelectWPF : WizardPageFlowBaseWPF
	{
		private AggregateGroupByEditorControlWPF SortEditorControl => editorControl as AggregateGroupByEditorControlWPF;
		protected override Type EditorControlType => typeof(AggregateGroupByEditorControlWPF);

		public override bool CanMoveNext => SortEditorControl?.CanMoveNext == true;

		public override bool CanMoveBack => SortEditorControl?.CanMoveBack == true;

		/// <summary>
		/// Passes each new designer context on to the editor; if no editor exists yet, the value is
		/// not passed on here.
		/// </summary>
		protected override void OnDesignerContextChanged()
		{
			if (SortEditorControl != null)
				SortEditorControl.DesignerContext = DesignerContext;
		}
	}
}
