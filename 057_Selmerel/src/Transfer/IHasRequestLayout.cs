/*
 * Contract exposing a request record layout, read-only.
 */
namespace Selmerel.Transfer;

public interface IHasRequestLayout
{
    RecordLayout RequestLayout { get; }
}
