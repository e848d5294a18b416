/*
 * Wizard page for choosing data model entities that leaves the next-step decision to the selection
 * control. When the forms control is missing or of another type, moving forward is refused.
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
	[PageProperties( ImageName = "DataModel", Title = "Entity Selection", Tooltip = "Entity Selection")]
	public class WizardPageDataModelEntitySelectionWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelEntitySelectionControlWPF);

		public override bool CanMoveNext => (formsControl as DataModelEntitySelectionControlWPF)?.CanMoveNext ?? false;
	}
}
