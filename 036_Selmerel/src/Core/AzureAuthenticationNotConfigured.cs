/*
 * Exception type that adds only a settable ErrorType; neither constructor fills it, so it stays
 * null unless set.
 */
namespace Selmerel.Core
{
    [Serializable]
    public class AzureAuthenticationNotConfigured : CPException
    {
        public string? ErrorType { get; set; }

        public AzureAuthenticationNotConfigured(string msg) : base(msg)
        {
        }

        public AzureAuthenticationNotConfigured(string msg, Exception e) : base(msg, e)
        {
        }
    }
}
