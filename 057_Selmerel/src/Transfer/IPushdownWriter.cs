/*
 * Reports how many records a pushdown write affected.
 */
namespace Selmerel.Transfer
{
    public interface IPushdownWriter
    {
        int RecordsAffected { get; }
    }
}
