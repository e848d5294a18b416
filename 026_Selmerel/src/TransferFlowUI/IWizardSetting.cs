namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// The state a wizard page carries; WizardSetting is its plain implementation.
    /// </summary>
    public interface IWizardSetting
    {
    }
}
