/*
 * One piece of a streamed model response: the content chunk, an end flag, and optional role,
 * finish reason, model, usage counts and metadata.
 */
namespace Selmerel.DataContracts;

public class StreamingToken
{
    public string? Content { get; set; }
    public bool IsComplete { get; set; }
        
    public string? Role { get; set; }
    public string? FinishReason { get; set; }
    public string? Model { get; set; }
    public Dictionary<string, int>? Usage { get; set; }
    public Dictionary<string, object?>? Metadata { get; set; }
}
