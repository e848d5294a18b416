/*
 * Flags whether iteration continues after an error.
 */
namespace Selmerel.Transfer;

public interface ISupportsIteratorOptions
{
    bool ContinueIterationOnError { get; set; }
}
