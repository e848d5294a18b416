/*
 * Wizard page for primary key detection options that lets the options control decide whether the
 * wizard may continue; when the forms control is missing or of another type, moving forward is
 * refused.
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
	[PageProperties(ImageName = "DataModel", Title = "Detect Primary Key Options", Tooltip = "Detect Primary Key Options.")]
	public class WizardPageDetectPrimaryKeyOptionsWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DetectPrimaryKeyOptionsControlWPF);

		public override bool CanMoveNext => (formsControl as DetectPrimaryKeyOptionsControlWPF)?.CanMoveNext ?? false;
	}
}
