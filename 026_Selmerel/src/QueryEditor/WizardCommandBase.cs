/*
 * Two abstract command bases that default their Category to Wizard; subclasses may overwrite it in
 * their own constructors.
 */
using Selmerel.IDE;

namespace Selmerel.QueryEditor;

public abstract class WizardCommandBase : CommandBaseWPF
{
    protected WizardCommandBase()
    {
        Category = "Wizard";
    }
}

public abstract class WizardCommandBaseWPF : CommandBaseWPF
{
    protected WizardCommandBaseWPF()
    {
        Category = "Wizard";
    }
}
