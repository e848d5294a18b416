/*
 * Collects edits to a data model document's actions (tables) and relationships, then applies them
 * to the document as one transaction. Reads go through working copies that are cloned by XML
 * serialization and held in CheckedoutItems, keyed by unique id. Deletions are queued in
 * ToBeRemoved, which the cascading methods consult so they skip doomed items. Relationship edits
 * run SyncForeignKeys to create or reuse foreign key fields in the child layout, and UpdateAction
 * runs PrimaryKeyModified on key changes, which re-keys child relationships down the hierarchy.
 * NotifyObservers must be called last: it writes the checked-out and removed items into the
 * document and the transaction, then notifies the document.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class DataModelModifier : DataModelOperation
{
	public bool SkipCircularRelationships { get; set; } = true;

	/// <summary>
	/// The document whose Actions, Relationships and Views are read here; some methods also change
	/// these lists directly rather than waiting for UpdateTransactions.
	/// </summary>
	public readonly DataModelDocumentBase Document;
	/// <summary>
	/// Receives one TransactionItem per checked-out or removed item in UpdateTransactions, plus the
	/// rename and view-removal entries written by ObjectRenamed and the remove methods.
	/// </summary>
	public readonly FlowDocumentTransaction Txn;

	/// <summary>
	/// Pairs a working copy with the action type it had when first checked out. Later check-outs of
	/// the same id replace Item but keep this ActionType, so something first added stays recorded
	/// as an Add.
	/// </summary>
	[DebuggerDisplay("{nameof(CheckedOutItem)} {Item.GetType()}({Item})")]
	private class CheckedOutItem
	{
		public TransactionActionType ActionType;
		public FlowDocumentItemBase Item;
	}

	/// <summary>
	/// Working copies keyed by UniqueId. Repeated lookups through GetWorkingAction or
	/// GetWorkingRelationship return the instance stored here, so edits made by different methods
	/// accumulate on one object.
	/// </summary>
	private readonly Dictionary<Guid, CheckedOutItem> CheckedoutItems = new();
	/// <summary>
	/// Items queued for deletion, keyed by UniqueId. Relationships are stored as clones. Actions
	/// are stored as the instance passed in by Remove(action) and as clones by Remove(items).
	/// ModifyRelationship, UpdateAction, UpdateTransactions and the parent/child lookups skip ids
	/// found here.
	/// </summary>
	public readonly Dictionary<Guid, FlowDocumentItemBase> ToBeRemoved = new();

	/// <summary>
	/// Takes DbInfo from the document. CreateEntity clones it for new tables, while AddEntity
	/// assigns the same reference.
	/// </summary>
	public DataModelModifier(DataModelDocumentBase document, FlowDocumentTransaction txn)
	{
		Document = document;
		Txn = txn;
		DbInfo = document.DbInfo;
	}

	/// <summary>
	/// Starts a new transaction that carries only the given description.
	/// </summary>
	public DataModelModifier(DataModelDocumentBase document, string description)
		: this(document, new FlowDocumentTransaction(description))
	{
	}

	protected FlowDocumentRelationshipList Relationships => Document.Relationships;

	/// <summary>
	/// Relationships grouped by the name of their parent action, with a visited flag for each.
	/// </summary>
	public Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>> RelationshipsByChild => RebuildRelationshipsByActionWithStatus();

	protected FlowDocumentActionList Actions => Document.Actions;

	public DatabaseInfo DbInfo { get; set; }

	/// <summary>
	/// Builds a dictionary where the key is the parent action name and the value is a list of relationships that have the key as parent, and whether they have been visited.
	/// </summary>
	/// <returns>A dictionary where the key is the parent action name and the value is a list of relationships that have the key as parent, and whether they have been visited.</returns>
	private Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>> RebuildRelationshipsByActionWithStatus()
	{
		// Builds a new dictionary on every call, with every Visited flag false. Visited state is
		// only kept between traversals when the caller reuses the same returned instance.
		var groupByKey = new Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>>();
		foreach (var relationship in Relationships)
		{
			// Relationships whose parent is a fact entity are left out, so a traversal that
			// reaches a fact finds no outgoing relationships from it.
			if (Document.Actions[relationship.ParentActionName].IsFactEntity()) continue;

			var relationshipWithVisitedCheck = new FlowDocumentItemRelationshipWithVisitedCheck { Relationship = relationship };

			// Keys are parent action names, so a lookup by a node name yields that node's outgoing
			// relationships toward its children.
			if (!groupByKey.ContainsKey(relationship.ParentActionName))
			{
				groupByKey[relationship.ParentActionName] = new List<FlowDocumentItemRelationshipWithVisitedCheck>();
			}
			groupByKey[relationship.ParentActionName].Add(relationshipWithVisitedCheck);
		}

		return groupByKey;
	}

    /// <summary>
    /// Perform a depth-first search key assignment travel to determine possible Fact-Dim* paths.
    /// </summary>
    /// <param name="relationship">A FlowDocumentItemRelationshipWithVisitedCheck with child being a Fact.</param>
    /// <param name="relationshipsByChild">A dictionary where the key is the parent action name and the value is a list of relationships that have the key as parent, and whether they have been visited.</param>
    /// <returns>The list of Fact-Dim* paths.</returns>
    public IEnumerable<List<FlowDocumentItemRelationship>> GetNextPossibleFactPaths(FlowDocumentItemRelationship relationship, Dictionary<string, List<FlowDocumentItemRelationshipWithVisitedCheck>> relationshipsByChild)
    {
        // Each fact that is reached keeps only the first path found to it, because TryAdd ignores
        // later paths ending at the same fact.
        var paths = new Dictionary<string, List<FlowDocumentItemRelationship>>();
        var stack = new Stack<string>();
        var currentPath = new Stack<FlowDocumentItemRelationship>();

        var currentParent = relationship.ParentActionName;
        // The starting relationship must be in the dictionary under its parent's name, so First
        // throws when the parent is a fact entity, because such entries were never grouped.
        var currentRelationshipWithVisited = relationshipsByChild[currentParent].First(rel => rel.Relationship.UniqueId == relationship.UniqueId);
        stack.Push(currentParent);
        currentRelationshipWithVisited.Visited = true;
        currentPath.Push(currentRelationshipWithVisited.Relationship);
        // The walk moves from parent to child; stack holds the nodes to return to, and currentPath
        // holds the relationships taken so far.
        currentParent = currentRelationshipWithVisited.Relationship.ChildActionName;

        while (stack.Count > 0)
        {
            if (Document.Actions[currentParent].IsFactEntity())
            {
                // When the starting relationship leads straight to a fact, the loop stops and the
                // result is empty. Example: start A->F with F a fact; the path count is 1, so
                // nothing is returned.
                if (currentPath.Count == 1)
                {
                    break;
                }
                // currentPath.ToList lists the stack from the top, so the path runs from the fact
                // back to the start. Example: A->B (start), then B->F with F a fact, gives [B->F,
                // A->B].
                paths.TryAdd(currentParent, currentPath.ToList());
                if (stack.Count > 0)
                {
                    // After recording, the walk steps back one node and, in this same iteration,
                    // looks for another unvisited relationship from there.
                    currentParent = stack.Pop();
                }
                if (currentPath.Count > 0)
                {
                    currentPath.Pop();
                }
            }
            FlowDocumentItemRelationshipWithVisitedCheck currentRelationship = null;
            if (relationshipsByChild.TryGetValue(currentParent, out var value))
            {
                // Visited flags live on the shared dictionary entries, so each relationship is
                // walked at most once per dictionary. This bounds the walk on cyclic graphs, but
                // an edge already used on one path is not used again on another.
                currentRelationship = value.FirstOrDefault(st => !st.Visited);
            }

            if (currentRelationship is null)
            {
                // backtrack
                if (stack.Count > 0)
                {
                    // Backtracking pops both stacks together. The loop ends once the start node
                    // has been popped, which happens after every relationship reachable from it is
                    // visited.
                    currentParent = stack.Pop();
                }
                if (currentPath.Count > 0)
                {
                    currentPath.Pop();
                }
            }
            else
            {
                stack.Push(currentParent);
                currentRelationship.Visited = true;
                currentPath.Push(currentRelationship.Relationship);
                currentParent = currentRelationship.Relationship.ChildActionName;
            }
        }

        return paths.Values.ToList();
    }

	private void AddToCheckedOut(FlowDocumentItemBase item, TransactionActionType actionType)
	{
		// An existing entry only swaps in the new instance, and its original ActionType (such as
		// Add) is kept.
		if (CheckedoutItems.TryGetValue(item.UniqueId, out var checkedoutItem))
		{
			checkedoutItem.Item = item;
		}
		else
		{
			var newItem = new CheckedOutItem { Item = item, ActionType = actionType };
			CheckedoutItems[item.UniqueId] = newItem;
		}
	}

	public void NotifyObservers()
	{
		// The document lists must hold the working copies before observers read them, so the
		// transaction is applied first.
		UpdateTransactions();
		Document.NotifyObservers(Txn);
	}

	/// <summary>
	/// Marks each as a proposal, so foreign key fields are synced into the child working copies but
	/// the relationship is not added to Relationships and PrimaryKeyModified does not run.
	/// </summary>
	public void BuildProposedRelationships(IEnumerable<FlowDocumentItemRelationship> relationships)
		=> relationships.ForEach(relationship => AddRelationship(relationship, null, creatingProposedRelationship: true));

	/// <summary>
	/// Only use when checking overlaps between old and new fields and you are PLANNING to
	/// overwrite existing FK fields instead of creating new ones. This happens when you're
	/// first creating a relationship through Create -> New Relationship and want to say
	/// "Overwrite ForeignKey field".
	/// </summary>
	public void RemoveLastAddedCheckedOutItem()
	{
		// Takes the last entry in the dictionary's Values enumeration and drops only its
		// bookkeeping entry. The working copy object itself is left as it is, and NotifyObservers
		// will no longer write it.
		var item = CheckedoutItems.Values.LastOrDefault();

		if (item is null)
		{
			return;
		}

		CheckedoutItems.Remove(item.Item.UniqueId);
	}

	private void UpdateTransactions()
	{
		// Queued removals are excluded here so a deleted item is not first re-added or replaced
		// and then removed.
		foreach (var checkedOutItem in CheckedoutItems.Where(item => !ToBeRemoved.ContainsKey(item.Value.Item.UniqueId)))
		{
			// The current document instance is looked up by id before it is replaced, so the
			// transaction keeps both states. Actions are found through Actions.TryGet and
			// everything else through Relationships; a new item is found in neither, so before is
			// null.
			FlowDocumentItemBase before = checkedOutItem.Value.Item is FlowDocumentItemAction oldAction && Actions.TryGet(oldAction.UniqueId, out var act) ? act : Relationships.FirstOrDefault(item => item.UniqueId == checkedOutItem.Value.Item.UniqueId);
			var actionType = checkedOutItem.Value.ActionType;

			var txItem = new TransactionItem(checkedOutItem.Value.Item, actionType, before);
			Txn.Items.Add(txItem);

			switch (checkedOutItem.Value.Item)
			{
				case FlowDocumentItemAction action:
				{
					// Actions are matched by name; a checked-out action whose name is not yet in
					// the list is added.
					if (Actions.Contains(action.Name))
					{
						Actions.Replace(action);
					}
					else
					{
						Actions.Add(action);
					}
					break;
				}
				case FlowDocumentItemRelationship relationship:
				{
					//If a relationship exists between two tables, then it should be 'replaced' and not 'added'.
					var doesRelationshipExist = Relationships.Any(item => item.UniqueId == relationship.UniqueId);
					if (!doesRelationshipExist)
					{
						Relationships.Add(relationship);
					}
					else
					{
						Relationships.Replace(relationship);
					}

					break;
				}
			}
		}

		// Removals run after all adds and replaces. A removed action is also taken out of every
		// view, and every removed item is recorded as a Remove entry.
		ToBeRemoved.Values.ForEach(item =>
		{
			switch (item)
			{
				case FlowDocumentItemAction action:
					Actions.Remove(action.Name);
					Document.Views.ForEach(view => view.Remove(Txn, action.Name));
					break;
				case FlowDocumentItemRelationship relationship:
					Relationships.Remove(relationship);
					break;
			}

			Txn.Items.Add(item, TransactionActionType.Remove);
		});
	}

	private IEnumerable<Guid> GetAllForParentAction(string parentName)
		=> Relationships.GetAllForParentAction(parentName).Where(item => !ToBeRemoved.ContainsKey(item.UniqueId)).Select(item => item.UniqueId);

	private IEnumerable<Guid> GetAllForChildAction(string childName)
		=> Relationships.GetAllForChildAction(childName).Where(item => item.RelationshipType != RelationshipType.Self && item.ParentActionName != item.ChildActionName && !ToBeRemoved.ContainsKey(item.UniqueId)).Select(item => item.UniqueId);

	private IEnumerable<Guid> GetAllForAction(string name)
		=> Relationships.GetAllForAction(name).Select(item => item.UniqueId);

	/// <summary>
	/// Retrieves a copy of the data model entity with the specified name from the data model document.
	/// If the data model entity does not exist, returns null.
	/// </summary>
	/// <param name="name">The name of the data model entity to retrieve.</param>
	/// <returns>A copy of the data model entity with the specified name, or null if it does not exist.</returns>
	public DataModelItemDataEntityTable GetWorkingItemData(string name)
	{
		// Goes through the checked-out working copy. A missing action yields null, and item data
		// that is not an entity table makes the cast throw.
		var action = GetWorkingAction(name);
		return (DataModelItemDataEntityTable)action?.ItemData!;
	}

    /// <summary>
    /// Retrieves a copy of the FlowDocumentItemRelationship with the specified id from the data model document.
    /// </summary>
    /// <param name="id">The id of the data model relationship to retrieve.</param>
    /// <returns>A copy of the data model entity relationship with the specified id, or throws an error if it does not exist.</returns>
    public FlowDocumentItemRelationship GetWorkingRelationship(Guid id)
	{
		// A relationship already checked out is returned as is, so repeated calls share one
		// instance.
		if (CheckedoutItems.TryGetValue(id, out var checkedoutItem))
		{
			return (FlowDocumentItemRelationship)checkedoutItem.Item;
		}

		// First throws when the id is in neither CheckedoutItems nor the document. The clone is
		// checked out as an Update, so it will replace the original in UpdateTransactions.
		var clonedRelationship = Relationships.First(item => item.UniqueId == id).CloneWithXmlSerialization();
		AddToCheckedOut(clonedRelationship, TransactionActionType.Update);
		return clonedRelationship;
	}

	/// <summary>
	/// Retrieves the data model item for the specified action.
	/// </summary>
	public DataModelItemDataEntityTable GetItemData(FlowDocumentItemAction action)
	{
		// Nothing is cloned: the returned data belongs to whichever action instance is passed,
		// whether a working copy or the document's own.
		return (DataModelItemDataEntityTable)action.ItemData!;
	}

	/// <summary>
	/// Retrieves the data model entity (table) with the specified name from the data model document.
	/// If the data model entity does not exist, returns null.
	/// </summary>
	/// <param name="name">The name of the data model entity to retrieve.</param>

	/// <returns>The data model entity with the specified name, or null if it does not exist.</returns>
	public DataModelItemDataEntityTable GetItemWorkingItemData(string name, Guid id)
	{
		// An empty id makes GetWorkingAction resolve the action by name.
		var action = GetWorkingAction(name, id);
		return action is not null ? GetItemData(action) : null;
	}

	/// <summary>
	/// Retrieves the actions whose item data is of the specified type from the data model document.
	/// </summary>
	/// <param name="itemDataType">The type of the item data of the actions to retrieve.</param>
	/// <returns>An IEnumerable of actions whose item data is of the specified type.</returns>
	protected IEnumerable<FlowDocumentItemAction> GetWorkingActionByType(Type itemDataType)
	{
		// Matches the exact runtime type, so subclasses of itemDataType are not returned. It reads
		// the document list, not working copies.
		return Actions.Where(a => a.ItemData.GetType() == itemDataType);
	}

	/// <summary>
	/// Gets a clone of the action for modification
	/// </summary>
	/// <param name="name">the name of the action in the document</param>
	/// <returns>a (clone) copy of the action</returns>
	public FlowDocumentItemAction GetWorkingAction(string name)
	{
		// Resolves the document action by name, then hands over its id so the id-based lookup
		// order below applies.
		var action = Actions[name];
		return GetWorkingAction(action.Name, action.UniqueId);
	}

	/// <summary>
	/// Gets the action with the specified unique id
	/// </summary>
	/// <param name="guid">the unique id of the action in the document</param>
	/// <returns>the action in the document</returns>
	protected FlowDocumentItemAction GetAction(Guid guid)
	{
		var action = Actions[guid];
		return action;
	}

	private FlowDocumentItemAction GetWorkingAction(string name, Guid id)
	{
		// An empty id means "look up by name"; an unknown name yields null before any check-out
		// happens.
		if (id == Guid.Empty)
		{
			if (!Document.Actions.TryGet(name, out var res))
			{
				return null;
			}

			id = res.UniqueId;
		}

		// Lookup order: the checked-out copy first, then an item already in the transaction, and
		// only then a fresh clone from the document.
		if (CheckedoutItems.TryGetValue(id, out var checkedoutItem))
		{
			return (FlowDocumentItemAction)checkedoutItem.Item;
		}

		// An action found in the transaction is returned without being checked out.
		var tx = Txn.Items.Get(id)?.Value as FlowDocumentItemAction;

		if (tx is not null)
		{
			return tx;
		}

		var action = Actions.TryGet(name, id, out var act) ? act : null;

		if (action is null)
		{
			return null;
		}

		// The clone is checked out as an Update, so the document original stays untouched until
		// UpdateTransactions replaces it.
		var clonedAction = action.CloneWithXmlSerialization();
		AddToCheckedOut(clonedAction, TransactionActionType.Update);
		return clonedAction;
	}

	public void Modify(FlowDocumentItemRelationship after,
        ForeignKeyCollisionInfo collisionInfo = null)
	{
		// The relationship is checked out before the lookup. If it is not in the document, the
		// method returns here but UpdateTransactions will still add it.
		AddToCheckedOut(after, TransactionActionType.Update);
		var before = Relationships.Find(after.UniqueId);
		if (before == null) return;

		ModifyRelationship(after, before, collisionInfo);
	}

	public void ModifyRelationship(FlowDocumentItemRelationship after,
        FlowDocumentItemRelationship before = null,
        ForeignKeyCollisionInfo collisionInfo = null)
	{
		// Requires both action names to be non-blank, since the working copies below are resolved
		// from them.
		bool PassesBasicCheck(FlowDocumentItemRelationship relationship)
		{
			if (string.IsNullOrWhiteSpace(relationship.ParentActionName) ||
			    string.IsNullOrWhiteSpace(relationship.ChildActionName))
			{
				return false;
			}

			return relationship.Elements.All(_ => !string.IsNullOrWhiteSpace(relationship.ParentActionName)
			                                      && !string.IsNullOrWhiteSpace(relationship.ChildActionName));
		}

		// Edits are ignored when the relationship or either of its ends is queued for removal, so
		// a cascade from a deletion does not rebuild it.
		if (ToBeRemoved.ContainsKey(after.UniqueId) || ToBeRemoved.ContainsKey(after.ParentId) || ToBeRemoved.ContainsKey(after.ChildId))
		{
			return;
		}

		if (before is null)
		{
			// When no before state is given, the document's current instance is used; First throws
			// if the relationship is not in the document.
			before = Relationships.First(item => item.UniqueId == after.UniqueId);
		}


		//Check if relationships have no Action name or any of the elements can be missed
		if (!PassesBasicCheck(after))
		{
			return;
		}

		// The clone is taken before SyncForeignKeys changes the child, so PrimaryKeyModified and
		// UpdateAction can compare against the child's prior state.
		var relationshipWorkingItemData = GetWorkingAction(after.ChildActionName, after.ChildId).CloneWithXmlSerialization();
		// The same checked-out child instance that the clone came from; every change below lands
		// on it.
		var child = GetWorkingAction(after.ChildActionName, after.ChildId);
		var childAfterItemData = GetItemData(child);

		var primaryKeyModified = SyncForeignKeys(after, collisionInfo);

		// Elements whose parent key is unchanged but whose child field name was edited rename the
		// matching child field. Example: an element mapping parent CustomerId from child
		// CustomerId to CustFk renames that field to MakeValidName("CustFk").
		after.Elements.Where(item => before.Elements.Any(be => be.ParentElementId == item?.ParentElementId &&
		                                                       be.ChildElement != item?.ChildElement)).ForEach(item =>
		{
			var field = childAfterItemData.DbLayout.GetField(item.ChildElement, item.ChildElementId);
			item.ChildElement = Common.MakeValidName(item.ChildElement ?? field.Name);
			field.Name = item.ChildElement;
		});

		RefreshLinks(after);

		// Child fields that were used by an element before but by none now (compared by
		// ChildElementId) are deleted from the child layout. Elements with an empty ChildElementId
		// are ignored.
		before.Elements.Where(item => item.ChildElementId != Guid.Empty && after.Elements.All(ae => ae.ChildElementId != item.ChildElementId)).ForEach(item =>
		{
			var field = childAfterItemData.DbLayout.GetField(item.ChildElement, item.ChildElementId);
			if (field != null)
				childAfterItemData.DbLayout.Fields.Remove(field.Name);
		});

		// A change of relationship type or of mandatory status can alter whether the foreign key
		// is part of the child's primary key, so it cascades to the child's own children like a
		// key change.
		if (primaryKeyModified || after.RelationshipType != before.RelationshipType || after.IsMandatory != before.IsMandatory)
		{
			PrimaryKeyModified(child, relationshipWorkingItemData);
		}

		// Data vault system entity types stop before UpdateAction, so no link refresh or index
		// cleanup runs on such a child.
		if (DataModelItemDataEntityTable.GetDataVaultSystemEntityTypes().Contains(childAfterItemData.EntityType))
		{
			return;
		}

		UpdateAction(child, relationshipWorkingItemData);
	}

	protected FlowDocumentItemAction CreateEntity(string name, DataModelEntityType entityType)
	{
		// Creates a new action with the DmTable template; it is returned without being added to
		// the document.
		var action = new FlowDocumentItemAction("DmTable", name);
		var data = GetItemData(action);

		// A table that starts without a schema takes DbInfo.Schema. If that is also blank, the
		// provider's default schema is used below.
		data.TableInfo = new TableInfo(name, string.IsNullOrWhiteSpace(data.TableInfo.Schema) ? DbInfo.Schema : data.TableInfo.Schema);

		var dbInfo = DbInfo.CloneWithXmlSerialization();
		if (string.IsNullOrWhiteSpace(data.TableInfo.Schema))
		{
			data.TableInfo.Schema = DbInfo.GetProvider().GetDefaultSchema(DbInfo);
		}

		// The layout and the table data share one cloned DbInfo, whose TableInfo points back to
		// the table's TableInfo, so schema and name stay consistent between them.
		data.DbLayout.DbInfo = data.DbInfo = dbInfo;
		data.DbLayout.TableName = data.TableInfo.Name;
		data.EntityType = entityType;
		data.DbLayout.DbInfo.TableInfo = data.TableInfo;
		return action;
	}

	/// <summary>
	/// Re-aligns one table after an edit: SCD links, indexes and domain-bound fields, then
	/// relationships in both directions, then index include columns. before is the table's state
	/// prior to the edit.
	/// </summary>
	private void RefreshLinks(FlowDocumentItemAction action, FlowDocumentItemAction before)
	{
		var itemData = GetItemData(action);
		var itemDataBefore = GetItemData(before);
		if (Document is DataModelDocument)
		{
			// Clear the related SCD field name of the fields that are not SCD fields
			foreach (var item in itemData.DbFields.Where(x => x.ScdFieldType == ScdFieldType.NotUsed))
			{
				item.RelatedScdFieldName = null;
			}
		}

		if (Document is DataModelDocument dataModelDocument)
		{
			// Iterates a snapshot because indexes that RepairIndex cannot fix are removed from the
			// same list.
			foreach (var index in itemData.Indexes.ToArray())
			{
				if (!dataModelDocument.RepairIndex(itemData, index))
				{
					itemData.Indexes.Remove(index.Name, index.UniqueId);
				}
			}
		}

		itemData.DbFields.ForEach(UpdateTheDomain);
		// Covers relationships where this table is the child and holds the foreign keys. When any
		// element's child field is missing from the layout, the foreign key fields are rebuilt
		// before names and ids are re-resolved.
		foreach (var relationship in GetAllForChildAction(action.Name).Select(GetWorkingRelationship).Where(item => item.RelationshipType != RelationshipType.Self && item.ParentActionName != item.ChildActionName).ToArray())
		{
			if (relationship.Elements.Any(item => itemData.DbLayout.GetField(item.ChildElement, item.ChildElementId) is null))
			{
				// regenerate the relationship?
				RepairRelationship(relationship);
			}

			RefreshLinks(relationship);
		}

		// Covers relationships where this table is the parent. Only self relationships are
		// repaired here, because for them this table is also the child that holds the foreign key
		// fields.
		foreach (var relationship in GetAllForParentAction(action.Name).Select(GetWorkingRelationship).ToArray())
		{
			if (relationship.IsSelfRelationship)
			{
				if (relationship.Elements.Any(item => itemData.DbLayout.GetField(item.ChildElement, item.ChildElementId) is null))
				{
					// regenerate the relationship?
					RepairRelationship(relationship);
				}
			}

			RefreshLinks(relationship);
		}

		if (Document is DataModelDocument)
		{
			// Remove the include columns of fields that no longer exist
			var afterFields = itemData.DbFields.ToList().Select(x => x.ColumnName);
			var beforeFields = itemDataBefore.DbFields.ToList().Select(x => x.ColumnName);
			itemData.Indexes.ForEach(x =>
			{
				x.IncludeColumns.RemoveAll(item =>
				{
					var tempCol = beforeFields.Where(fieldName => !afterFields.Contains(fieldName));
					return tempCol.Contains(item);
				});
			});
		}

		return;

		// Only applies in a DataModelDocument, and only to fields whose domain resolves. The field
		// then takes the domain's type, length, nullability, SCD and fact settings, and
		// active/inactive values, and the DB type name is computed by the provider.
		void UpdateTheDomain(DbLayoutField obj)
		{
			if (Document is not DataModelDocument document)
			{
				return;
			}

			if (string.IsNullOrWhiteSpace(obj.DomainName) || !document.Domains.TryGet(obj.DomainName, obj.DomainId, out var domain))
			{
				return;
			}

			obj.DomainId = domain.UniqueId;
			obj.DomainName = domain.Name;

			obj.DataType = domain.DataType;
			obj.CoreDbType = domain.CoreDbType;
			obj.Length = domain.Length;
			obj.DecimalLength = domain.DecimalLength;
			obj.AllowsNull = domain.AllowsNull;
			obj.ScdFieldType = domain.ScdFieldType;
			obj.FactFieldType = domain.FactFieldType;
			obj.ActiveValue = domain.ActiveValue;
			obj.InactiveValue = domain.InactiveValue;

			obj.DbDataTypeName = Document.DbInfo?.GetProvider().DbTypeProcessor.GetDbDataType(domain, Document.DbInfo)
				.Name;
		}

		// Drops elements whose parent key field no longer exists, and creates a foreign key field
		// in this table for each element whose child field is missing.
		void RepairRelationship(FlowDocumentItemRelationship relationship)
		{
			var parentItemData = GetWorkingItemData(relationship.ParentActionName);
			var foreignKeyAdded = false;
			foreach (var relKey in relationship.Elements.ToArray())
			{
				var pk = (DbLayoutField)parentItemData.DbLayout.GetField(relKey.ParentElement, relKey.ParentElementId);
				if (pk is null)
				{
					relationship.Elements.Remove(relKey);
					continue;
				}

				var fk = (DbLayoutField)itemData.DbLayout.GetField(relKey.ChildElement, relKey.ChildElementId);
				// Reassigned on each element that has a parent key, so after the loop it reflects
				// the last such element.
				foreignKeyAdded = fk is null;
				fk ??= itemData.DbLayout.AddForeignKeyField(pk);
				// Foreign keys of a Parent relationship belong to the child's primary key; for
				// every other type they are not key fields.
				fk.IsPrimaryKey = relationship.RelationshipType == RelationshipType.Parent;
				relKey.ParentElementId = pk.UniqueId;
				relKey.ParentElement = pk.Name;
				relKey.ChildElementId = fk.UniqueId;
				relKey.ChildElement = fk.Name;
				fk.RelationshipId = relationship.UniqueId;
				fk.PrimaryKeyFieldId = pk.UniqueId;
			}

			relationship.Elements.RemoveAll(item => item.ParentElement is null || item.ChildElement is null);

			// A new foreign key that is part of the primary key changes this table's key, so its
			// own child relationships are re-keyed as well.
			if (foreignKeyAdded && relationship.RelationshipType == RelationshipType.Parent)
			{
				PrimaryKeyModified(action, before);
			}
		}
	}

	private void RefreshLinks(FlowDocumentItemRelationship relationship)
	{
		// Relationships pointing to an action name not in the document are left untouched.
		if (!Actions.Contains(relationship.ParentActionName) || !Actions.Contains(relationship.ChildActionName))
		{
			return;
		}
		// Both ends are resolved by name and id into working item data, which checks them out.
		var parent = GetItemWorkingItemData(relationship.ParentActionName, relationship.ParentId);
		var child = GetItemWorkingItemData(relationship.ChildActionName, relationship.ChildId);

		// Names are taken from the current item data, so a rename made on the table data carries
		// over into the relationship, and the ids are then looked up by those names.
		relationship.ChildActionName = child.Name;
		relationship.ParentActionName = parent.Name;

		relationship.ParentId = Actions[parent.Name].UniqueId;
		relationship.ChildId = Actions[child.Name].UniqueId;

		relationship.Elements.RemoveAll(item => item.ChildElement is null || item.ParentElement is null);

		// add any missing key elements
		foreach (var kf in parent.DbLayout.PrimaryKeyFields.Where(kf => !relationship.Elements.Any(item => item.ParentElement == kf.Name) && !relationship.Elements.Any(item => item.ParentElementId == kf.UniqueId)))
		{
			var relKey = new FlowDocumentRelationshipElement { ParentElementId = kf.UniqueId, ParentElement = kf.Name };

			var fk = child.DbLayout.DbFields.FirstOrDefault(item => item.RelationshipId == relationship.UniqueId && item.PrimaryKeyFieldId == relKey.ParentElementId);

			relKey.ChildElement = fk?.Name;
			relKey.ChildElementId = fk?.PrimaryKeyFieldId;
			relationship.Elements.Add(relKey);
		}

		// Re-resolves every element against the current layouts and overwrites the ids and names
		// with what is found; a field that is not found leaves nulls.
		foreach (var elem in relationship.Elements)
		{
			var pk = parent.DbLayout.GetField(elem.ParentElement, elem.ParentElementId);

			var fk = (DbLayoutField)child.DbLayout.GetField(elem.ChildElement, elem.ChildElementId);

			elem.ParentElementId = pk?.UniqueId;
			elem.ParentElement = pk?.Name;

			elem.ChildElementId = fk?.UniqueId;
			elem.ChildElement = fk?.Name;

			if (fk is not null)
			{
				// Tags the child field so later lookups can link it back to this relationship and
				// to its parent key.
				fk.RelationshipId = relationship.UniqueId;
				fk.PrimaryKeyFieldId = pk?.UniqueId;
			}
		}
	}

	public void AddRelationships(IEnumerable<FlowDocumentItemRelationship> list)
	{
		list.ForEach(AddRelationship);
	}

	public void AddRelationship(FlowDocumentItemRelationship relationship, string childActionName)
	{
		// Only cardinality, parent name, type and aliases are set on the DbRelationship, with
		// childActionName as the child, before the relationship is built from it.
		FlowDocumentItemRelationship dbSpecificRelationship = GetDbRelationship(relationship, childActionName);
		AddRelationship(dbSpecificRelationship);
	}

	public void BuildProposedRelationship(FlowDocumentItemRelationship relationship, string childActionName)
	{
		FlowDocumentItemRelationship dbSpecificRelationship = GetDbRelationship(relationship, childActionName);
		BuildProposedRelationship(dbSpecificRelationship);
	}

	private static FlowDocumentItemRelationship GetDbRelationship(FlowDocumentItemRelationship relationship, string childActionName)
	{
		var dummyDbRelationship = new DbRelationship
		{
			Cardinality = relationship.Cardinality,
			ParentObjectName = relationship.ParentActionName,
			ChildObjectName = childActionName,
			RelationshipType = relationship.RelationshipType,
			ParentAlias = relationship.ParentAlias,
			ChildAlias = relationship.ChildAlias,
		};

		var dbSpecificRelationship = new FlowDocumentItemRelationship(dummyDbRelationship);
		return dbSpecificRelationship;
	}

	public void AddRelationship(FlowDocumentItemRelationship relationship)
	{
		AddRelationship(relationship, collisionInfo: null);
	}

	public void BuildProposedRelationship(FlowDocumentItemRelationship relationship)
	{
		AddRelationship(relationship, null, true);
	}

	protected bool ParentOrChildIsDerivedEntity(FlowDocumentItemRelationship relationship)
	{
		// IsDerivedEntity goes through GetWorkingAction, so this check checks out both ends.
		return IsDerivedEntity(relationship.ParentActionName) || IsDerivedEntity(relationship.ChildActionName);
	}

	bool ParentAndChildAreDerivedEntities(FlowDocumentItemRelationship relationship)
	{
		return IsDerivedEntity(relationship.ParentActionName) && IsDerivedEntity(relationship.ChildActionName);
	}

    public void AddRelationship(FlowDocumentItemRelationship relationship, ForeignKeyCollisionInfo collisionInfo, bool creatingProposedRelationship = false, bool skipCircularRelationships = true)
	{
		DataModelItemDataEntityTable parentItemData;

		// Relationships between two derived entities are ignored.
		if (ParentAndChildAreDerivedEntities(relationship))
		{
			return;
		}

		// The circular check runs only when skipCircularRelationships is false and the
		// relationship is not a self relationship. A non-null result from FindCheckCircular aborts
		// with a TransferException.
		if (relationship.ParentActionName != relationship.ChildActionName && !skipCircularRelationships)
		{
			var circularRelationship = Document.FindCheckCircular(new[] { relationship }, null);

			var isCircular = circularRelationship is not null &&
			                                       !ParentAndChildAreDerivedEntities(relationship);

			if (isCircular)
			{
				throw new TransferException(Localizable.Messages.CreatingThisRelationshipWillResultInCircularDepenedency.Text);
			}
		}

		void AddRelationshipElements()
		{
			foreach (var pk in parentItemData.DbLayout.PrimaryKeyFields)
			{
				var keyElement = new FlowDocumentRelationshipElement
				{
					ParentElementId = pk.UniqueId,
					ParentElement = pk.Name,
				};

				relationship.Elements.Add(keyElement);
			}
		}

		// The relationship is checked out as an Add before the checks below, so it stays in
		// CheckedoutItems even when the method returns early.
		AddToCheckedOut(relationship, TransactionActionType.Add);
		var parent = GetWorkingAction(relationship.ParentActionName, relationship.ParentId);
		var child = GetWorkingAction(relationship.ChildActionName, relationship.ChildId);
		// The clone is taken before the null check, so a missing child gives a null clone and
		// the method returns below.
		var before = child?.CloneWithXmlSerialization();

		if (parent is null || child is null)
		{
			return;
		}

		// Assigned here because the local AddRelationshipElements reads it.
		parentItemData = GetWorkingItemData(parent.Name);

		// A parent without a primary key has nothing to migrate, so nothing more happens.
		if (parentItemData.DbLayout.HasPrimaryKey is false)
		{
			return;
		}

		// Maintain the action names too
		relationship.ParentActionName = parent.Name;
		relationship.ParentId = parent.UniqueId;
		relationship.ChildActionName = child.Name;
		relationship.ChildId = child.UniqueId;
		// Runs after the names and ids are normalized, so the unique names are assigned against
		// the resolved ends.
		Document.AssignUniqueNames(relationship);
		// Elements passed in by the caller are kept; otherwise one element is built per parent key
		// field, whose child side SyncForeignKeys fills in.
		if (relationship.Elements.Count == 0)
		{
			AddRelationshipElements();
		}

		var primaryKeyModified = SyncForeignKeys(relationship, collisionInfo, creatingProposedRelationship);
		// Proposals leave the rest of the model alone, so no cascade runs for them.
		if (primaryKeyModified && !creatingProposedRelationship)
		{
			PrimaryKeyModified(child, before);
		}

		if (!creatingProposedRelationship)
		{
			// Added straight to the document list, so UpdateTransactions later finds it by id and
			// replaces it with the checked-out instance.
			Relationships.Add(relationship);
		}
	}

	public void AddRelationshipWithoutChecksAndRepairs(FlowDocumentItemRelationship relationship)
	{
		// Only checks out the relationship, verifies both ends exist and assigns unique names. No
		// elements are built and no foreign keys are synced; UpdateTransactions adds it to the
		// document.
		AddToCheckedOut(relationship, TransactionActionType.Add);
		var parent = GetWorkingAction(relationship.ParentActionName, relationship.ParentId);
		var child = GetWorkingAction(relationship.ChildActionName, relationship.ChildId);

		if (parent is null || child is null)
		{
			throw new InvalidOperationException(Localizable.Messages.ParentOrChildActionNotFoundInRelationship.Text);
		}

		Document.AssignUniqueNames(relationship);
	}

	public void AddRelationshipsWithoutChecksAndRepairs(IEnumerable<FlowDocumentItemRelationship> relationships)
		=> relationships.ForEach(AddRelationshipWithoutChecksAndRepairs);

	private bool IsDerivedEntity(string actionName)
	{
		// Resolves the action by name through GetWorkingAction, which checks it out.
		var itemData = GetWorkingAction(actionName).ItemData;
		return itemData is IDerivedEntity;
	}

	public void SyncRelationships(IEnumerable<FlowDocumentItemRelationship> beforeUpdate, List<FlowDocumentItemRelationship> updatedRelationships, ForeignKeyCollisionInfoList fkCollisions)
	{
		// removed relationships
		var removed = beforeUpdate.Except(updatedRelationships);
		removed.ForEach(rel => Remove(rel, true));

		// modified relationships
		foreach (var relationship in updatedRelationships)
		{
			// Each relationship gets the collision resolution recorded for it, and is null when
			// none was recorded.
			Modify(relationship, fkCollisions.Find(relationship));
		}
	}

	public void SyncEntities(IEnumerable<DataModelItemDataEntityTable> modified, IEnumerable<DataModelItemDataEntityTable> original, string currentView)
	{
		// Entities are matched to actions by UniqueId; originals without a match in the modified
		// set are removed together with their dependent actions.
		var removed = original.Where(org => modified.All(mod => mod.UniqueId != org.UniqueId)).ToList();
		removed.ForEach(entity =>
		{
			var action = Actions.First(action => action.UniqueId == entity.UniqueId);
			Remove(action);
		});
		foreach (var entity in modified)
		{
			var actionBefore = Actions.First(action => action.UniqueId == entity.UniqueId);
			// The edited entity is placed into a clone of its action, so the document action stays
			// the "before" state for UpdateAction.
			var actionAfter = actionBefore.CloneWithXmlSerialization();
			actionAfter.ItemData = entity;

			UpdateAction(actionAfter, actionBefore);

			if (actionBefore.Name == entity.Name) continue;

			// A rename is applied after the update, through ObjectRenamed, so views, the action
			// list and relationships all switch to the new name.
			ObjectRenamed(entity.Name, actionBefore.Name, currentView);
		}
	}

	/// <summary>
	/// Syncs the foreignkeys in the Children with the parent
	/// </summary>
	/// <param name="relationship"></param>
	/// <returns>flag to indicate whether a child's primary key was modified</returns>
	private bool SyncForeignKeys(FlowDocumentItemRelationship relationship, ForeignKeyCollisionInfo collisionInfo, bool creatingProposedRelationship = false)
	{
        // Works on the working copies of both ends, so new or changed foreign key fields land in
        // the child copy that UpdateTransactions later writes back.
        var childAfterItemData = GetWorkingItemData(relationship.ChildActionName);
		var parentItemData = GetWorkingItemData(relationship.ParentActionName);
		var primaryKeyModified = false;

		// Derived entities get no foreign key fields.
		if (childAfterItemData is IDerivedEntity)
		{
			return false;
		}

        // Iterates a snapshot because elements whose parent key disappeared are removed from the
        // same list.
        foreach (var relKey in relationship.Elements.ToArray())
		{
			var pk = (DbLayoutField)parentItemData.Layout.GetField(relKey.ParentElement, relKey.ParentElementId);
			if (pk is null)
			{
				// parent key no longer exists, remove ref.
				relationship.Elements.Remove(relKey);
				continue;
			}

			var fk = GetOrCreateFkField(relKey, pk);

			SetElementIds(relationship, fk, relKey, pk);
		}

		// Set inside GetOrCreateFkField through the closure. Each call overwrites it, except the
		// early return for a Parent relationship whose field is already a key.
		return primaryKeyModified;

            DbLayoutField GetOrCreateFkField(FlowDocumentRelationshipElement relKey, DbLayoutField pk)
			{
				// The child field name defaults to the parent key name. Example: no child element
				// and parent key "CustomerId" give "CustomerId".
				var fieldName = string.IsNullOrWhiteSpace(relKey.ChildElement) ? pk.Name : relKey.ChildElement;

				DbLayoutField fk = default;
				(DbLayoutField pk, DbLayoutField fk, BaseField existing) combinedField = (pk, null, null);

				if (childAfterItemData.DbLayout.Fields.TryGet(fieldName, out combinedField.existing))
				{
					var @field = (DbLayoutField)combinedField.existing;

					// Make sure it isn't a foreign key pointing to a different entity
					if (!HasRelationshipChange() && (IsConnectedToThisRelationship(@field) || IsDeadForeignKeyReference(@field) || creatingProposedRelationship))
					{
						fk = @field;
						if (fk.Name != fieldName)
						{
							// This means the foreign key should be updated. Maybe the PK's name was changed
							fk.Name = fieldName;
						}
					}
					// this is already a foreign key field of it's own
					// or another field
					else if (collisionInfo is not null)
					{
						// proceed with resolution
						fieldName = GetFieldNameFromCollisionInfo(@field, fieldName, ref combinedField);
					}
					else
					{
						// just rename and add
						fieldName = fieldName.GetUniqueName(proposed => !childAfterItemData.DbLayout.Fields.Contains(proposed));
					}
				}

				if (fk is not null)
				{
					fk.IsForeignKey = true;
				}

				var found = fk is not null;

				// When no field could be reused, a new foreign key field is created under the
				// resolved name.
				fk ??= childAfterItemData.DbLayout.AddForeignKeyField(pk, fieldName);
				combinedField.fk = fk;

				// A reused field takes the parent key's type details and relationship tags, and
				// may get a new column name from the collision resolution.
				if (found)
				{
					UpdateElementsFromCollision(fk, pk);
					if (ShouldRenameMigratingField(ref combinedField))
					{
						RenameMigratingField(ref combinedField);
					}
				}


				relKey.ChildElementId = fk.UniqueId;
				relKey.ChildElement = fk.Name;

				// In a Parent relationship a field that is already a primary key needs no flag
				// changes, so nothing is reported as modified.
				if (relationship.RelationshipType == RelationshipType.Parent && fk.IsPrimaryKey)
					return fk;

				var pkModified = fk.IsPrimaryKey;

				fk.IsPrimaryKey = relationship.RelationshipType == RelationshipType.Parent;
				// Only optional, non-Parent foreign keys that are not key fields may hold nulls.
				fk.AllowsNull = (!relationship.IsMandatory && relationship.RelationshipType != RelationshipType.Parent) && !fk.IsPrimaryKey;

				// Reports a change when the key flag flipped, or when a reused field now belongs
				// to a Parent relationship. Example: a new field in a Parent relationship goes
				// from non-key to key, so the result is true.
				primaryKeyModified = pkModified != fk.IsPrimaryKey || (found && relationship.RelationshipType == RelationshipType.Parent);

				return fk;

                bool HasRelationshipChange()
					{
						// Finds relationships that already link this parent to this child;
						// Intersect keeps those returned by both lookups.
						var parentRels =
							Relationships.GetAllForParentAction(parentItemData.Name);
						var childRels =
							Relationships.GetAllForChildAction(childAfterItemData.Name);
						var existingConnectingRels = parentRels.Intersect(childRels).ToList();

						if (!existingConnectingRels.Any())
						{
							return false;
						}

						foreach (var existingConnectingRel in existingConnectingRels)
						{
							// Relationships checked out as updates are the ones being edited right
							// now, so they are not treated as a competing link.
							if (CheckedoutItems.TryGetValue(existingConnectingRel.UniqueId, out var checkedOutItem))
							{
								if(checkedOutItem.ActionType == TransactionActionType.Update)
								{
									// if it's checked out as an update then don't consider it when comparing for relationship changes
									continue;
								}
							}
							// An equal relationship already exists, so the field with this name
							// belongs to it and must not be taken over.
							if (AreRelationshipsEqual(relationship, existingConnectingRel))
							{
								return true;
							}
						}

						return false;
					}

                bool IsConnectedToThisRelationship(DbLayoutField field)
					{
						// this field is connected to this relationship
						return field.RelationshipId == relationship.UniqueId;
					}

                bool IsDeadForeignKeyReference(DbLayoutField field)
					{
						// this field no longer references anything
						return field.RelationshipId == Guid.Empty && AllResolutionTypesAreReplaceChildField() && (!relationship.IsSelfRelationship || !field.IsPrimaryKey);
					}

                bool AllResolutionTypesAreReplaceChildField()
					{
						// without collision info, or when every collision is resolved by replacing the child field, the existing field may be reused
						if (collisionInfo is not null)
						{
							// Without collision info the method returns true below, so any
							// untagged field is eligible.
							return collisionInfo.CollisionFields.All(cf => cf.ResolutionType == ForeignKeyCollisionResolutionType.ReplaceChildField);
						}

						return true;
					}

                bool ShouldRenameMigratingField(ref (DbLayoutField pk, DbLayoutField fk, BaseField existing) combinedField)
					{
						// if a collision resolution instructed that the migrating field be named differently
						return collisionInfo?.GetField(combinedField.pk.Name)?.ResolutionType == ForeignKeyCollisionResolutionType.RenameMigratingField;
					}

				void RenameMigratingField(ref (DbLayoutField pk, DbLayoutField fk,
                    BaseField existing) combinedField)
					{
						combinedField.fk.ColumnName =
							collisionInfo?.GetField(combinedField.pk.Name)?.NewName;
					}

                string GetFieldNameFromCollisionInfo(DbLayoutField field, string fieldName,
                    ref (DbLayoutField pk, DbLayoutField fk, BaseField existing) combinedField)
					{
						// A name clash that the collision info does not cover aborts with a
						// TransferException naming the field.
						var collision = collisionInfo.GetField(fieldName);
						if (collision is null)
						{
							throw new TransferException(string.Format(Localizable.Messages.ForeignKeyFieldP0NameConflictsWithAnotherField.Text, fieldName));
						}

						switch (collision.ResolutionType)
						{
							// The existing child field moves aside to the new name, freeing the
							// original name for the new foreign key.
							case ForeignKeyCollisionResolutionType.RenameChildField:
							{
								combinedField.existing.Name = field.ColumnName = collision.NewName;
								break;
							}
							// The existing field keeps its name and the new foreign key takes the
							// new name.
							case ForeignKeyCollisionResolutionType.RenameMigratingField:
							{
								// this will be a different table
								fieldName = collision.NewName;
								break;
							}
							// The existing field is deleted, and the new foreign key is created
							// under the original name.
							case ForeignKeyCollisionResolutionType.ReplaceChildField:
							{
								childAfterItemData.DbLayout.Fields.Remove((field.Name));
								break;
							}
						}

						return fieldName;
					}

                void UpdateElementsFromCollision(DbLayoutField fk, DbLayoutField pk)
					{
						fk.DataType = pk.DataType;
						fk.CoreDbType = pk.CoreDbType;
						fk.DbDataTypeName = pk.DbDataTypeName;
						fk.Length = pk.Length;
						fk.DecimalLength = pk.DecimalLength;
						fk.DomainId = pk.DomainId;
						fk.DomainName = pk.DomainName;
						// Computed before the key flag is updated; the caller recomputes it after
						// setting IsPrimaryKey.
						fk.AllowsNull = (!relationship.IsMandatory && relationship.RelationshipType != RelationshipType.Parent) && !fk.IsPrimaryKey;
						fk.RelationshipId = relationship.UniqueId;
						fk.PrimaryKeyFieldId = pk.UniqueId;
					}
            }
	}

	/// <summary>
	/// Equal means the same parent and child names, the same element count, and each element's
	/// parent and child names found somewhere in the other list. The two names are checked
	/// separately rather than as pairs.
	/// </summary>
	private static bool AreRelationshipsEqual(FlowDocumentItemRelationship r1, FlowDocumentItemRelationship r2)
	{
		if (r1.ParentActionName != r2.ParentActionName)
		{
			return false;
		}

		if (r1.ChildActionName != r2.ChildActionName)
		{
			return false;
		}

		if (r1.Elements.Count != r2.Elements.Count)
		{
			return false;
		}

		foreach (var element in r1.Elements)
		{
			if (r2.Elements.All(item => item.ParentElement != element.ParentElement))
			{
				return false;
			}

			if (r2.Elements.All(item => item.ChildElement != element.ChildElement))
			{
				return false;
			}
		}

		return true;
	}

	private void SetElementIds(FlowDocumentItemRelationship relationship, DbLayoutField fk, FlowDocumentRelationshipElement relKey, DbLayoutField pk)
	{
		// Rewrites the element from the fields that were actually used, so renames or replacements
		// made during collision handling are reflected in the relationship.
		fk.RelationshipId = relationship.UniqueId;

		relKey.ChildElementId = fk.UniqueId;
		relKey.ChildElement = fk.Name;
		relKey.ParentElementId = pk.UniqueId;
		relKey.ParentElement = pk.Name;
	}

	/// <summary>
	/// Called for an action whose primary key changed, with its prior state. Every relationship
	/// where it is the parent is rebuilt from the new key, and ModifyRelationship carries the
	/// change down to the children.
	/// </summary>
	private void PrimaryKeyModified(FlowDocumentItemAction parentActionAfter, FlowDocumentItemAction parentBefore)
	{
		var before = GetItemData(parentBefore);
		var after = GetItemData(parentActionAfter);
		// The new key fields, which RepairRelationship uses to rebuild each relationship's
		// elements.
		var afterFields = after.DbLayout.DbFields.Where(item => item.IsPrimaryKey).ToArray();

		// Looked up under the old name, since the relationships still carry it; removed
		// relationships are filtered out.
		var relationships = GetAllForParentAction(before.Name).Select(GetWorkingRelationship).ToArray();
		if (relationships.Length == 0)
		{
			return;
		}

		foreach (var relationship in relationships)
		{
			if (relationship.RelationshipType == RelationshipType.Self)
			{
				continue;
			}


			if (!after.DbLayout.PrimaryKeyFields.Any())
			{
				// primary key was deleted, delete all relationships
				Remove(relationship, false);
				continue;
			}


			if (relationship.IsSelfRelationship)
			{
				continue;
			}

			// entity has a primary key
			// repair the relationship
			var temp = relationship.CloneWithXmlSerialization();
			RepairRelationship(relationship);

			ModifyRelationship(relationship, temp);
		}

		return;

		void RepairRelationship(FlowDocumentItemRelationship relationship)
		{
			// Elements are rebuilt from scratch with only parent sides; SyncForeignKeys inside
			// ModifyRelationship fills in the child fields.
			relationship.Elements.RemoveRange(0, relationship.Elements.Count);
			afterFields.ForEach(fieldAdded =>
			{
				if (relationship.Elements.Any(item => item.ParentElementId == fieldAdded.UniqueId))
				{
					return;
				}

				var keyElement = new FlowDocumentRelationshipElement
				{
					ParentElementId = fieldAdded.UniqueId,
					ParentElement = fieldAdded.Name,
				};

				relationship.Elements.Add(keyElement);
			});
		}
	}

	public void RemoveAllRelationships(bool deleteForeignKeys = false)
	{
		// Iterates a snapshot because Remove takes relationships out of the document list.
		Relationships.ToArray().ForEach(item => Remove(item, deleteForeignKeys));
	}

	/// <summary>
	/// Resets the primary keys to remove all the relationships
	/// </summary>
	public void ResetAllPrimaryKeys()
	{
		// Relationships are dropped first, keeping the foreign key fields, so the key changes
		// below have nothing to cascade into.
		foreach (FlowDocumentItemAction item in Actions)
		{
			Document.Relationships.GetAllForParentAction(item.Name).ToArray().ForEach(relationship => Remove(relationship, false));
		}
		foreach (FlowDocumentItemAction item in Actions)
		{
			var itemData = GetWorkingItemData(item.Name);
			// Passes the current key fields to TogglePrimaryKey, which reads the first field's
			// state (a key) and clears the flag on all of them. Example: key {Id, Code} ends with
			// neither as key.
			TogglePrimaryKey(item.Name, itemData.DbFields.Where(item => item.IsPrimaryKey).Select(item => item.Name));
		}
	}

	public void ResetPrimaryKeys(FlowDocumentItemAction action)
	{
		// Same as ResetAllPrimaryKeys, for one action: its child relationships go first, keeping
		// the foreign key fields, then its key flags are cleared.
		Document.Relationships.GetAllForParentAction(action.Name).ToArray().ForEach(item => Remove(item, false));
		var itemData = GetWorkingItemData(action.Name);
		TogglePrimaryKey(action.Name, itemData.DbFields.Where(item => item.IsPrimaryKey).Select(item => item.Name));
	}

	public void ApplyPrimaryKeys(IEnumerable<ProfileEntity> entities)
	{
		entities.ForEach(entity =>
		{
			if (!Actions.Contains(entity.Name))
			{
				return;
			}

			var action = GetWorkingAction(entity.Name);
			var itemData = GetItemData(action);
			// Candidate keys are applied only to entities in the document that have no key yet and
			// exactly one candidate, so there is no choice to make.
			var currentPrimaryKeys = itemData.DbLayout.PrimaryKeyFields.ToArray();
			if (currentPrimaryKeys.Length != 0)
			{
				return;
			}

			if (entity.CandidatePrimaryKeys.Count == 0)
			{
				return;
			}

			if (entity.CandidatePrimaryKeys.Count > 1)
			{
				return;
			}

			// None of the fields is a key, so the toggle sets the flag on every candidate field.
			TogglePrimaryKey(action.Name, entity.CandidatePrimaryKeys.First());
		});
	}

	public void ApplyForeignKeys(IEnumerable<ProfileEntity> entities)
	{
		// Only attributes with exactly one incoming relationship are turned into relationships.
		entities.Where(item => Document.Actions.Contains(item.Name)).SelectMany(item => item.ProfileAttributes).Where(item => item.IncomingRelationships.Count == 1)
			.Select(item => item.IncomingRelationships.First()).ForEach(relationship =>
			{
				try
				{
					// Any exception from AddRelationship is discarded so the remaining
					// relationships are still tried; a failed one may still be left checked out.
					AddRelationship(new FlowDocumentItemRelationship(relationship));
				}
				catch (Exception)
				{
					// just ignore any relationships we can't add
				}
			});
	}

	public void Remove(FlowDocumentItemRelationship relationship, bool deleteForeignKeys = true)
	{
		// Queued first and only once, so a repeat call keeps the first snapshot, and cascades
		// started below already see it as removed.
		if (!ToBeRemoved.ContainsKey(relationship.UniqueId))
		{
			ToBeRemoved[relationship.UniqueId] = relationship.CloneWithXmlSerialization();
		}

		// the relationship is not part of the document (anymore)
		if (Relationships.All(item => item.UniqueId != relationship.UniqueId))
		{
			return;
		}

		// Taken out of the document list right away, while UpdateTransactions later records the
		// Remove entry.
		Relationships.Remove(relationship.UniqueId);

		var child = GetWorkingAction(relationship.ChildActionName, relationship.ChildId);
		if (child is null)
		{
			// the child doesn't exist?
			return;
		}

		// The child's state before its foreign keys change, used for the cascade and for
		// UpdateAction.
		var childBefore = child.CloneWithXmlSerialization();
		var afterItemData = GetItemData(child);

		if (deleteForeignKeys)
		{
			// Remove the child elements from where they are foreign key references
			// to avoid brokenness
			var primaryKeyRemoved = afterItemData.DbFields.Any(item => relationship.Elements.Any(re => re.ChildElementId == item.UniqueId && item.IsPrimaryKey));

			// Child fields are matched by the element's child name, and index include columns are
			// matched the same way.
			afterItemData.DbLayout.Fields.RemoveAll(item => relationship.Elements.Any(re => re.ChildElement == item.Name));

			RemoveIncludedFieldsFromChildsIndexes(afterItemData.Indexes, relationship);

			if (primaryKeyRemoved)
			{
				// the primary key was modified, notify the childs children so they can
				// migrate any missing keys
				PrimaryKeyModified(child, childBefore);
			}
		}
		else
		{
			// Keep the foreign keys but remove all the related properties
			foreach (var field in afterItemData.DbLayout.DbFields.Where(item => relationship.UniqueId == item.RelationshipId))
			{
				// The fields stay as ordinary columns, and a fact natural key role is reset
				// because it no longer points anywhere.
				field.IsForeignKey = false;
				field.RelationshipId = Guid.Empty;
				field.PrimaryKeyFieldId = Guid.Empty;
				if (field.FactFieldType == FactFieldType.FactNaturalKey)
				{
					field.FactFieldType = FactFieldType.None;
				}
			}
		}

		// Returns early when the child itself is queued for removal.
		UpdateAction(child, childBefore);
	}

	private void RemoveIncludedFieldsFromChildsIndexes(IndexList indexes, FlowDocumentItemRelationship relationship)
	{
		indexes.ForEach(x =>
		{
			x.IncludeColumns.RemoveAll(item => relationship.Elements.Any(re => re.ChildElement == item));
		});
	}

	public void Remove(FlowDocumentItemAction action, bool deleteForeignKeys)
	{
		// The action and all its relationships are queued before anything is removed, so
		// ModifyRelationship, UpdateAction and the filtered lookups skip them during the cascade.
		ToBeRemoved[action.UniqueId] = action;

		foreach (var item in Relationships.GetAllForAction(action.Name).Where(item => !ToBeRemoved.ContainsKey(item.UniqueId)))
		{
			ToBeRemoved[item.UniqueId] = item.CloneWithXmlSerialization();
		}

		if (!Actions.Contains(action.Name))
		{
			// nothing to do, the relationship may have called it back
			return;
		}

		var name = action.Name;

		// Each relationship goes through Remove(relationship), whose queue entry already exists
		// and so is not overwritten. The action itself leaves Actions only in UpdateTransactions.
		// Unlike Remove(action), this overload runs no RemoveDependentActions and passes
		// deleteForeignKeys along.
		Relationships.GetAllForAction(name).ToArray().ForEach(item => Remove(item, deleteForeignKeys));
		Document.RemoveFromAllViews(Txn, name);
	}

	public void Update(FlowDocumentItemAction actionAfter)
	{
		// Non-table actions are only checked out; no key comparison or link refresh applies to
		// them.
		if (actionAfter.ItemData is not DataModelItemDataEntityTable)
		{
			AddToCheckedOut(actionAfter, TransactionActionType.Update);
			return;
		}

		var before = Actions[actionAfter.Name];
		// The document instance is checked out first, so an action not yet checked out is recorded
		// as an Update, and UpdateAction then swaps in actionAfter.
		AddToCheckedOut(before, TransactionActionType.Update);
		UpdateAction(actionAfter, before);
	}

	/// <summary>
	/// Runs last in UpdateAction, after the links are refreshed.
	/// </summary>
	protected virtual void RefreshIfDerived(FlowDocumentItemAction actionAfter)
	{
		// for subclasses
	}

	public void SyncActions(IEnumerable<FlowDocumentItemAction> actionsAfter, IEnumerable<FlowDocumentItemAction> actionsBefore = null)
	{
		if (actionsBefore is null)
		{
			// Without a before list, each action is compared with its working copy, found by name.
			actionsAfter.ForEach(action => UpdateAction(action));
			return;
		}

		var before = actionsBefore.ToList();
		var after = actionsAfter.ToList();
		// The lists are paired by position, so they must line up. Example: before [A, B] and after
		// [A', B'] pair A with A' and B with B'.
		if (before.Count != after.Count)
		{
			throw new ArgumentException("Both lists must have the same number of elements.");
		}

		for (var i = 0; i < before.Count; i++)
		{
			SyncAction(after[i], before[i]);
		}
	}

	public void SyncAction(FlowDocumentItemAction after, FlowDocumentItemAction before)
	{
		// Renaming first lets the name lookups in UpdateAction and RefreshLinks find the action
		// under its new name.
		if (after.Name != before.Name)
		{
			ObjectRenamed(after.Name, before.Name, string.Empty);
		}

		UpdateAction(after, before);
	}

	public void UpdateAction(FlowDocumentItemAction actionAfter, FlowDocumentItemAction before = null)
	{
		// Actions queued for removal are not updated, which ends cascades that reach a deleted
		// table.
		if (ToBeRemoved.ContainsKey(actionAfter.UniqueId))
		{
			return;
		}

		// Without an explicit before state, the working copy found by name is used.
		before ??= GetWorkingAction(actionAfter.Name);

		var beforeItemData = GetItemData(before);
		var beforePk = beforeItemData.DbLayout.DbFields.Where(item => item.IsPrimaryKey).ToArray();
		var afterItemData = GetItemData(actionAfter);
		var afterPk = afterItemData.DbLayout.DbFields.Where(item => item.IsPrimaryKey).ToArray();

		// Computed before the check-out replaces the stored instance with actionAfter.
		var primaryKeyChanged = !ArePrimaryKeysSame();
		AddToCheckedOut(actionAfter, TransactionActionType.Update);
		if (primaryKeyChanged)
		{
			PrimaryKeyModified(actionAfter, before);
		}

		// Include columns are cleaned before RefreshLinks, so index repair sees only existing
		// columns.
		RemoveInvalidIncludeColumnsFromIndex(afterItemData);
		RefreshLinks(actionAfter, before);
		RefreshIfDerived(actionAfter);
		return;

		bool ArePrimaryKeysSame()
		{
			// Keys are matched by field id and compared on type, DB type name (case-insensitive),
			// length, scale and core type. Field names are not compared, so a rename alone does
			// not cascade; RefreshLinks updates the element names instead. Example: Id changing
			// from int to bigint counts as a change.
			if (beforePk.Length != afterPk.Length)
			{
				return false;
			}

			foreach (var beforeKey in beforePk)
			{
				var afterKey = afterPk.FirstOrDefault(item => item.UniqueId == beforeKey.UniqueId);
				if (afterKey is null)
				{
					return false;
				}

				if (afterKey.DataType != beforeKey.DataType
				    || StringComparer.CurrentCultureIgnoreCase.Compare(afterKey.DbDataTypeName, beforeKey.DbDataTypeName) != 0
				    || afterKey.Length != beforeKey.Length
				    || afterKey.DecimalLength != beforeKey.DecimalLength
				    || afterKey.CoreDbType != beforeKey.CoreDbType)
				{
					return false;
				}
			}

			return true;
		}
	}

	private void RemoveInvalidIncludeColumnsFromIndex(DataModelItemDataEntityTable afterItemData)
	{
		var fields = afterItemData.DbLayout.Fields;
		afterItemData.Indexes.ForEach(index =>
		{
			// Include columns that name a field no longer in the layout are dropped.
			index.IncludeColumns.RemoveAll(item => !fields.Contains(item));
		});
	}

	public void ObjectRenamed(string newName, string oldName, string currentView)
	{
		if (oldName == newName)
		{
			return;
		}

		try
		{
			var action = Actions[oldName];
			// The views are told while the action still carries its old name and id.
			Document.Views.ActionRenamed(Txn, action.UniqueId, newName, oldName);
			// Renames the document instance in place, not a working copy, and then passes the old
			// name to the action list.
			action.Name = newName;
			Actions.ObjectRenamed(oldName);
			Txn.Items.AddRename(newName, oldName);

			// Looked up by the old name, which the document's relationships still carry; their
			// working copies receive the new name.
			foreach (var relationship in GetAllForAction(oldName).Select(GetWorkingRelationship))
			{
				if (relationship.ParentActionName == oldName)
				{
					relationship.ParentActionName = newName;
				}

				if (relationship.ChildActionName == oldName)
				{
					relationship.ChildActionName = newName;
				}
			}
		}
		catch (CPException ex)
		{
			// A CPException anywhere in the rename is rethrown as a DuplicateObjectException with
			// the same message.
			throw new DuplicateObjectException(ex.Message);
		}
	}

	public void TogglePrimaryKey(string actionName, CandidatePrimaryKey candidatePrimaryKey)
	{
		var fieldNames = candidatePrimaryKey.KeyFields.Select(item => item.Name).ToArray();
		TogglePrimaryKey(actionName, fieldNames);
	}

	public void TogglePrimaryKey(string actionName, IEnumerable<string> fieldNames)
	{
		var names = fieldNames.ToArray();
		// An empty list changes nothing.
		if (names.Length == 0)
		{
			return;
		}

		// The clone is taken before any flag changes; the second GetWorkingAction returns the same
		// checked-out instance.
		var before = GetWorkingAction(actionName).CloneWithXmlSerialization();
		var action = GetWorkingAction(actionName);
		var itemData = (DataModelItemDataEntityTable)action.ItemData;
		// Every named field gets the opposite of the first field's state. Example: names [A, B]
		// with A a key and B not: both end up as non-key fields.
		var isPrimaryKey = itemData.DbLayout.Fields[names[0], true].IsPrimaryKey;

		foreach (var name in names)
		{
			itemData.DbLayout.Fields[name, true].IsPrimaryKey = !isPrimaryKey;
		}

		PrimaryKeyModified(action, before);
		UpdateAction(action, before);
	}

	private void Modify(FlowDocumentItemBase item)
	{
		// Relationships are only modified when they are already in the document. Actions always go
		// on, with before left null for them.
		var before = Relationships.FirstOrDefault(value => value.UniqueId == item.UniqueId)?.CloneWithXmlSerialization();
		if (before is null && item is not FlowDocumentItemAction)
		{
			return;
		}

		AddToCheckedOut(item, TransactionActionType.Update);

		switch (item)
		{
			case FlowDocumentItemRelationship relationship:
				ModifyRelationship(relationship, before);
				break;
			case FlowDocumentItemAction action:
				Update(action);
				break;
		}
	}

	public void RemoveElements(IEnumerable<string> objectPaths)
	{
		foreach (var objectPath in objectPaths)
		{
			RemoveElement(objectPath);
		}
	}

	public void RemoveElement(string objectPath)
	{
		// The path's first node names the action and its last node names the field. Example:
		// "Customer.Email" removes Email from Customer.
		var action = GetWorkingAction(objectPath.GetFirstNode('.'));
		var itemData = (DataModelItemDataEntityTable)action.ItemData;

		// Built-in entity tables keep their fields.
		if (itemData is IBuiltInEntity)
		{
			return;
		}

		var before = action.CloneWithXmlSerialization();
		itemData.Layout.Fields.Remove(objectPath.GetLastNode('.'));
		UpdateAction(action, before);
	}

	public void RenameElement(string actionName, string newName, string oldName)
	{
		if (newName == oldName)
		{
			return;
		}

		var action = GetWorkingAction(actionName);
		// The duplicate check uses exact name equality against the table's DB fields.
		if (action.ItemData is DataModelItemDataEntityTable table && table.DbFields.Any(o => o.Name == newName))
		{
			throw new TransferException(string.Format(Localizable.Messages.DuplicateFieldNameP0_AFieldWithThisNameAlreadyExistsInTheLayout.Text, newName));
		}

		var before = action.CloneWithXmlSerialization();
		var itemData = (DataModelItemDataEntityTable)action.ItemData;
		var field = (DbLayoutField)itemData.DbLayout.Fields[oldName, true];
		field.Name = newName;

		if (Document is DataModelDocument document)
		{
			// The renamed field becomes the document's current field.
			document.CurrentField = field;
		}

		// RefreshLinks in UpdateAction updates relationship elements that referenced the old name,
		// resolving them by id.
		UpdateAction(action, before);
	}

	public void Modify(IEnumerable<FlowDocumentItemBase> items)
	{
		items.ForEach(Modify);
	}

	public void Remove(IEnumerable<FlowDocumentItemBase> items, bool removeForeignKeys)
	{
		foreach (var item in items)
		{
			// All items are queued before any is removed, so cascades skip the whole set.
			ToBeRemoved[item.UniqueId] = item.CloneWithXmlSerialization();
		}

		// Every queued entry, including ones queued earlier, is run through Remove again. Actions
		// go through Remove(action), which ignores removeForeignKeys and always keeps the foreign
		// key fields.
		ToBeRemoved.Values.ToArray().ForEach(item => Remove(item, removeForeignKeys));
	}

	private void Remove(FlowDocumentItemBase item, bool removeForeignKeys)
	{
		switch (item)
		{
			case FlowDocumentItemAction action:
				Remove(action);
				break;
			case FlowDocumentItemRelationship relationship:
				Remove(relationship, removeForeignKeys);
				break;
			// A view entry only leaves the current view; the action itself stays.
			case ActionViewInfo actionViewInfo:
				Remove(actionViewInfo);
				break;
		}
	}

	public void RemoveField(string actionName, DbLayoutField field)
	{
		var action = GetWorkingAction(actionName);
		var itemData = (DataModelItemDataEntityTable)action.ItemData;
		var before = action.CloneWithXmlSerialization();
		// Removes the field by its name; UpdateAction then cascades any key change and cleans
		// indexes.
		itemData.Layout.Fields.Remove(field.Name);
		UpdateAction(action, before);
	}

	public void ChangeFieldProperties(IEnumerable<string> actionNames, LayoutFieldPropertyChange layoutFieldPropertyChange)
	{
		foreach (var actionName in actionNames)
		{
			// Each action gets its own before clone and UpdateAction, so key type changes cascade
			// from each of them to its children.
			ChangeFieldPropertiesForAction(actionName, layoutFieldPropertyChange);
		}
	}

	private void ChangeFieldPropertiesForAction(string actionName, LayoutFieldPropertyChange propertyChange)
	{
		var action = GetWorkingAction(actionName);
		var before = action.CloneWithXmlSerialization();
		var itemData = GetItemData(action);
		var layout = itemData.DbLayout;

		// Type and DB type must match; length and scale are checked only when the matching Change
		// flag is set, either as a fixed value or as an inclusive range. Example: range 1 to 50
		// matches length 30 but not length 100.
		var matchingFields = layout.DbFields.Where(field =>
			field.DataType == propertyChange.CurrentDataType
			&& field.DbDataTypeName == propertyChange.CurrentDBType
			&& (!propertyChange.ChangeFixedLength || field.Length == propertyChange.CurrentLength)
			&& (!propertyChange.ChangeRangeLength || field.Length >= propertyChange.MinimumLength && field.Length <= propertyChange.MaximumLength)
			&& (!propertyChange.ChangeFixedScale || field.DecimalLength == propertyChange.CurrentScale)
			&& (!propertyChange.ChangeRangeScale || field.DecimalLength >= propertyChange.MinimumScale && !(field.DecimalLength > propertyChange.MaximumScale)));

		foreach (var field in matchingFields.ToList())
		{
			// Every matching field gets all four replacement values, even when only one of the
			// checks above was enabled.
			field.DataType = propertyChange.ReplaceWithDataType;
			field.DbDataTypeName = propertyChange.ReplaceWithDBType;
			field.DecimalLength = propertyChange.ReplaceWithScale;
			field.Length = propertyChange.ReplaceWithLength;
		}

		UpdateAction(action, before);
	}

	public void ChangeSchema(IEnumerable<string> actionNames, string schemaName)
	{
		foreach (var actionName in actionNames)
		{
			ChangeSchemaForAction(actionName, schemaName);
		}
	}

	private void ChangeSchemaForAction(string actionName, string schemaName)
	{
		var action = GetWorkingAction(actionName);
		var before = action.CloneWithXmlSerialization();
		var itemData = GetItemData(action);
		// Key fields are unchanged, so UpdateAction runs no cascade here, but it still refreshes
		// the table's links.
		itemData.TableInfo.Schema = schemaName;
		UpdateAction(action, before);
	}

	public void CopyElements(string sourceAction, IEnumerable<string> elements, string targetAction, string dropElement = null)
	{
		var target = GetWorkingAction(targetAction);
		var layout = (DbLayout)((DataModelItemDataEntityTable)target.ItemData).Layout;
		// -1 means append. IndexOf also gives -1 when the drop element is not found, so the copies
		// are appended then too.
		var insertIndex = -1;
		if (!string.IsNullOrEmpty(dropElement))
		{
			insertIndex = layout.Fields.IndexOf(dropElement);
		}

		foreach (var element in elements.Select(elementName => Document.GetElement(sourceAction, elementName).CloneWithXmlSerialization()))
		{
			var field = (DbLayoutField)element;
			// Copies become plain fields with unique names in the target. Example: copying X and Y
			// with a drop position of 2 puts X at 2 and Y at 3.
			field.IsPrimaryKey = field.IsForeignKey = false;
			field.Name = layout.GetUniqueName(field.Name);
			if (insertIndex < 0)
			{
				layout.Fields.Add(field);
			}
			else
			{
				layout.Fields.Insert(insertIndex++, field);
			}
		}
	}

	public void AddElementToMultipleActions(IEnumerable<string> actionNames, DbLayoutField element)
	{
		foreach (var actionName in actionNames)
		{
			AddElementImp(actionName, element);
		}

		return;

		void AddElementImp(string actionName, DbLayoutField after)
		{
			var action = GetWorkingAction(actionName);
			var before = action.CloneWithXmlSerialization();
			var itemData = GetWorkingItemData(actionName);
			// A field with the same name is replaced by a fresh clone that keeps the old key and
			// foreign key flags; otherwise a clone is appended. Each action gets its own clone, so
			// no field instance is shared between tables.
			var index = itemData.Layout.Fields.IndexOf(after.Name);
			if (index < 0)
			{
				itemData.Layout.Fields.Add(after.CloneWithXmlSerialization());
			}
			else
			{
				var newField = after.CloneWithXmlSerialization();
				var existingField = (DbLayoutField)itemData.Layout.Fields[index];
				newField.IsPrimaryKey = existingField.IsPrimaryKey;
				newField.IsForeignKey = existingField.IsForeignKey;
				itemData.Layout.Fields[index] = newField;
			}

			UpdateAction(action, before);
		}
	}

	public void AddAction(FlowDocumentItemAction action)
	{
		// Actions whose template type the document does not allow are ignored.
		if (!Document.IsTemplateTypeAllowed(action.TemplateType))
		{
			return;
		}

		AddToCheckedOut(action, TransactionActionType.Add);
		// Added to the document list right away and checked out as an Add, so UpdateTransactions
		// finds it by name and replaces it.
		Document.Actions.Add(action);
	}

	public FlowDocumentItemAction AddEntity(string actionName, DataModelEntityType dataModelEntityType = DataModelEntityType.General, string schema = "")
	{
		var action = new FlowDocumentItemAction("DmTable", actionName);
		if (action.ItemData is DataModelItemDataEntityTable itemData)
		{
			// Assigns this modifier's DbInfo by reference, whereas CreateEntity gives each table
			// its own clone.
			itemData.DbInfo = DbInfo;
			itemData.EntityType = dataModelEntityType;
			itemData.TableInfo.Schema = schema;
		}

		// Added through the document together with the transaction, without going through
		// CheckedoutItems.
		Document.AddAction(action, Txn);
		return action;
	}

	public void EnsureUniqueAliases(IEnumerable<FlowDocumentItemRelationship> relationships)
	{
		// Starts from the document's relationships, and each processed relationship joins the
		// list, so aliases stay unique within the batch too. Null entries are skipped, and nothing
		// is added to the document.
		var existing = new FlowDocumentRelationshipList();
		existing.AddRange(Document.Relationships);
		foreach (var relationship in relationships.Where(item => item != null))
		{
			DataModelDocumentBase.AssignUniqueNames(relationship, existing);
			existing.Add(relationship);
		}
	}

	public void Remove(FlowDocumentItemAction action)
	{
		// Same order as the overload that takes deleteForeignKeys: the action and its
		// relationships are queued before anything is removed.
		ToBeRemoved[action.UniqueId] = action;

		foreach (var item in Relationships.GetAllForAction(action.Name).Where(item => !ToBeRemoved.ContainsKey(item.UniqueId)))
		{
			ToBeRemoved[item.UniqueId] = item.CloneWithXmlSerialization();
		}

		if (!Actions.Contains(action.Name))
		{
			// nothing to do, the relationship may have called it back
			return;
		}

		var name = action.Name;

		// first remove any dependent actions
		RemoveDependentActions(action);

		// Foreign key fields in the children are kept as plain columns.
		Relationships.GetAllForAction(name).ToArray().ForEach(item => Remove(item, false));
		Document.RemoveFromAllViews(Txn, name);
	}

	private void Remove(ActionViewInfo actionViewInfo)
	{
		// The cast throws for any document that is not a DataModelDocument; the entry is removed
		// from the current view only.
		var document = (DataModelDocument)Document;
		Document.RemoveFromView(actionViewInfo, document.CurrentView.ViewName, Txn);
	}

	protected virtual void RemoveDependentActions(FlowDocumentItemAction action)
	{
		// for subclasses
	}

	/// <summary>
	/// Ids are left empty, so AddRelationship resolves both ends by name, and the aliases start out
	/// as the action names.
	/// </summary>
	protected void AddRelationship(string parentName, string childName, RelationshipType relationshipType = RelationshipType.Referenced)
	{
		var relationship = new FlowDocumentItemRelationship
		{
			ParentActionName = parentName,
			ChildActionName = childName,
			ParentAlias = parentName,
			ChildAlias = childName,
			RelationshipType = relationshipType
		};

		AddRelationship(relationship);
	}

	protected static DataModelEntityType GetEntityType(FlowDocumentItemAction action)
		=> action.ItemData is not DataModelItemDataEntityTable tableData ? DataModelEntityType.General : tableData.EntityType;

	internal static void SetVirtual(IEnumerable<DbLayoutField> dbLayoutFields, bool hasVirtualPrimaryKey)
	{
		// Every field gets the same virtual flag as the key.
		dbLayoutFields.ForEach(field => field.IsVirtual = hasVirtualPrimaryKey);
	}
}
