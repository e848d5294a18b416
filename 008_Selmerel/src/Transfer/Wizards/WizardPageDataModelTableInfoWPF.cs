/*
 * Wizard page for an entity's table info. After the base check, entity-table item data needs a
 * non-blank table name and schema, and a validation message is shown for the first one missing.
 * Any other item data passes.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModelPage", Title = "Entity Properties",
		Tooltip = "Set general properties for data model entity table info")]
	public class WizardPageDataModelTableInfoWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelTableInfoControlWPF);

		public override bool CanMoveNext
		{
			get
			{
				if (!base.CanMoveNext)
				{
					return false;
				}

				if (ItemData is not DataModelItemDataEntityTable itemData)
				{
					return true;
				}

				if (string.IsNullOrWhiteSpace(itemData.TableInfo.Name))
				{
					InfoBoxWPF.ShowValidation(Messages.PleaseProvideValidTableName.Text);
					return false;
				}

				if (string.IsNullOrWhiteSpace(itemData.TableInfo.Schema))
				{
					InfoBoxWPF.ShowValidation(Messages.PleaseProvideValidSchemaName.Text);
					return false;
				}

				// A blank database is not an error. It is filled from the entity's connection
				// database, so moving forward also writes this default into the item data.
				if (string.IsNullOrWhiteSpace(itemData.TableInfo.Database))
				{
					itemData.TableInfo.Database = itemData.DbInfo.Database;
				}

				return true;
			}
		}
	}
}
