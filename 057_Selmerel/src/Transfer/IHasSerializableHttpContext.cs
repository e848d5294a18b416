/*
 * Carries a settable serializable HTTP context, the counterpart of the live HttpContext in
 * IHasHttpContext.
 */
using Selmerel.DataTransfer.REST.HttpContext;

namespace Selmerel.Transfer;

public interface IHasSerializableHttpContext
{
    SerializableHttpContext SerializableHttpContext { get; set; }
}
