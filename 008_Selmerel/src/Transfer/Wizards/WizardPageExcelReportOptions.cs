/*
 * Wizard page for Excel report options; it only supplies ExcelReportOptionsEditorWPF as its editor
 * control, with all other behaviour inherited.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Options16", Title = "Report Options", Tooltip = "Excel Report Options")]
    public class WizardPageExcelReportOptions : WizardPageFlowBaseWPF
    {
		protected override Type EditorControlType
		{
			get { return typeof(ExcelReportOptionsEditorWPF); }
		}
	}
}
