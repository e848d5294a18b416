/*
 * Collects the names of hubs a proposed link would join, with flags for in-place and
 * self-relationship origin; names come from a constructor or from Add.
 */
namespace Selmerel.Transfer.DataVault;

internal class LinkCandidate
{
    public List<string> HubNames { get; } = new List<string>();
    public bool IsInPlace { get; }
    public bool IsFromSelfRelationship { get; }

    public LinkCandidate(bool isInPlace)
    {
        IsInPlace = isInPlace;
    }

    public LinkCandidate(string hubName, bool isInPlace)
    {
        HubNames.Add(hubName);
        IsInPlace = isInPlace;
    }

    public LinkCandidate(IEnumerable<string> hubNames, bool isInPlace, bool isFromSelfRelationship = false)
    {
        // ToList copies the sequence, so later Add calls leave the caller's collection unchanged.
        HubNames = hubNames.ToList();
        IsInPlace = isInPlace;
        IsFromSelfRelationship = isFromSelfRelationship;
    }

    public void Add(string hubName)
    {
        HubNames.Add(hubName);
    }
}
