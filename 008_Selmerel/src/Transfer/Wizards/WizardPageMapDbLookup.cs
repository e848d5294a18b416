/*
 * Database lookup map page whose editor control type, reported to WizardPageFlowBase, is
 * DatabaseLookupControl; it shares its title with the DimLookupControl page.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Database Lookup Map Properties",
		Tooltip = "Database Lookup Map Properties")]
	public class WizardPageMapDbLookup : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (DatabaseLookupControl); }
		}
	}
}
