/*
 * Replaces the selected action with a group entity and a bridge entity. It moves the action's
 * non-key fields into the bridge and links the group to the bridge and to the unselected entity,
 * and the selected entity to the bridge. It then removes the old action and turns the selected and
 * unselected entities into dimensions. Because the CreateTransaction override records the first
 * transaction id, the steps merge into one undo entry.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class MultivaluedAttributeBridgeBuilder : BridgeBuilderBase
{
    public MultivaluedAttributeBridgeBuilder(DataModelDocument document, string selectedEntityName,
        string unSelectedEntity, string selectedActionName) : base(document, selectedEntityName, unSelectedEntity,
        selectedActionName)
    {
    }

    
    protected override string Prefix => "Bridge_";
    protected override string Postfix => "_Group";
    protected override string GroupEntityKeyPostfix => "_Grp_Code";

    public override string Description => "Multivalued Attribute Bridge Builder";

    public override void StartTask()
    {
        AddGroupEntity();
        AddBridgeEntity();
        AddRelationships();

        // The old action is removed only after its fields have been copied to the bridge and the
        // relationships are in place.
        var oldTables = Document.FlowActions.Where(fa => fa.Name == SelectedActionName);
        Remove(oldTables);

        ProcessEntity([SelectedEntityName, UnSelectedEntityName]);
        MergeTransactionsInUndoStack();

        RaiseProgressEvent(Localizable.Strings.FinishedBuilding, completed: true);
    }

    protected override FlowDocumentTransaction CreateTransaction()
    {
        var transaction = new FlowDocumentTransaction(Localizable.Strings.BuildMultivaluedAttributeBridge);
        // Each step gets a fresh transaction under the same label, but only the first one's id is
        // kept as the merge point.
        if (FirstTransaction == Guid.Empty)
        {
            FirstTransaction = transaction.UniqueId;
        }

        return transaction;
    }

    private void AddRelationships()
    {
        RaiseProgressEvent(Localizable.Strings.AddingRelationships, completed: false);

        var relationships = new List<FlowDocumentItemRelationship>();
        relationships.Add(CreateRelationship(
            Document.Actions[GroupEntityName], Document.Actions[BridgeEntityName], RelationshipType.OneToMany));
        relationships.Add(CreateRelationship(
            Document.Actions[GroupEntityName], Document.Actions[UnSelectedEntityName], RelationshipType.OneToOne));
        relationships.Add(CreateRelationship(
            Document.Actions[SelectedEntityName], Document.Actions[BridgeEntityName], RelationshipType.OneToMany));
        AddRelationships(relationships);
    }
}
