/*
 * A wizard page whose image, title and tooltip come from its PageProperties attribute.
 * QueryVectorPickTableControlWPF is given as its editor control type.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;


namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "PickTablePage",
    Title = "Pick Source Table and Reading Option",
    Tooltip = "Pick source table and specify table reading options.")]
    public class WizardPageDataFlowPickVectorQueryTableWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(QueryVectorPickTableControlWPF);
    }
}
