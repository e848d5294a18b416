/*
 * Wizard page where the user picks tables for building an information vault. On action change, the
 * tree receives the item data with its selected facts and options. Before every forward or back
 * move, SetData writes the tree's selection and options back to the item data, and then the base
 * class makes the decision.
 */
using System;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

using Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.DataModel.DataVault;
using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModel", Title = "Build Information Vault", Tooltip = "Build Information Vault")]
	public class WizardPageDataModelInformationVaultTableSelectionWPF : WizardPageFlowBaseWPF
	{
		public override DataModelItemDataInformationVaultWizard ItemData =>
			base.ItemData as DataModelItemDataInformationVaultWizard ?? throw new InvalidCastException();
		protected override Type EditorControlType => typeof(InformationVaultTableSelectionTreeWPF);

		private InformationVaultTableSelectionTreeWPF TableSelectionControl =>
			editorControl as InformationVaultTableSelectionTreeWPF ?? throw new InvalidCastException();

		protected override void OnActionChanged()
		{
			base.OnActionChanged();
			// Both properties throw InvalidCastException when the item data or the editor is of
			// another type, so a page with the wrong setup fails here.
			TableSelectionControl.ItemData = ItemData;
			RefreshControl();
		}

		private void RefreshControl()
		{
			TableSelectionControl.SelectedObjects = ItemData.SelectedEntitiesAsFacts;
			TableSelectionControl.Options = ItemData.Options;
		}

		public override bool CanMoveNext
		{
			get
			{
				// The selection is saved before the base check, so the base class sees the updated
				// item data.
				SetData();
				return base.CanMoveNext;
			}
		}

		public override bool CanMoveBack
		{
			get
			{
				// Going back also writes the selection, so a later visit shows it again through
				// RefreshControl.
				SetData();
				return base.CanMoveBack;
			}
		}

		/// <summary>
		/// Clears the hubs to denormalize, then appends to the selected facts the tree selection
		/// that is not already there, so repeated calls add no duplicates; SetOptions runs last.
		/// </summary>
		private void SetData()
		{
			ItemData.HubsToDenormalize.Clear();
			ItemData.SelectedEntitiesAsFacts.AddRange(TableSelectionControl.SelectedObjects.Except(ItemData.SelectedEntitiesAsFacts).ToList());
			TableSelectionControl.SetOptions();
		}
	}
}
