/*
 * Named LLM connection: REST connection details plus inference properties. Both start as new
 * instances, so neither is null by default.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;
public class LLMConnectInfo:IVerifiable,INamed
{
    public string Name { get; set; } = string.Empty;
    public RestApiConnectInfo RestApiConnectInfo { get; set; } = new();
    public LLMInferenceProperties LLMInferenceProperties { get; set; } = new();
    public string? SharedConnectionName { get; set; }
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
       
    }

    /// <summary>
    /// Reports invalid with a localized message only when Name is null or empty. Otherwise it
    /// returns true with an empty message.
    /// </summary>
    public (bool isValid, string message) Validate()
    {
        var isValid = true;
        var message = string.Empty;

        if (string.IsNullOrEmpty(Name))
        {
            isValid = false;
            message = Selmerel.Localization.Localizable.Strings.NameIsNotProvided;
        }
        
        return (isValid, message);
    }
}
