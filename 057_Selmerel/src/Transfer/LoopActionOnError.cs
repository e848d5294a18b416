/*
 * On error, either end both the loop and the flow or keep looping.
 */
namespace Selmerel.Transfer
{
    public enum LoopActionOnError
    {
        TerminateLoopAndFlow,
        ContinueLoop
    }
}
