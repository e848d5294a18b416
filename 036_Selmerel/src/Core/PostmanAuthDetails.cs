/*
 * One key/value entry of a Postman auth block; value is untyped, so it is read through ToString.
 */
namespace Selmerel.Core
{
    public class PostmanAuthDetails
    {
        public string key { get; set; }
        public object value { get; set; }
        public string type { get; set; }
    }
}
