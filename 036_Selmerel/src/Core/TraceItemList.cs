/*
 * Serializable list of TraceItem with no members of its own.
 */
namespace Selmerel.Core;

[Serializable]
public class TraceItemList : List<TraceItem>
{
}
