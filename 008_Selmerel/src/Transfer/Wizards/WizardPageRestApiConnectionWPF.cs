/*
 * Wizard page for a REST API connection. CanMoveNext copies the item's name onto its layout and
 * onto fresh connect info read from the editor, validates that info, and returns the first value
 * of the validation result.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "MapPage", Title = "API Connection", Tooltip = "API Connection")]
	public class WizardPageRestApiConnectionWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(RestApiConnectionEditorWPF);
		protected RestApiConnectionEditorWPF restApiConnectionEditor => editorControl as RestApiConnectionEditorWPF;

		public override bool CanMoveNext
		{
			get
			{
				var itemData = ItemData as DataflowItemDataSharedRestApiConnection;						
				if (itemData == null)
					return false;					

				itemData.Layout.Name = itemData.Name;

				itemData.ApiConnectInfo = restApiConnectionEditor.GetApiConnectInfo();
				itemData.ApiConnectInfo.Name = itemData.Name;

				var result = itemData.ApiConnectInfo.Validate();
				var retVal = result.Item1;
				// Runs the editor's base-URL change handler whatever the validation result was.
				restApiConnectionEditor.TextBoxBaseUrl_TextChanged(this, new EventArgs());
				return retVal;
			}
		}
	}
}
