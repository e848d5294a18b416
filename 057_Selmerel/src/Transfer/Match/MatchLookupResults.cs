/*
 * Pairs a lookup record's bytes with the records found to match it.
 */
namespace Selmerel.Transfer.Match
{
    public class MatchLookupResults
    {
        public byte[] LookupRecord { get; set; }

        /// <summary>
        /// Each read returns a new array copied from Records.
        /// </summary>
        public MatchedRecord[] MatchedRecord => Records.ToArray();

        internal readonly List<MatchedRecord> Records = [];
    }
}
