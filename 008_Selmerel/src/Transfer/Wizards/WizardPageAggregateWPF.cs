/*
 * Declares the wizard page for aggregate transformation properties; its only customisation is
 * AggregateTransformationEditorControlWPF as the editor type, and all navigation checks come from
 * WizardPageFlowBaseWPF.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Aggregate Transformation Properties", Tooltip = "Aggregate Transformation Properties")]
    public class WizardPageAggregateWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(AggregateTransformationEditorControlWPF);

    }
}
