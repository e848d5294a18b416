/*
 * Enumeration of eight object kinds used to classify localised items.
 */
namespace Selmerel.DataTransfer.General;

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
