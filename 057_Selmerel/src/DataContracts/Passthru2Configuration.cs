/*
 * Skip and top record counts, plus a flag for dropping mapped member records whose values are all
 * null.
 */
namespace Selmerel.DataContracts;

public class Passthru2Configuration
{
    public long SkipCount { get; set; }
    public long TopCount { get; set; }
    public bool RemoveMappedMemberRecordsWithAllNullValues { get; set; }
}
