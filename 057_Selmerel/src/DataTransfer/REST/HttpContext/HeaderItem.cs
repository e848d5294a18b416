/*
 * One header name and its value as text, in serializable form.
 */
namespace Selmerel.DataTransfer.REST.HttpContext
{
    [Serializable]
    public class HeaderItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
