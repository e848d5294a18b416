/*
 * Reports progress as an integer percentage through PercentComplete.
 */
namespace Selmerel.Transfer
{
    public interface IProvidesPercentComplete
    {
        int PercentComplete { get; }
    }
}
