/*
 * Database lookup page edited through DimLookupControl; its Next check rebuilds a stale layout,
 * refuses the step with a message while the table name is null or empty, and otherwise defers to
 * the base.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Database Lookup Map Properties",
		Tooltip = "Database Lookup Map Properties")]
	public class WizardPageMapDbLookup2 : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (DimLookupControl); }
		}

		public override bool CanMoveNext
		{
			get
			{
				// The rebuild uses the editor's designer context, and clearing the flag skips it
				// on later checks until the item sets the flag again.
				if ((ItemData as DataflowItemDataDimLookup).NeedsRebuildingLayout)
				{
					(ItemData as DataflowItemDataDimLookup).Layout =(ItemData as DataflowItemDataDimLookup).BuildLayout((editorControl as DimLookupControl).DesignerContext);
					(ItemData as DataflowItemDataDimLookup).NeedsRebuildingLayout = false;
				}

				var item = (ItemData as DataflowItemDataDimLookup);

				if (string.IsNullOrEmpty(item.DbInfo.TableName))
				{
					InfoBox.Show(Localizable.Messages.SourceTableNameIsNotSpecified.Text);
					return false;
				}

				return base.CanMoveNext;
			}
		}
	}
}
