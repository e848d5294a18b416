/*
 * Wizard page for SQL lookup conditions, adding nothing to WizardPageFlowBase except naming
 * LookupConditionsControl as the editor control type.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "SQL Lookup Conditions",
		Tooltip = "SQL Lookup Conditions")]
	public class WizardPageLookupConditions : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (LookupConditionsControl); }
		}
	}
}
