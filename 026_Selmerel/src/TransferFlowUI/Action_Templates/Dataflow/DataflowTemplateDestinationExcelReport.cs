/*
 * Toolbox template for an Excel report destination step, named "ExcelReport" with its own icon and
 * description. Other settings come from the destination base constructor. Editing goes through the
 * file destination page, then the layout editor, then the report options, in that order.
 */
using System;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Action_Templates.Dataflow
{
	/// <summary>
	/// Contains information and behavior related to the Excel report destination step template in Dataflows.
	/// </summary>
	public class DataflowTemplateDestinationExcelReport : DataflowTemplateDestination
	{
        public DataflowTemplateDestinationExcelReport(): base()
        {
            Name = "ExcelReport";
            Descriptor = Localizable.FlowTemplates.ExcelDestReport;
            Image = IconManager.GetImage("ExcelReport");
        }

        public override Type[] GetEditorPages()
        {
            return [
                typeof(WizardPageFileExcelDestinationWPF),
                typeof(WizardPageLayoutEditorWPF),
                typeof(WizardPageExcelReportOptions)
            ];
        }
    }
}
