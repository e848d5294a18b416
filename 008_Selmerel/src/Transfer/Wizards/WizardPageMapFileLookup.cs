/*
 * File lookup map page edited through FileLookupControl that blocks moving forward, with a
 * validation message, while the item's lookup file type is still Unknown.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Properties16", Title = "File Lookup Map Properties",
		Tooltip = "File Lookup Map Properties")]
	public class WizardPageMapFileLookup : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (FileLookupControl); }
		}

		public override bool CanMoveNext
		{
			get
			{
				if(((Dataflow.DataflowItemDataFileLookupMap) ItemData).LookupFileType == Dataflow.LookupFileType.Unknown)
				{
					InfoBox.ShowValidation(Localizable.Messages.PleaseSelectAFileType.Text);
					return false;
				}
				// Any known file type allows the step without consulting the base CanMoveNext.
				return true;
			}
		}
	}
}
