using Selmerel.Core;
using Selmerel.Core.ApixEvents;
using Selmerel.Core.Documents;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataPipelineWizard;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Adds no members; it exists only as a concrete IWizardSetting type.
    /// </summary>
    public class WizardSetting : IWizardSetting
    {

    }
}
