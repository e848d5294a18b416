/*
 * Gives a request an ID and a key string for its parameters.
 */
namespace Selmerel.DataContracts;

public interface IRequestBase
{
    Guid RequestId { get; set; }

    string GetParamsKey();
}
