/*
 * Pairs a flow document action proposed as a hub with whether it is composite; ToString shows the
 * name and that flag.
 */
namespace Selmerel.Transfer.DataVault;

internal class HubCandidate
{
    public bool IsComposite { get; }
    public FlowDocumentItemAction Action { get; }

    public HubCandidate(FlowDocumentItemAction actionForHub, bool isComposite)
    {
        IsComposite = isComposite;
        Action = actionForHub;
    }

    public override string ToString() =>
        $"{Action.Name} ({(IsComposite ? "Composite" : "Non-Composite")})";
}
