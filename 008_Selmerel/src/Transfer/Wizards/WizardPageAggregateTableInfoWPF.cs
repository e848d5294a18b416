/*
 * Wizard page for the table info of an aggregate table. Moving forward runs the base check first.
 * For entity-table item data it then needs a non-blank table name and, inside the aggregate
 * wizard, rejects the entry when the data model document reports an entity with the same DB info.
 * When the action changes, an empty table name is filled with a default built from the selected
 * fact's name under the dbo schema, and then the item is handed to the editor.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModelPage", Title = "Aggregate Table Properties", Tooltip = "Set general properties for Aggregate table info")]
	public class WizardPageAggregateTableInfoWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelAggregateTableInfoControlWPF);

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
				{
					return false;
				}

				// Item data of any other type has no table info to check, so the wizard may
				// proceed.
				if (ItemData is not DataModelItemDataEntityTable itemData)
				{
					return true;
				}
				if (!ValidateFields(itemData))
				{
					return false;
				}

				if (ItemData is DataModelItemAggregateWizard && ((DataModelDocument)DesignerContext.Document)
					.ContainsEntityWithSameDBInfo(itemData.Name, itemData.TableInfo))
				{
					InfoBoxWPF.ShowValidation(Messages.PleaseProvideDistinctDBInfo.Text);
					return false;
				}

				return true;
			}
		}

		private static bool ValidateFields(DataModelItemDataEntityTable itemData)
		{
			if (string.IsNullOrWhiteSpace(itemData.TableInfo.Name))
			{
				InfoBoxWPF.ShowValidation(Messages.PleaseProvideValidTableName.Text);
				return false;
			}

			return true;
		}

		protected override void OnActionChanged()
		{
			if (ItemData is not DataModelItemDataEntityTable itemData)
			{
				return;
			}

			if (ItemData is DataModelItemAggregateWizard IDW)
			{
				// Only an empty name is replaced, so a name the user typed survives revisits; a
				// whitespace-only name is kept here and later rejected by ValidateFields.
				if (string.IsNullOrEmpty(itemData.TableInfo.Name))
				{
					itemData.TableInfo = new TableInfo { Name = BuildTableName(IDW), Schema = Strings.dbo };
				}
			}

			((DataModelAggregateTableInfoControlWPF)editorControl).Action = itemData;
		}

		/// <summary>
		/// For example, a selected fact named Sales gives "Sales_" followed by the
		/// Strings.Aggregate1 text.
		/// </summary>
		private string BuildTableName(DataModelItemAggregateWizard IDW)
		{
			return
				$"{DataModelItemEntityAggregateFactSupport.GetSelectedFact((DataModelDocument)DesignerContext.Document, IDW, true).Name}_{Strings.Aggregate1}";
		}
	}
}
