/*
 * Test assertion for one traversal entry.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow.Tests;

public static class TraversalInfoAssert
{
    /// <summary>
    /// Compares only the entity name, depth, parent name and child name, and any other members of
    /// the entry are ignored.
    /// </summary>
    public static void AreEqual(DataModelTraverser<DataModelItemDataEntityTable>.ConnectedEntitiesWithAdditionalInfo expected, DataModelTraverser<DataModelItemDataEntityTable>.ConnectedEntitiesWithAdditionalInfo actual)
    {
        Assert.AreEqual(expected.EntityName, actual.EntityName);
        Assert.AreEqual(expected.Depth, actual.Depth);
        Assert.AreEqual(expected.ParentEntityName, actual.ParentEntityName);
        Assert.AreEqual(expected.ChildEntityName, actual.ChildEntityName);
    }
}
