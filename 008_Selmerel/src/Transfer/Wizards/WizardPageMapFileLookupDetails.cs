/*
 * File lookup details page edited through FileLookpupControlDetails; before Next it builds the
 * item's layout when no fields exist yet, and turns a build failure into an error box and a
 * refused step.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Properties16", Title = "File Lookup Details",
		Tooltip="Specify file path and reading options for the File Lookup")]
	public class WizardPageMapFileLookupDetails : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof(FileLookpupControlDetails); }
		}

		public override bool CanMoveNext
		{
			get
			{
				try
				{
					var item = ItemData as Dataflow.DataflowItemDataFileLookupMap;
					// Existing fields are kept as they are; other item types skip straight to the
					// base check.
					if (item != null && item.Layout.Fields.Count == 0)
					{
						item.BuildLayout(DesignerContext, LayoutBuildingModes.ForceRebuild);
					}
				}
				catch(Exception ex)
				{
					InfoBox.ShowError(this, ex);
					return false;
				}

				return base.CanMoveNext;
			}
		}
	}
}
