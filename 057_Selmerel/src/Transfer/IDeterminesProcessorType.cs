/*
 * States whether an action uses a single processor.
 */
namespace Selmerel.Transfer
{
    public interface IDeterminesProcessorType
    {
        bool IsSingleProcessor { get; }
    }
}
