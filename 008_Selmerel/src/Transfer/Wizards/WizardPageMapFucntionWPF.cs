/*
 * Wizard page that hosts the function map editor. It adds no navigation rules beyond the base flow
 * page.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Function Map Properties", Tooltip = "Function Map Properties")]
    public class WizardPageMapFucntionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(FunctionEditorControlWPF);
    }
}
