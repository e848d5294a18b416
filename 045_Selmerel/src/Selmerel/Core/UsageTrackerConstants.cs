/*
 * Holds the name of an API header key together with a companion phrase value.
 */
namespace Selmerel.Core
{
    public static class UsageTrackerConstants
    {
        public const string API_HEADER_KEY = "ApiKey";
        public const string API_SECURITY_PHARASE = "<api-security-phrase>";
    }
}
