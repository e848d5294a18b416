/*
 * Wizard page for the CQL where clause that filters Cassandra source table rows; it only supplies
 * PageFileCassandraCqlWhereWPF as its editor control and inherits everything else.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.SQL_Query;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "Where Clause", ImageName = "WhereClausePage", Tooltip = "Specify the CQL where clause to filter source table data.")]
	public class WizardPageCassandraCqlWhereWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
		{
			get { return typeof (PageFileCassandraCqlWhereWPF); }
		}
	}
}
