/*
 * AI categories, each with display text matching its name; None is 0.
 */
namespace Selmerel.Core
{
    public enum AiCategory
    {
        [EnumDescription("None")]
        None,
        [EnumDescription("Task")]
        Task,
        [EnumDescription("Source")]
        Source,
        [EnumDescription("Connection")]
        Connection
    }
}
