/*
 * Checks that DataModelTraverser, started at a link entity of a loaded model, returns the
 * connected entities with their depth and parent in a fixed order. One test uses the default
 * options and expects depth 1 only. The other raises MaxDepth to 2 and expects the depth-1
 * entities followed by their own neighbours.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Dataflow.Tests;

[TestClass]
public class DataModelTraverserTester : DataModelItemTester
{
    [TestMethod]
    [Description("Traverses a link entity and returns all immediately connected entities")]
    public void TestDefaultTraversal()
    {
        var document = LoadDocument("WWI_InvoiceOrderPeople.Mdl");
        // The as cast gives null for item data of another type; the ! used later only silences the
        // compiler's null warning.
        var invoiceLinesLink = document.Actions["InvoiceLinesLink"].ItemData as DataModelItemDataEntityTable;

        var traverser = new DataModelTraverser<DataModelItemDataEntityTable>(document);
        var entities = traverser.GetConnectedEntitiesWithTraversalInfo(invoiceLinesLink!).ToList();

        List<DataModelTraverser<DataModelItemDataEntityTable>.ConnectedEntitiesWithAdditionalInfo> expected =
        [
            new("InvoicesHub", 1, parent: "InvoiceLinesLink"),
            new("PeopleHub", 1, parent: "InvoiceLinesLink"),
            new("InvoiceLinesHub", 1, parent: "InvoiceLinesLink")
        ];

        // Checked first so that the indexing of entities[i] below cannot run past the end when the
        // traverser returns fewer items than expected.
        Assert.AreEqual(expected.Count, entities.Count);

        // Items are paired by position, so the order of the results matters as well as their
        // content.
        expected.Select((expected, i) => (expected, entities[i])).ToList()
            .ForEach(pair =>
            {
                var (expected, actual) = pair;
                TraversalInfoAssert.AreEqual(expected, actual);
            });
    }

    [TestMethod]
    [Description("Traverses a link entity and returns all immediately connected entities")]
    public void TestSecondLevelTraversal()
    {
        var document = LoadDocument("WWI_InvoiceOrderPeople.Mdl");
        var invoiceLinesLink = document.Actions["InvoiceLinesLink"].ItemData as DataModelItemDataEntityTable;

        // MaxDepth is set through the Options initializer; without it the traverser stops at depth
        // 1, as in the test above.
        var traverser = new DataModelTraverser<DataModelItemDataEntityTable>(document)
        {
            Options = { MaxDepth = 2 }
        };
        var entities = traverser.GetConnectedEntitiesWithTraversalInfo(invoiceLinesLink!).ToList();

        // All depth-2 entries follow the depth-1 ones, grouped by parent in depth-1 order. The
        // starting link appears again as a child of InvoicesHub, so the expected result includes
        // revisits rather than filtering them out.
        List<DataModelTraverser<DataModelItemDataEntityTable>.ConnectedEntitiesWithAdditionalInfo>
            expected =
            [
                new("InvoicesHub", 1, parent: "InvoiceLinesLink"),
                new("PeopleHub", 1, parent: "InvoiceLinesLink"),
                new("InvoiceLinesHub", 1, parent: "InvoiceLinesLink"),
                new("InvoicesSat", 2, "InvoicesHub"),
                new("InvoiceLinesLink", 2, "InvoicesHub"),
                new("InvoicesLink", 2, "InvoicesHub"),
                new("PeopleSat", 2, "PeopleHub"),
                new("OrdersLink", 2, "PeopleHub"),
                new("InvoiceLinesSat", 2, "InvoiceLinesHub")
            ];

        Assert.AreEqual(expected.Count, entities.Count);

        expected.Select((expected, i) => (expected, entities[i])).ToList()
            .ForEach(pair =>
            {
                var (expected, actual) = pair;
                TraversalInfoAssert.AreEqual(expected, actual);
            });
    }
}
