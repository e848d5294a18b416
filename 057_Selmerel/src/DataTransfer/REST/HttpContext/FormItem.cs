using Microsoft.Extensions.Primitives;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    /// <summary>
    /// One form field in a serializable shape: its name, then its values. A plain array, as
    /// Newtonsoft.Json reads a StringValues back empty.
    /// </summary>
    [Serializable]
    public class FormItem
    {
        public string[] StringValues { get; set; }
    }
}
