/*
 * Wizard page that shows the delimited parser options editor. It relies on the base flow page for
 * whether the user may move on.
 */
using System;
using System.Windows.Controls;

using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Parser_Editors;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Delimited Parser Properties", Tooltip = "Delimited Parser Properties")]
    public class WizardPageDelimitedParserOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DelimitedParserOptionsEditorWPF);

    }
}
