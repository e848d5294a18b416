/*
 * Wizard page for list lookup map properties, giving WizardPageFlowBase ListLookupControl as its
 * editor control type and adding nothing else.
 */
using System;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Properties16", Title = "List Lookup Map Properties",
		Tooltip = "List Lookup Map Properties")]
	public class WizardPageMapCodeLookup : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (ListLookupControl); }
		}
	}
}
