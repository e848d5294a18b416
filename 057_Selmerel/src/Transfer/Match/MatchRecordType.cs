namespace Selmerel.Transfer.Match
{
    //This enum describes the possible return types of a Match Strategy
    public enum MatchRecordType
    {
        Only,
        Master,
        Input
    }
}
