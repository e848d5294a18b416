/*
 * Runs a data source artifact and returns all its rows as JSON. Subclasses supply CreateReader.
 * Execute initializes the reader, pulls records until Process returns null and turns each record
 * into a name-to-text dictionary. It then serializes the list into ToolCallResult and closes the
 * reader.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core.AI.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.AI.Tools;

internal abstract class ArtifactExecuterSourceBase(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : ArtifactExecuterBase(catalogArtifact, session)
{
    /// <summary>
    /// The artifact file is a shared action, and its first action's item data holds the source
    /// settings.
    /// </summary>
    protected T LoadItemData<T>() where T : IFlowItemData
    {
        var action = (SharedAction) Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);
        return (T)action.Actions.First().ItemData;
    }

    protected abstract IReader CreateReader();

    public override Task Execute(FunctionDefinition function)
    {
        var reader = CreateReader();
        reader.Initialize();
        try
        {
            var results = new List<Dictionary<string, object>>();

            var record = reader.Process();
            while (record != null)
            {
                var oneResult = new Dictionary<string, object>();

                for (var i = 0; i < record.Meta.Elements.Count; i++)
                {
                    var element = (INamed) record.Meta.Elements[i];
                    var value = record.GetValue(i);
                    // Values are stored as text, a null becomes the string "null", and a repeated
                    // column name keeps the last value; for example Id=7, Note=null gives
                    // {"Id":"7","Note":"null"}.
                    oneResult[element.Name] = value?.ToString() ?? "null";
                }
            
                results.Add(oneResult);
                record = reader.Process();
            }

            ToolCallResult = JsonSerializer.Serialize(results);
        }
        finally
        {
            // Closing in finally releases the reader even when reading or serialization throws.
            reader.Close();
        }

        return Task.CompletedTask;
    }
}
