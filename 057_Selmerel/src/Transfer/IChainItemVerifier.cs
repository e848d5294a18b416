/*
 * Contract for verifying a chain item as a whole or by its properties, layout or maps; the layout
 * and map checks take optional arguments.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface IChainItemVerifier
{
    void Verify();
    void VerifyProperties();
    void VerifyLayout(DataflowItemDataWithLayout itemData = null);
    void VerifyMaps(string actionName = null);
}
