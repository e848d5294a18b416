using Selmerel.DataTransfer;
using Selmerel.IDE;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Base for the commands on a wizard's toolbar; PageCommandBuilder sets Wizard when it creates them.
/// </summary>
public abstract class WizardCommandBase : CommandBaseWPF
{
    protected WizardCommandBase()
    {
        Category = "Wizard";
    }

    public IWizardControlBase Wizard { get; set; }
}
