/*
 * Lets a type state how its requests are processed, such as sync or async.
 */
namespace Selmerel.DataContracts;

public interface ISupportRequestProcessingType
{
    RequestProcessingType RequestProcessingType { get; set; }
}
