/*
 * Internal contract for items that check themselves against a FlowDocumentVerifier.
 */
namespace Selmerel.Transfer
{
    internal interface IFlowVerifiable
    {
        void Verify(FlowDocumentVerifier verifier);
    }
}
