/*
 * Gives derived tests helpers that load data model documents from XML test files and pick
 * entity-table items out of their action lists.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow.Tests;

public abstract class DataModelItemTester : BaseTester
{
    protected DataModelItemTester()
    {
        // The folder is combined with the path before "bin" in BaseTester, and it uses
        // Windows-style separators.
        TestDataDirectory = "Dataflow and Workflow\\Dataflow\\Built-In Tasks\\Write Strategies\\Tests\\Data";
    }

    protected DbDataModel LoadDataModel(string filename)
    {
        return LoadDocument(filename).ExtractDataModel();
    }

    public DataModelDocument LoadDocument(string filename)
    {
        var filePath = Path.Combine(TestDataDirectory, filename);
        // The stream is disposed when the method returns, after deserialization has finished.
        using var stream = CreateReadStream(filePath, null);
        return (DataModelDocument)XmlConverter.XmlToClassObject(stream, typeof(DataModelDocument));
    }

    protected DataModelItemDataEntityTable GetItemData(FlowDocumentActionList actions, string actionName)
    {
        // Throws InvalidOperationException when the named action's item data is not an entity
        // table.
        return actions[actionName].ItemData as DataModelItemDataEntityTable ?? throw new InvalidOperationException();
    }

    protected IEnumerable<DataModelItemDataEntityTable> GetItemDatas(FlowDocumentActionList actions, List<string> actionNames)
    {
        // The result is lazy, so GetItemData runs only when the sequence is enumerated.
        return actionNames.Select(action => GetItemData(actions, action));
    }
}
