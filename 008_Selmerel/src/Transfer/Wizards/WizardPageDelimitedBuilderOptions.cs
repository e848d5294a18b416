/*
 * Wizard page whose only own code names DelimitedBuilderOptionsEditor as its editor control type.
 * All other page behaviour is inherited from WizardPageFlowBase.
 */
using System;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page for configuring delimited serializer options.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Delimited Serializer Properties", Tooltip = "Delimited Serializer Properties")]
    public class WizardPageDelimitedBuilderOptions : WizardPageFlowBase
    {
        /// <inheritdoc />
        protected override Type EditorControlType
        {
            get
            {
                return typeof(DelimitedBuilderOptionsEditor);
            }
        }
    }
}
