/*
 * Picks what drives an AI loop; DataSource is the zero default, while None is value four.
 */
namespace Selmerel.Transfer.AiAgent
{
    public enum AiLoopSourceType
    {
        DataSource,
        ForEach,
        Counter,
        While,
        None,
        Children,
    }
}
