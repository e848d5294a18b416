/*
 * Layout builder wizard page for data model entities. It reuses the layout editor page and only
 * swaps in the entity layout editor control as its editor.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;

using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.DataTransfer.Wizards;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "TreeLayoutPage", Title = "Layout Builder",
		Tooltip = "Layout Builder Properties")]
	public class WizardPageDataModelEntityLayoutEditor : WizardPageLayoutEditorWPF
	{
		protected override Type EditorControlType => typeof(DataModelEntityLayoutEditorControlWPF);
	}
}
