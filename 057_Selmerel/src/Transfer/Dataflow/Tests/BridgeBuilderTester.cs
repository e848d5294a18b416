/*
 * Runs BridgeBuilder on a test model in which hubs are joined through links and several
 * relationships. The test asserts nothing, so it passes as long as building and StartTask do not
 * throw.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;

namespace Selmerel.Transfer.Dataflow.Tests;

[TestClass]
public class BridgeBuilderTester : DataModelItemTester
{
    [TestMethod]
    public void TestBridgeWithOneHubConnectedToTwoLinksAndOneHubAndLinkConnectedThroughMultipleRelationships()
    {
        var document = LoadDocument("MultipleRelationshipsForBridge.Mdl");

        var hubNames = new List<string>()
        {
            "CitiesHub",
            "OrdersHub",
            "CustomersHub"
        };

        // ToList forces GetItemDatas to run here, so a named action that is not an entity table
        // throws at this point.
        var builder = new BridgeBuilder(document, GetItemDatas(document.Actions, hubNames).ToList(), "Add Data Vault Bridge entity");

        builder.StartTask();
    }
}
