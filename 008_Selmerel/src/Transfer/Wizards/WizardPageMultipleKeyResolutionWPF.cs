using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

using Selmerel.DataTransfer.Wizards;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DataModel", Title = "Multiple Key Resolution", Tooltip = "Multiple Key Resolution.")]
    /// <summary>
    /// Represents the layout of the wizard used to distinguish multiple common keys while detecting foreign key.
    /// </summary>
    public class WizardPageMultipleKeyResolutionWPF : WizardPageFlowBaseWPF
    {
        /// <summary>
        /// Type of the user control to support the wizard functionality.
        /// </summary>
        protected override Type EditorControlType => typeof(MultipleKeyResolutionControlWPF);
	}
}
