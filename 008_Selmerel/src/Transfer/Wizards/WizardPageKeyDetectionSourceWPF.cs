/*
 * Wizard page for the source data model used in key detection. The source control decides whether
 * the wizard may move on, and a missing or different control refuses the move.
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
	[PageProperties(ImageName = "DataModel", Title = "Source Data Model", Tooltip = "Source Data Model Path.")]
	public class WizardPageKeyDetectionSourceWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelKeyDetectionSourceWPF);

		public override bool CanMoveNext => (formsControl as DataModelKeyDetectionSourceWPF)?.CanMoveNext ?? false;
	}
}
