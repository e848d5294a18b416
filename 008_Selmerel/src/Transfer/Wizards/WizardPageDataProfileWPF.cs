/*
 * Declares the Data Profile Properties page, whose editor control is DataProfileEditorControlWPF.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Log_and_Profile_Editors;

namespace Selmerel.Transfer.Wizards
{
		[PageProperties(ImageName = "Properties16", Title = "Data Profile Properties", Tooltip = "Data profile Properties")]
        public class WizardPageDataProfileWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(DataProfileEditorControlWPF);
	}
}
