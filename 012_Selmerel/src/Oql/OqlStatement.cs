/*
 * Base for statements that expose the table they target as an identifier.
 */
namespace Selmerel.Oql
{
    public abstract class OqlStatement : OqlBase
    {
        public abstract OqlIdentifier Table { get; }
    }
}
