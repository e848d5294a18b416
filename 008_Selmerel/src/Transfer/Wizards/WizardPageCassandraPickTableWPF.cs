/*
 * Wizard page where the user picks the Cassandra source table. CanMoveNext blocks advancing until
 * a table name is set and the partition settings in ReaderOptions agree, and shows a message for
 * whichever check fails.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using PageCassandraPickTableControlWPF = Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.NoSql.CassandraPickTableControlWPF;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Cassandra", Title = "Cassandra Pick Source Table",
					Tooltip = "Cassandra Pick Source Table")]
	public class WizardPageCassandraPickTableWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof (PageCassandraPickTableControlWPF); }
		}
		
		public override bool CanMoveNext
		{
			get
			{
				var source = (DataflowItemDataSourceCassandra) ItemData;
				
				if (string.IsNullOrEmpty(source.TableName))
				{
					InfoBoxWPF.Show(Messages.YouMustSelectATable.Text);
					return false;
				}

				if (!VerifyPartition(source.ReaderOptions))
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// When partitioning is on, N partitions need N−1 split key values: for PartitionCount 4
		/// the list must hold exactly 3 entries. The hint that states the required count is
		/// appended only when PartitionCount is above 1.
		/// </summary>
		bool VerifyPartition(DbReaderOptions Options)
		{
			if (Options.PartitionTable && Options.PartitionKeyValues.Count != (Options.PartitionCount - 1))
			{
				InfoBoxWPF.ShowValidation(Window.GetWindow(this),
					string.Format(Messages.ThereIsAMismatchBetweenNumberOfPartitionsAndTheNumberOfSpecifiedKeyValues.Text) +
					(Options.PartitionCount > 1
						? string.Format(Messages.ThereMustBeExactlyP0ValuesInTheKeyValueList_PleaseCheckAndTryAgain.Text, Options.PartitionCount - 1)
						: ""));
				return false;
			}

			return true;
		}
	}
}
