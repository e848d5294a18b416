/*
 * Pairs a matched record's bytes with its match score.
 */
namespace Selmerel.Transfer.Match;

public class MatchedRecord
{
    public double Score { get; set; }

    public byte[] Record { get; set; }
}
