/*
 * Support types: an error message with type, text, stack and field index, a list of such messages,
 * and a numbered group of input records.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Match;

public class ErrorMessage
{
    public MessageType MessageType { get; set; }
    public string Message { get; set; }
    public string Stack { get; set; }
    public int FieldIndex { get; set; }
}

public class ErrorMessageList : List<ErrorMessage>
{
}


public class MatchGroup
{
    public int GroupId { get; set; }
    public MatchInputRecord[] Records { get; set; }
}
