/*
 * Holds a settable list of help providers and reports the selected provider as a string.
 */
namespace Selmerel.Core;

public interface IHelpManager
{
    HelpInfoList Providers
    {
        get; set;
    }

    string GetSelectedProvider();
}
