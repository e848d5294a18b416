/*
 * Class that implements IWizardSetting; its body declares no members.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class WizardSetting : IWizardSetting
    {

    }
}
