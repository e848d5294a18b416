/*
 * Wizard page for a Dataprep source: CanMoveNext requires a resolved file path, loads the item's
 * layout from it, then defers to the base page checks.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Dataprep Properties", Tooltip = "Dataprep Properties")]
	public class WizardPageDataprepSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataprepSourceEditorWPF);

		public override bool CanMoveNext
		{
			get
			{
				// validate source
				var dataflowItemDataDataprep = ItemData as DataflowItemDataDataprep;
				// The null-conditional also covers an item that is not a Dataprep item: the path
				// reads as null, so the message shows and the page blocks.
				if (string.IsNullOrEmpty(dataflowItemDataDataprep?.FilePathResolved.UncPath))
				{
					InfoBoxWPF.Show(Messages.FilePathMustBeProvided.Text);
					return false;
				}

				dataflowItemDataDataprep.LoadLayout();

				return base.CanMoveNext;
			}
		}
	}
}
