/*
 * Persisted shared context row. It stores a JSON-serialized ContextSummary in SummaryContent, plus
 * a vector column sourced from that text, policy JSON, a version, an expiry and token statistics,
 * and it renders summaries into tagged prompt text. ParseContextSummary deserializes one context
 * and wraps its non-empty sections in an outer SHARED_CONTEXT_SUMMARY block. ParseAncestralContext
 * joins the sections of a list of contexts, produced by ExtractSummaryInformation, inside an
 * ANCESTRAL_CONTEXT block. Summary, AccessPolicy and ChildAgentAccess exist only in memory and are
 * skipped by both JSON serialization and persistence.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

[PersistableTable(TableName = "SharedContexts")]

public class SharedContext
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
    public Guid Id { get; set; } = Guid.NewGuid();

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string UserId { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public Guid ParentAgentId { get; set; }

    [PersistableColumn]
    public Guid? SessionId { get; set; }

    /// <summary>
    /// Declared as a vector column whose source field is SummaryContent, so it relates to the
    /// serialized summary JSON and not to the rendered tagged text.
    /// </summary>
    [PersistableColumn(DbType = CoreDbType.Vector, VectorSourceField = nameof(SummaryContent))]

    public float[] Embedding { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.Text)]
    public string SummaryContent { get; set; } = string.Empty;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Json)]
    public string AccessPolicyJson { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.Indexed)]
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime? LastUpdated { get; set; }

    [PersistableColumn]
    public DateTime? ExpiresAt { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Version { get; set; } = 1;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsActive { get; set; } = true;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int TokenCount { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public float CompressionRatio { get; set; }

    [JsonIgnore]
    [PersistableColumnIgnore]
    public ContextSummary Summary { get; set; }

    [JsonIgnore]
    [PersistableColumnIgnore]
    public ContextAccessPolicy AccessPolicy { get; set; }

    [JsonIgnore]
    [PersistableColumnIgnore]
    public Dictionary<Guid, ChildAgentAccess> ChildAgentAccess { get; set; } = new();

    /// <summary>
    /// Returns a fixed placeholder when SummaryContent is empty. Otherwise it deserializes
    /// SummaryContent as a ContextSummary and adds a section for each of ParentContext,
    /// WorkingMemorySummary, KeyEntities and KeyFacts that has content, in that order.
    /// </summary>
    public static string ParseContextSummary(SharedContext sharedContext)
    {
        if (sharedContext.SummaryContent.Equals(string.Empty))
        {
            return "<SHARED_CONTEXT_SUMMARY>No Messages to generate Shared Context</SHARED_CONTEXT_SUMMARY>";
        }
        
        // SummaryContent must hold ContextSummary JSON at this point. JsonSerializer throws on
        // malformed JSON, and this method does not catch the exception.
        var contextSummary = JsonSerializer.Deserialize<ContextSummary>(sharedContext.SummaryContent);
        var summaryParts = new List<string>();

        // Whitespace-only values count as empty and produce no section.
        if (!string.IsNullOrWhiteSpace(contextSummary.ParentContext))
        {
            summaryParts.Add("<ParentContext>\r\n" +
                             $"    {contextSummary.ParentContext}\r\n" +
                             "<ParentContext>");
        }

        if (!string.IsNullOrWhiteSpace(contextSummary.WorkingMemorySummary))
        {
            summaryParts.Add("<WORKING_MEMORY_SUMMARY>\r\n" +
                             $"    {contextSummary.WorkingMemorySummary}\r\n" +
                             "<WORKING_MEMORY_SUMMARY>");
        }

        if (contextSummary.KeyEntities != null && contextSummary.KeyEntities.Any())
        {
            // Entities go on one indented line, separated by commas: A and B give "    A, B".
            summaryParts.Add("<KEY_ENTITIES>\r\n" +
                            $"    {string.Join(", ", contextSummary.KeyEntities)}\r\n" +
                            "<KEY_ENTITIES>");
        }

        if (contextSummary.KeyFacts != null && contextSummary.KeyFacts.Any())
        {
            // The leading empty string makes Join start with the separator, so each fact lands on
            // its own dashed line: facts x and y give "\n- x\n- y".
            summaryParts.Add("<KEY_FACTS>\r\n" +
                             $"{string.Join("\n- ", new[] { "" }.Concat(contextSummary.KeyFacts))}\r\n" +
                             "<KEY_FACTS>");
        }

        // Sections are separated by blank lines inside the outer block. If every section was
        // empty, a placeholder is returned instead; it differs from the earlier placeholder only
        // by a leading space.
        var combinedSummary = summaryParts.Any()
            ? "<SHARED_CONTEXT_SUMMARY>\n\n" + string.Join("\n\n", summaryParts) + "\n\n" + "</SHARED_CONTEXT_SUMMARY>"
            : "<SHARED_CONTEXT_SUMMARY> No Messages to generate Shared Context</SHARED_CONTEXT_SUMMARY>";

        return combinedSummary;
    }

    /// <summary>
    /// Concatenates each context's sections, in list order, between ANCESTRAL_CONTEXT tag lines and
    /// appends a space and a newline after each one. An empty list yields only the two tag lines,
    /// and a context with no content adds just the space and newline.
    /// </summary>
    public static string ParseAncestralContext(List<SharedContext> ancestralContextList)
    {
        var ancestralContextBuilder = "<ANCESTRAL_CONTEXT>\n";
        foreach (var sharedContext in ancestralContextList)
        {
            var summaryInfo = ExtractSummaryInformation(sharedContext);
            ancestralContextBuilder += $"{summaryInfo} \n";
        }

        ancestralContextBuilder += "<ANCESTRAL_CONTEXT>\n"; 
        return ancestralContextBuilder;
    }

    /// <summary>
    /// Renders the same sections as ParseContextSummary but without the outer block. It returns an
    /// empty string, not a placeholder, when SummaryContent is null or empty or when no section has
    /// content.
    /// </summary>
    private static string ExtractSummaryInformation(SharedContext sharedContext)
    {
        if (string.IsNullOrEmpty(sharedContext.SummaryContent))
        {
            return "";
        }
        
        var contextSummary = JsonSerializer.Deserialize<ContextSummary>(sharedContext.SummaryContent);
        var summaryParts = new List<string>();

        if (!string.IsNullOrWhiteSpace(contextSummary.ParentContext))
        {
            summaryParts.Add("<ParentContext>\r\n" +
                             $"    {contextSummary.ParentContext}\r\n" +
                             "<ParentContext>");
        }

        if (!string.IsNullOrWhiteSpace(contextSummary.WorkingMemorySummary))
        {
            summaryParts.Add("<WORKING_MEMORY_SUMMARY>\r\n" +
                             $"    {contextSummary.WorkingMemorySummary}\r\n" +
                             "<WORKING_MEMORY_SUMMARY>");
        }

        if (contextSummary.KeyEntities != null && contextSummary.KeyEntities.Any())
        {
            summaryParts.Add("<KEY_ENTITIES>\r\n" +
                            $"    {string.Join(", ", contextSummary.KeyEntities)}\r\n" +
                            "<KEY_ENTITIES>");
        }

        if (contextSummary.KeyFacts != null && contextSummary.KeyFacts.Any())
        {
            summaryParts.Add("<KEY_FACTS>\r\n" +
                             $"{string.Join("\n- ", new[] { "" }.Concat(contextSummary.KeyFacts))}\r\n" +
                             "<KEY_FACTS>");
        }

        return summaryParts.Any() 
            ? string.Join("\n\n", summaryParts)
            : "";
    }
}
