using Microsoft.Extensions.Primitives;

namespace Selmerel.DataTransfer.REST.HttpContext
{
    /// <summary>
    /// One form field's values in a serializable shape.
    /// </summary>
    [Serializable]
    public class FormItem
    {
        public StringValues StringValues { get; set; }
    }
}
