/*
 * Expression map wizard page that contributes only ExpressionEditorControl as the editor control
 * type to WizardPageFlowBase; all other behavior is inherited.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Expression Map Properties",
		Tooltip = "Expression Map Properties")]
	public class WizardPageMapExpression : WizardPageFlowBase
	{
		protected override Type EditorControlType
		{
			get { return typeof (ExpressionEditorControl); }
		}
	}
}
