using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Transformation_Editors;
using Selmerel.DataModel;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.Widgets.VisualControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Page that hosts the denormalize editor.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Denormalize (Many to One) Transformation Properties", Tooltip = "Denormalize (Many to One) Transformation Properties")]
    public class WizardPageManyToOneWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ManyToOneEditorControlWPF);
    }
}
