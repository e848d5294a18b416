/*
 * Web service source page whose CanMoveNext first asks the REST source editor and then the base
 * page checks.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destination_Editors;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "Web Service", Tooltip = "Web Service Page 1")]
	public class WizardPageRestWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(RestSourceEditorWPF);

		protected RestSourceEditorWPF _restSourceEditorWPF => editorControl as RestSourceEditorWPF;

		public override bool CanMoveNext
		{
			get
			{
				// Only an explicit false blocks here; with no editor the comparison is null ==
				// false, which is false, so control falls through to the base checks.
				if (_restSourceEditorWPF?.CanMoveNext == false)
				{
					return false;
				}
				return base.CanMoveNext;
			}
		}
	}
}
