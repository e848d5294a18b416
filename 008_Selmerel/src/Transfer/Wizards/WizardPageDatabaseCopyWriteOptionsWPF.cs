/*
 * Wizard page that hosts the database copy write options editor; it overrides only the editor type
 * and leaves navigation to the flow page base.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModel", Title = "Copy Options", Tooltip = "Destination Database.")]
	public class WizardPageDatabaseCopyWriteOptionsWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DatabaseCopyWriteOptionsControlWPF);
	}
}
