/*
 * Properties page that shows a parameter property grid. Item data that provides a property editor
 * decides whether the wizard may continue; any other item data lets the wizard continue.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Options16", Title = "Properties", Tooltip = "Properties")]
	public class WizardPagePropertyGrid2 : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(ParameterPropertyGrid);

		public override bool CanMoveNext => !(ItemData is IPropertyEditorProvider provider) || provider.CanMoveNext();
	}
}
