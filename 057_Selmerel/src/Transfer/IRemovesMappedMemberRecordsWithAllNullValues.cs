/*
 * Flags whether mapped member records whose values are all null are removed.
 */
namespace Selmerel.Transfer
{
    public interface IRemovesMappedMemberRecordsWithAllNullValues
    {
        bool RemoveMappedMemberRecordsWithAllNullValues { get; }
    }
}
