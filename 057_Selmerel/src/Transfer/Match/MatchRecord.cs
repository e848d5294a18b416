/*
 * Carries one input record's values, type and errors; the engine variant adds computed engine
 * values visible only inside the assembly.
 */
namespace Selmerel.Transfer.Match;

public class MatchInputRecord
{
    public IReadOnlyCollection<object> InputValues { get; set; }
    public readonly ErrorMessageList Messages = new();
    public bool HasError { get; set; }
    public MatchRecordType RecordType { get; set; }
}

public class MatchEngineRecord: MatchInputRecord
{ 
    internal FieldValue[] EngineValues { get; set; }
}
