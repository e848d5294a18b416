/*
 * Error action for a batch: TerminateBatch, the default, or ContinueBatch.
 */
namespace Selmerel.Transfer
{
    public enum TransferErrorAction
    {
        TerminateBatch,
        ContinueBatch
    }
}
