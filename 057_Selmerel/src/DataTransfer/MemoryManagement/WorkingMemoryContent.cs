/*
 * Entity and fact lists with a JSON round trip and a dashed text rendering. FromJson never returns
 * null: it falls back to an empty instance on empty input, on a null result or on any
 * deserialization error.
 */
using System.Text.Json;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.DataTransfer.MemoryManagement;

public class WorkingMemoryContent
{
    public List<string> Entities { get; set; } = new();
    public List<string> Facts { get; set; } = new();

    public static WorkingMemoryContent FromJson(string json)
    {
        if (string.IsNullOrEmpty(json)) return new WorkingMemoryContent();

        try
        {
            return JsonSerializer.Deserialize<WorkingMemoryContent>(json) ?? new WorkingMemoryContent();
        }
        catch
        {
            return new WorkingMemoryContent();
        }
    }

    public string ToJson()
    {
        return JsonSerializer.Serialize(this);
    }

    public string ToFormattedString()
    {
        var entitiesString = FormatEntities();
        var factsString = FormatFacts();

        // Empty sections still leave their surrounding newlines: one entity X and no facts give
        // "\n\nEntities:\n- X\n\n\n\n".
        return $"\n\n{entitiesString}\n\n{factsString}\n\n";
    }

    private string FormatEntities()
    {
        // A null or empty list renders as an empty string, not as a bare heading.
        if (Entities == null || !Entities.Any()) return string.Empty;

        return "Entities:\n" + string.Join("\n", Entities.Select(e => $"- {e}"));
    }

    private string FormatFacts()
    {
        if (Facts == null || !Facts.Any()) return string.Empty;

        return "Facts:\n" + string.Join("\n", Facts.Select(f => $"- {f}"));
    }
}
