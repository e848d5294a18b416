/*
 * Wizard page for the destination Excel file. After the base checks pass, CanMoveNext asks the
 * editor control to set its filter expression before allowing the move.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using System;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(
		ImageName = "ExcelFilePage", 
		Title = "Destination Excel File", 
		Tooltip =
		  "Specify your destination file. Either pick an existing file to override by clicking on the “Open” " +
		  "button to locate a Microsoft Excel (XLS) file you want to use as your destination file or write " +
		  "down the path of a new file.")]
    public class WizardPageFileExcelDestinationWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get { return typeof(PageFileExcelDestination); }
        }

		public override bool CanMoveNext
		{
			get
			{
				var currentEditorControl = this.editorControl as PageFileExcelDestination;

				if (!base.CanMoveNext) 
					return false;

				// SetFilterExpression runs only after validation succeeds, and is skipped when the
				// editor control is not a PageFileExcelDestination.
				currentEditorControl?.SetFilterExpression();

				return true;
			}
		}
	}
}
