/*
 * Builds a tree of nodes, one per member navigated from the query's base object, and spreads a
 * parsed AQL query's select items, filters, ordering and grouping over that tree. GetInfo walks or
 * creates nodes along an ObjectPath, and AddSelectPath, GatherElementsUsed, AddJoinKeys,
 * DistributeFilter and DistributeOrderBy all file their paths through it. SetParent links the
 * tree, and SetRelationships attaches entity members so that Relationship resolves for
 * ValidateForLoopBacks and AddJoinKeys. MakeFilterOrderAndGroupByPathsRelative then rewrites each
 * node's expressions against its own Path, and Meta turns the selected paths into a MetaObject
 * tree.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System.Diagnostics;

namespace Selmerel.Parsers.Aql;

[DebuggerDisplay("{Path}")]
public class AqlNodeInfo
{
    /// <summary>
    /// Paths used anywhere in the query, including join keys, each kept on the node that owns its
    /// object part; AddIfNotPresent drops repeats.
    /// </summary>
    public readonly ObjectPathDictionaryNoValue	ElementsUsed = new ObjectPathDictionaryNoValue();
    public readonly List<AeExpression>			Filter = new List<AeExpression>();
    public readonly List<AqlGroupByItem>		GroupBy = new List<AqlGroupByItem>();
    /// <summary>
    /// Sub-nodes keyed by the member name at the next path level; GetInfo adds entries on demand.
    /// </summary>
    public readonly Dictionary<string, AqlNodeInfo>	Nodes = new Dictionary<string, AqlNodeInfo>();
    public readonly List<AqlOrderItem>			OrderBy = new List<AqlOrderItem>();
    /// <summary>
    /// Every select path in call order, repeats included, while SelectPaths keeps distinct paths on
    /// the owning node.
    /// </summary>
    public readonly List<ObjectPath>			OrderedSelectItems = new List<ObjectPath>();
    private readonly ObjectPathDictionaryNoValue	SelectPaths = new ObjectPathDictionaryNoValue();
    private IMetaObject _Meta;
    public ObjectPath								Path;
    public long?									Skip;
    public long?									Top;
    /// <summary>
    /// Built on first read and cached, so select paths or nodes added later are not reflected.
    /// </summary>
    public IMetaObject								Meta => _Meta ??= BuildMeta();

    public bool FilterHasMultiplePaths { get; set; }
    /// <summary>
    /// Index into Path of this node's own member; each node created by GetInfo sits one level below
    /// its creator.
    /// </summary>
    protected int Level { get; set; }
    /// <summary>
    /// Falls back to Context when Path or the node at Level is null.
    /// </summary>
    public MemberType MemberType => Path?[Level]?.MemberType ?? MemberType.Context;
    public string Name => Path?[Level]?.Name;
    private EntityMember Member { get; set; }
    public string EntityName { get; private set; }
    public IRelationship Relationship => Member?.Relship;

    public AqlQuery Query { get; set; }
    public SqlQuery SqlQuery { get; set; }

    public AqlNodeInfo Parent { get; internal set; }

    /// <summary>
    /// Climbs Parent links, so it gives the real top only after SetParent has run.
    /// </summary>
    public AqlNodeInfo TopNode => Parent?.TopNode ?? this;
    /// <summary>
    /// True when any descendant at any depth is a Child member.
    /// </summary>
    public bool HasCollections => Nodes.Values.Any(item => item.MemberType == MemberType.Child || item.HasCollections);


    public bool HasFilterDeep => Filter.Count > 0 || Nodes.Values.Any(item => item.HasFilterDeep);

    public IEnumerable<ObjectPath> SelectPathsFromQuery
    {
	    // Fetching list of output fields from query
	    get
	    {
		    // Only plain identifiers and member accesses yield a path; computed select items are
		    // left out.
		    var distinctItems = Query.Select.Items.OfType<AqlSelectItem>()
			    .Where(si => si.Expression is AeIdentifier or AeMemberAccess)
			    .Select(si => si.Expression.Path); //selecting identifiers
	    
		    return distinctItems;
	    }
    }

    public IEnumerable<AqlNodeInfo> NodesWithSameCardinality => Nodes.Values.Where(item => item.MemberType == MemberType.Referenced);

    /// <summary>
    /// Recurses only through Referenced nodes, so elements beneath any Child node are excluded.
    /// </summary>
    public IEnumerable<ObjectPath> ElementsWithSameCardinality => ElementsUsed.Values.Concat(
	    NodesWithSameCardinality.SelectMany(item => item.ElementsWithSameCardinality));

    /// <summary>
    /// Names are taken relative to this node's Path, so GetElementName throws for an element that
    /// does not lie under it.
    /// </summary>
    public IEnumerable<string> ElementsWithSameCardinalityNames => ElementsWithSameCardinality.Select(GetElementName);

    /// <summary>
    /// Direct Child nodes come first, then the result of recursing into every sub-node of any kind.
    /// </summary>
    public IEnumerable<AqlNodeInfo> ChildNodes => Nodes.Values.Where(item => item.MemberType == MemberType.Child)
	    .Concat(Nodes.Values.SelectMany(item => item.ChildNodes));

    /// <summary>
    /// Climbs through non-Child ancestors until it reaches a Child node or the top; a Child node
    /// returns itself.
    /// </summary>
    public AqlNodeInfo AncestorWithDifferentCardinality
    {
	    get
	    {
		    if (MemberType != MemberType.Child && Parent != null)
		    {
			    return Parent.AncestorWithDifferentCardinality;
		    }

		    return this;
	    }
    }
    public IEnumerable<AqlNodeInfo> CollectionNodes => Nodes.Values.Where(item => item.MemberType == MemberType.Child)
	    .Concat(Nodes.Values.SelectMany(item => item.CollectionNodes));

    /// <summary>
    /// A Child node counts 1 without looking deeper; any other node takes the maximum over its
    /// sub-nodes, and 0 when it has none because DefaultIfEmpty yields one null mapped to 0. A top
    /// node holding a Referenced node that holds a Child node gives 1.
    /// </summary>
    public int ChildDepth
    {
	    get
	    {
		    if (MemberType != MemberType.Child)
		    {
			    return Nodes.Values.DefaultIfEmpty().Max(item => item?.ChildDepth ?? 0);
		    }

		    return 1;
	    }
    }

    /// <summary>
    /// Called on the top node with no argument, it sets Parent through the whole subtree.
    /// </summary>
    public void SetParent(AqlNodeInfo parent = null)
    {
	    Parent = parent;
	    foreach (var child in Nodes.Values)
	    {
		    child.SetParent(this);
	    }
    }

    /// <summary>
    /// Each selected element is copied as readable and writable; Referenced sub-nodes go to
    /// Referenced and sub-nodes of every other kind go to Children.
    /// </summary>
    public MetaObject BuildMeta()
    {
	    var metaObject = new MetaObject(Name) {IsPrimitiveValueCollection = Path.Meta.IsPrimitiveValueCollection(), IsEmbeddedMember = Path.Meta.IsEmbeddedObject()};

	    foreach (var item in SelectPaths.Values)
	    {
		    var newElement = new MetaElement(item.MetaElement)
		    {
			    CanRead  = true,
			    CanWrite = true
		    };

		    if (item.MetaElement is IMetaElementWithCoreDbType withCoreDbType)
		    {
			    newElement.CoreDbType = withCoreDbType.CoreDbType;
		    }
		    
		    metaObject.Elements.Add(newElement);
	    }

	    foreach (var item in Nodes.Values)
	    {
		    var childMeta = item.BuildMeta();
		    if (item.MemberType == MemberType.Referenced)
		    {
			    metaObject.Referenced.Add(childMeta);
		    }
		    else
		    {
			    metaObject.Children.Add(childMeta);
		    }
	    }

	    return metaObject;
    }

    /// <summary>
    /// One dictionary is shared across the whole depth-first walk, so a relationship met a second
    /// time anywhere in the tree raises AqlException. Nodes without a Relationship, as before
    /// SetRelationships, are not checked.
    /// </summary>
    public void ValidateForLoopBacks()
    {
	    var relships = new Dictionary<IRelationship, IRelationship>();
	    CheckRelationship(this);
	    return;

	    void CheckRelationship(AqlNodeInfo info)
	    {
		    if (info.Relationship is not null)
		    {
			    if (relships.ContainsKey(info.Relationship))
			    {
				    throw new AqlException($"Cannot navigate back to relationship {info.Relationship.ParentObjectName}.{info.Relationship.ChildObjectName}");
			    }

			    relships[info.Relationship] = info.Relationship;
		    }

		    info.Nodes.Values.ForEach(CheckRelationship);
	    }
    }

    /// <summary>
    /// At startAt 0 the top node's Path is set from the path's TopMeta if missing, and the top node
    /// itself is returned when the path's Meta is that same object; otherwise it descends one
    /// member name per call, creating missing nodes.
    /// </summary>
    public AqlNodeInfo GetInfo(ObjectPath objectPath, int startAt = 0, bool stopAtLastChild = false)
    {
	    // A Key member at this position stays on the current node.
	    if (objectPath.Nodes[startAt].MemberType == MemberType.Key)
	    {
		    return this;
	    }

	    if (startAt == 0)
	    {
		    Path ??= new ObjectPath(objectPath.TopMeta);
		    return object.ReferenceEquals(objectPath.Meta, Path.Meta) ? this : GetInfo(objectPath, startAt: 1, stopAtLastChild: stopAtLastChild);
	    }

	    // When asked to stop at the last child, a Child node returns itself once
	    // objectPath.HasChildNode reports none at startAt + 1, so deeper conditions stay on that
	    // collection node.
	    if (stopAtLastChild)
	    {
		    if (MemberType == MemberType.Child)
		    {
			    if (!objectPath.HasChildNode(startAt + 1))
			    {
				    return this;
			    }
		    }
	    }

	    var name = objectPath.Nodes[startAt].Name;

	    if (!Nodes.TryGetValue(name, out var info))
	    {
		    // The new node's path is built from objectPath and startAt + 1, one Level below this
		    // node.
		    info       = CreateNode(Level + 1, new ObjectPath(objectPath, startAt + 1));
		    Nodes[name] = info;
	    }

	    // Recurse until the last node of the path has been consumed.
	    if (objectPath.Nodes.Count != startAt + 1)
	    {
		    return info.GetInfo(objectPath, startAt + 1, stopAtLastChild);
	    }
	    
	    return info;
    }

    /// <summary>
    /// Override point for subclasses; GetInfo creates every new node through it.
    /// </summary>
    protected virtual AqlNodeInfo CreateNode(int level, ObjectPath path)
    {
	    return new AqlNodeInfo() { Level = level, Path = path };
    }

    /// <summary>
    /// The element is recorded in order here and stored on the node that owns its object path.
    /// </summary>
    public virtual void AddSelectPath(ObjectPath elementPath)
    {
	    var objectPath = elementPath.GetObjectPath();
	    OrderedSelectItems.Add(elementPath);
		    
	    var info = GetInfo(objectPath);
	    info.SelectPaths.AddIfNotPresent(elementPath);
    }

    /// <summary>
    /// A filter spanning several paths is left as is; otherwise all entries are ANDed into one
    /// expression, rewritten against Path, and that single expression replaces the list.
    /// </summary>
    private void MakeFilterRelative()
    {
	    if (Filter.Count == 0 || FilterHasMultiplePaths)
	    {
		    return;
	    }

	    var conditionExpression = LangProcessor.GetConditionExpression(Filter);
	    var newExpression       = MakePathsRelative(conditionExpression);
	    Filter.Clear();
	    Filter.Add(newExpression);
    }

    private AeExpression MakePathsRelative(AeExpression expression)
    {
	    var processor = new AqlRelativePathBuilder(Path);
	    return processor.Process(expression);
    }

    /// <summary>
    /// Recurses through all nodes; a node's group-by is rewritten only when that node also has a
    /// filter or order-by.
    /// </summary>
    public void MakeFilterOrderAndGroupByPathsRelative()
    {
	    if (Filter.Count > 0 || OrderBy.Count > 0)
	    {
		    var interpreter = new NetInterpreter();
		    interpreter.Declare(Path.TopMeta.Name, Path.TopMeta);

		    MakeFilterRelative();
		    MakeOrderByRelative();
		    MakeGroupByRelative();
	    }

	    Nodes.Values.ForEach(item => item.MakeFilterOrderAndGroupByPathsRelative());
    }

    private void MakeOrderByRelative()
    {
	    if (OrderBy.Count == 0)
	    {
		    return;
	    }

	    OrderBy.ForEach(item => { item.Expression = MakePathsRelative(item.Expression); });
    }

    private void MakeGroupByRelative()
    {
	    if (GroupBy.Count == 0)
	    {
		    return;
	    }

	    GroupBy.ForEach(item => { item.Expression = MakePathsRelative(item.Expression); });
    }

    private void AddElementUsed(ObjectPath path)
    {
	    var info = GetInfo(path);
	    info.ElementsUsed.AddIfNotPresent(path);
    }

    /// <summary>
    /// Reads this node's Query, so it is called on a node whose Query is set; each path is filed
    /// under its owning node, creating nodes as needed.
    /// </summary>
    public void GatherElementsUsed()
    {
	    var query = Query;
	    query.Select.Items.Cast<AqlSelectItem>().Select(item => item.Expression)
		    .SelectMany(GetPaths)
		    .ForEach(AddElementUsed);

	    if (query.Where?.Condition != null)
	    {
		    GetPaths(query.Where.Condition)
			    .ForEach(AddElementUsed);
	    }

	    if (query.OrderBy != null)
	    {
		    query.OrderBy.Items.Select(item => item.Expression)
			    .SelectMany(GetPaths)
			    .ForEach(AddElementUsed);
	    }

	    if (query.GroupBy != null)
	    {
		    query.GroupBy.Items.Select(item => item.Expression)
			    .SelectMany(GetPaths)
			    .ForEach(AddElementUsed);
	    }
    }

    /// <summary>
    /// For a Referenced child the relationship's parent fields are resolved on the child's path and
    /// its child fields on the parent's path; other kinds use the reverse. Every field pair is
    /// added to topParent's tree, and Relationship must already be set by SetRelationships.
    /// </summary>
    public void AddJoinKeys(AqlNodeInfo topParent, AqlNodeInfo parent)
    {
	    foreach (var child in parent.Nodes.Values)
	    {
		    if (child.MemberType == MemberType.Referenced)
		    {
			    AddChildJoinPaths(child, child.Path, parent.Path);
		    }
		    else
		    {
			    AddChildJoinPaths(child, parent.Path, child.Path);
		    }

		    child.AddJoinKeys(topParent, child);
	    }

	    return;

	    void AddChildJoinPaths(AqlNodeInfo node, ObjectPath parentMeta, ObjectPath childMeta)
	    {
		    foreach (IRelationshipField item in node.Relationship!.Fields)
		    {
			    var parentField = new ObjectPath(parentMeta, item.ParentElementName);
			    var path        = new ObjectPath(childMeta, item.ChildElementName);
			    topParent.AddElementUsed(path);
			    topParent.AddElementUsed(parentField);
		    }
	    }
    }

    /// <summary>
    /// Identifiers and member accesses yield their own path; any other expression yields every path
    /// DependencyGenerator reports for it.
    /// </summary>
    private IEnumerable<ObjectPath> GetPaths(AeExpression expression)
    {
	    switch (expression)
	    {
	    case AeMemberAccess mem:
		    yield return mem.Path;
		    break;
	    case AeIdentifier id:
		    yield return id.Path;
		    break;
	    default:
	    {
		    foreach (var item in DependencyGenerator.GetDependencies(expression))
		    {
			    yield return item;
		    }

		    break;
	    }
	    }
    }

    /// <summary>
    /// A filter mixing child fields with OR is rejected. Each single-path condition then goes to
    /// nodeInfo when the path has one node, otherwise to the node GetInfo finds when stopping at
    /// the last child; the leftover expression is returned, or null when all of it moved.
    /// </summary>
    public AeExpression DistributeFilter(IQueryMetaProvider model, AqlNodeInfo nodeInfo, AeExpression filter, string baseObject)
    {
	    var interpreter = new NetInterpreter()
	    {
		    Options =
		    {
			    AllowChildrenInPaths = true
		    }
	    };
	    
	    var meta = model.GetMetaObjectTree(baseObject);
	    interpreter.Declare(baseObject, meta);

	    // verifying that child are not used when OR is used
	    var checker = new AqlFilterValidator(interpreter);
	    checker.Process(filter);

	    if (checker.HasChild && checker.HasOrOperator)
	    {
		    throw new AqlException("Child fields cannot be used when WHERE clause contains OR operator.");	
	    }
	    
	    return LangProcessor.DistributeFilters(filter, (pathStr, expression, hasMultiplePaths) =>
	    {
		    var path = new ObjectPath(pathStr);
		    path.Validate(meta);

		    if (path.Nodes.Count == 1)
		    {
			    nodeInfo.Filter.Add(expression);
			    nodeInfo.FilterHasMultiplePaths = hasMultiplePaths;
			    return;
		    }

		    var info = nodeInfo.GetInfo(path, stopAtLastChild: true);
		    info.Filter.Add(expression);
		    info.FilterHasMultiplePaths = hasMultiplePaths;
	    });
    }

    public string GetElementName(ObjectPath objectPath)
    {
	    // With node path A.B and element A.B.C.D, the text after "A.B." is "C.D", returned as
	    // "C$D"; an element outside the node throws.
	    var elemPath = objectPath.ToStringWithoutDefault().GetRightOf(Path.ToStringWithoutDefault() + ".", raiseIfNotFound: true);
	    return elemPath.Replace(".", "$"); // Columns cannot have . in names. It will bew replaced by $
    }

    /// <summary>
    /// Items are visited last to first and appended, so each list holds them in reverse query
    /// order. Items whose paths mix child paths with different Meta objects are rejected; items
    /// with any child path go to the node of their first path, the rest stay here.
    /// </summary>
    public void DistributeOrderBy(AqlOrderBy orderBy)
    {
	    ObjectPath[] paths;
	    for (var i = orderBy.Items.Count - 1; i >= 0; --i)
	    {
		    var item = orderBy.Items[i];

		    paths = DependencyGenerator.GetDistinctObjectPaths(item.Expression).ToArray();
		    if (paths.Length > 1)
		    {
			    if (paths.Any(path => path.HasChild) &&
				    paths.Any(value => !object.ReferenceEquals(value.Meta, paths[0].Meta)))
			    {
				    throw new AqlException($"ORDER BY uses paths <{paths.Select(path => path.ToString()).ToDelimitedString(", ")}>. These path have different cardinality and cannot be used together.");
			    }
		    }

		    if (paths.Length != 0 && paths.Any(path => path.IsChild))
		    {
			    GetInfo(paths[0]).OrderBy.Add(item);
		    }
		    else
		    {
			    OrderBy.Add(item);
		    }
	    }
    }

    /// <summary>
    /// Sets EntityName and, recursively, each sub-node's Member from the entity member named by its
    /// key, which is what makes Relationship available.
    /// </summary>
    public void SetRelationships(EntityWithMembers entity)
    {
	    EntityName = entity.Name;

	    foreach (var item in Nodes)
	    {
		    var member = entity.Members[item.Key];
		    item.Value.Member = member;
		    item.Value.SetRelationships(member.Entity);
	    }
    }
}
