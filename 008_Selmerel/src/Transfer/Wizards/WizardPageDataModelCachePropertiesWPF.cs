/*
 * Wizard page whose only job is to host the editor for virtual data model entity cache properties;
 * it overrides nothing but the editor type and leaves navigation to WizardPageFlowBaseWPF.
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
	[PageProperties(ImageName = "DataModelPage", Title = "Virtual Data Model Entity Cache Properties", 
		Tooltip = "Edit the properties for virtual data model entity caching")]
	public class WizardPageDataModelCachePropertiesWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType => typeof(DataModelCachePropertiesWPF);

	}
}
