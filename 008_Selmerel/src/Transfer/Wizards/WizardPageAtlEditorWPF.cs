/*
 * Declares the Atl Command Editor wizard page, which uses a SqlEditorWPF as its editor control.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls.Sql_Editor;
using System;
using Selmerel.Transfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Atl Command Editor", Tooltip = "Atl Command Editor")]
    public class WizardPageAtlEditorWPF : WizardPageFlowBaseWPF
		{
			protected override Type EditorControlType => typeof(SqlEditorWPF);
		}
}
