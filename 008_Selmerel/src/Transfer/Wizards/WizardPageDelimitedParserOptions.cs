/*
 * Wizard page whose only own code names DelimitedParserOptionsEditor as its editor control type.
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
    /// Represents a wizard page for configuring delimited parser options.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Delimited Parser Properties", Tooltip = "Delimited Parser Properties")]
    public class WizardPageDelimitedParserOptions : WizardPageFlowBase
    {
        /// <inheritdoc />
        protected override Type EditorControlType
        {
            get
            {
                return typeof(DelimitedParserOptionsEditor);
            }
        }
    }
}
