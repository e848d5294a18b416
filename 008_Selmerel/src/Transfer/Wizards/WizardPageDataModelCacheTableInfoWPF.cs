/*
 * Wizard page that points the cache table info editor at a working copy of the current entity's
 * cache info. Only dataflow item data inside a virtual data model document is handled; in any
 * other case the editor is left unset.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModelPage", Title = "Virtual Data Model Cache Table Info Properties",
		Tooltip = "Set table info cache properties for virtual data model entity ")]
	public class WizardPageDataModelCacheTableInfoWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelCacheTableInfoControlWPF);

		protected override void OnActionChanged()
		{
			var cacheEditor = editorControl as DataModelCacheTableInfoControlWPF;
			if (ItemData is not DataflowItemDataBase)
			{
				return;
			}

			if (DesignerContext?.Document is DataModelDocumentVirtual virtualDocument)
			{
				// The clone is made only once and kept on the document, so returning to this page
				// keeps the earlier edits, and the stored cache info is not edited directly.
				if (virtualDocument.CurrentlyEditingCacheInfo == null)
				{
					virtualDocument.CurrentlyEditingCacheInfo =
						(VirtualDataModelEntityInfo)virtualDocument.GetCacheInfo(ItemData.Name).Clone();
				}

				cacheEditor.CurrentInstance = virtualDocument.CurrentlyEditingCacheInfo;
			}
		}
	}
}
