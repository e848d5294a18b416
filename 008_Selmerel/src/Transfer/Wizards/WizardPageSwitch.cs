using System;
using Selmerel.Core;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Represents a wizard page in the Selmerel wizard for switching  mapping
    /// </summary>
    [PageProperties(ImageName = "Properties16", Title = "Switch Map Properties", Tooltip = "Switch Map Properties")]
    public class WizardPageSwitch : WizardPageFlowBase
    {
        /// <inheritdoc />
        protected override Type EditorControlType
        {
            get
            {
                // Only selects the editor control. CanMoveNext and the other page behaviour are
                // inherited unchanged.
                return typeof(SwitchControl);
            }
        }
    }
}
