/*
 * Wizard page that picks a source database table and its reading options, and refuses to advance
 * until the choice is usable. CanMoveNext checks in this order: the base page checks, a non-empty
 * table name, at least one column reported by the editor control, then the partition settings. It
 * stops at the first failure, showing an info box for the table and column cases and a validation
 * box for the partition case.
 */
using System;
using System.ComponentModel;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Database;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "PickTablePage", Title = "Pick Source Table and Reading Option", Tooltip = "Pick source table and specify table reading options.")]
	public class WizardPageDataFlowPickTableSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataFlowPickTableSourceControlWPF);

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
				{
					return false;
				}
				var dfItemDataDbSource = ((DataflowItemDataSourceDatabase)ItemData);
				if (string.IsNullOrEmpty(dfItemDataDbSource.DbInfo.TableInfo.Name))
				{
					InfoBoxWPF.Show(Messages.YouMustSelectATable.Text);
					return false;
				}

				if (!((DataFlowPickTableSourceControlWPF)editorControl)._ContainsFields)
				{
					InfoBoxWPF.Show(Messages.SelectedTableNotContainColumn.Text);
					return false;
				}

				var layout = dfItemDataDbSource.Layout as DbLayout;
				var options = layout.ReaderOptions;
				if (!VerifyPartition(options))
				{
					return false;
				}

				return true;
			}
		}

		private bool VerifyPartition(DbReaderOptions Options)
		{
			// With partitioning on, N partitions need N-1 key values: PartitionCount 4 needs
			// exactly 3 keys and PartitionCount 1 needs 0; the second part of the message is only
			// added when PartitionCount is above 1.
			if (Options.PartitionTable && Options.PartitionKeyValues.Count != Options.PartitionCount - 1)
			{
				InfoBoxWPF.ShowValidation($"{Messages.ThereIsAMismatchBetweenNumberOfPartitionsAndTheNumberOfSpecifiedKeyValues.Text}" +
				                          $"{(Options.PartitionCount > 1 ? string.Format(
					                              Messages.ThereMustBeExactlyP0ValuesInTheKeyValueList_PleaseCheckAndTryAgain
						                              .Text, (Options.PartitionCount - 1)) : "")}");
				return false;
			}
			return true;
		}
	}
}
