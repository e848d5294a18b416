/*
 * Properties page for distribution plots, hosted in a DistributionPlotsEditorControlWPF. Moving
 * next needs the base check, then the editor's own CanMoveNext, which && skips when the base
 * refuses.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
            Title = "Properties",
            Tooltip = "Properties")]
    public class WizardPageDistributionPlotsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DistributionPlotsEditorControlWPF);

        public override bool CanMoveNext =>
            base.CanMoveNext && ((DistributionPlotsEditorControlWPF)editorControl).CanMoveNext();
    }
}
