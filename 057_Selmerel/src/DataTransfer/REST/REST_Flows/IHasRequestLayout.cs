/*
 * Exposes the record layout that describes a request.
 */
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public interface IHasRequestLayout
    {
        RecordLayout RequestLayout { get; }
    }
}
