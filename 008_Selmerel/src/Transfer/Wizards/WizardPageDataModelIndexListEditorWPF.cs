/*
 * Wizard page that hosts the editor for a data model entity's index list; it overrides only the
 * editor type and leaves everything else to the flow page base.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModelPage", Title = "Entity Indexes",
		Tooltip = "Edit the indexes for data model entity")]
	public class WizardPageDataModelIndexListEditorWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelIndexListEditorControlWPF);
	}
}
