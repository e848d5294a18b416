/*
 * Blocks leaving the incremental write options page until the item data, read as
 * DataflowItemDataCdcHash, has at least one key field, an output port type other than None, and a
 * non-empty file path.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "PickTablePage", Title = "Incremental Write Options", Tooltip = "Incremental Write Options.")]
        public class WizardPageCdcOptionsWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(PageCdcOptionsWPF);

			/// <summary>
			/// Gets whether control is allowed to move to next pane
			/// </summary>
			public override bool CanMoveNext
			{
				get
				{
					// A direct cast, so item data of any other type throws InvalidCastException
					// instead of returning false.
					var wizardControl = (DataflowItemDataCdcHash)ItemData;

					// Checks run in this order and stop at the first failure, so each attempt
					// shows one message; for example, zero key fields reports only that message
					// even if the path is also empty.
					if (wizardControl.KeyFieldNames.Count < 1)
					{
						InfoBoxWPF.Show(Localizable.Messages.PleaseSelectFieldsForMatchingDatabaseRecord.Text);
						return false;
					}

					if (wizardControl.OutputPortType == WritePortType.None)
					{
						InfoBoxWPF.Show(Localizable.Messages.PleaseSelectAnOutputOption.Text);
						return false;
					}

					if (string.IsNullOrEmpty(wizardControl.FilePath))
					{
						InfoBoxWPF.Show(Localizable.Messages.InvalidFilePath.Text);
						return false;
					}

					return true;
				}
			}
	}
}
