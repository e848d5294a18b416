/*
 * Record level log properties page that only names RecordLevelLogEditorControl as the editor
 * control type, leaving everything else to WizardPageFlowBase.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Properties16", Title = "Record Level Log Properties",
				Tooltip = "Record Level Log Properties")]
	public class WizardPageRecordLevelLog : WizardPageFlowBase
				{
						protected override Type EditorControlType
				{
								get { return typeof(RecordLevelLogEditorControl); }
						}
				}
}
