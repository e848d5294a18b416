/*
 * Wizard page for choosing the data vault connection in the information vault wizard. Moving
 * forward first copies the control's selection into the item data. It then needs both database and
 * model info to be present and at least one entity to be selected as a fact.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Linq;

using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.DataModel.DataVault;
using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModel", Title = "Select Data Vault",
		Tooltip = "Aggregate Function Properties")]
	public class WizardPageDataModelInformationVaultConnectionWPF : WizardPageFlowBaseWPF
	{
		/// <summary>
		/// Narrows the item data type; item data of any other type throws InvalidCastException
		/// instead of yielding null.
		/// </summary>
		public override DataModelItemDataInformationVaultWizard ItemData =>
			base.ItemData as DataModelItemDataInformationVaultWizard ?? throw new InvalidCastException();
		protected override Type EditorControlType => typeof(InformationVaultConnectionControlWPF);
		private InformationVaultConnectionControlWPF ConnectionControl =>
			editorControl as InformationVaultConnectionControlWPF ?? throw new InvalidCastException();
		public override bool CanMoveNext
		{
			get
			{
				var itemDataExists = ItemData is { DbInfo: { }, AdmInfo: { } };

				// This runs even when connection info is missing, so the selection is stored
				// before the result is returned.
				ConnectionControl.SetSelectedEntities();

				return ItemData.SelectedEntitiesAsFacts.Any() && itemDataExists;
			}
		}
	}
}
