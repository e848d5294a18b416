/*
 * A key paired with a value of any type.
 */
namespace Selmerel.Transfer.AiAgent;

public class KVPair
{
    public string Key { get; set; }

    public object Value { get; set; }
}
