/*
 * One claim's type and value as plain strings for serialization.
 */
namespace Selmerel.DataTransfer.REST.HttpContext
{
    [Serializable]
    public class UserClaim
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }
}
