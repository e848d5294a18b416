/*
 * Carries an error's message and its type as two plain settable strings.
 */
namespace Selmerel.DataTransfer.AIFeatures;

internal class AiError
{
    public string ErrorMsg
    {
        get;
        set;
    }

    public string ErrorType
    {
        get;
        set;
    }
}
