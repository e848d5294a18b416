/*
 * Eight localisable object kinds, Enumeration as 0 through Literal as 7.
 */
namespace Selmerel.Transfer.General
{
    public enum LocaliseObject
    {
        Enumeration,
        Function,
        WizardPage,
        Command,
        Control,
        Calendar,
        Message,
        Literal
    }
}
