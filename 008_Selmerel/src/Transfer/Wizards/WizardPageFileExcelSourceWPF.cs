/*
 * Wizard page for the source Excel file. Before the base checks run, CanMoveNext clears the item's
 * layout fields when the editor reports that the layout must be rebuilt.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
		ImageName = "ExcelFilePage", 
		Title = "Source Excel File", 
		Tooltip = "Pick your source file. Click on the “Open” button to locate the Microsoft Excel file you want to use as your source file.")]
    public class WizardPageFileExcelSourceWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(PageFileExcelSource); }
        }
		
		public override  bool CanMoveNext
		{
			get
			{
				var currentEditorControl = this.editorControl as PageFileExcelSource;
				if (currentEditorControl.NeedToRebuildLayout())
				{
					(ItemData as DataflowItemDataSourceExcel)?.Layout.Fields.Clear();
					// For a virtual data model document, the cached virtual layout for this item
					// is cleared too, so both layouts start empty; other documents skip this step.
					var document = DesignerContext.Document as DataModelDocumentVirtual;
					document?.GetCacheInfo(ItemData.Name).VirtualModelLayout.Fields.Clear();
				}

				return base.CanMoveNext;
			}
		}
    }
}
