/*
 * Wizard page that hosts the options editor for foreign key detection, with nothing beyond the
 * editor type overridden.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModel", Title = "Detect Foreign Key Options", Tooltip = "Detect Foreign Key Options.")]
	public class WizardPageDetectForeignKeyOptionsWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DetectForeignKeyOptionsControlWPF);
	}
}
