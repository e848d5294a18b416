/*
 * Builds a tree of query nodes that mirrors a meta object's children and referenced objects, gives
 * each requested path to the level that owns it, and then reads the levels back as one nested
 * object graph. Construction uses up a shared path list from the top down. Initialize then builds
 * a query and reader for each level that has paths, ordering each level by its ancestors' and its
 * own primary keys. The root's ReadNext takes one row, then drains each child level for as long as
 * that child's next row carries matching ancestor key values. GetSql walks the same tree to
 * produce query text, and Close releases the readers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Query;

namespace Selmerel.Oql
{
    /// <summary>
    /// One node of the query tree, bound to a single meta object; the root is built from the public
    /// constructor, and descendants are created by Init for each child or referenced object while
    /// paths remain unclaimed.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {BaseObject.Name}")]
    public class COql
    {
        /// <summary>
        /// Constructor for root COql
        /// </summary>
        public COql(OqlContext context, ObjectPath[] pathList)
        {
            // Paths are validated against the root context before any of them is handed out to a
            // level.
            foreach (ObjectPath path in pathList)
                path.Validate(context, false);

            // Filter paths may use the base object's alias; rewriting the alias to the real base
            // object name before parsing lets them be validated and later made relative to each
            // level.
            foreach (FilterElement element in context.Filter.Elements)
            {
                element.PathString = element.PathString.ReplacePath(context.BaseObjectAlias, context.BaseObjectName);
                element.Path = new ObjectPath(element.PathString);
                context.ValidateFilterPath(element.Path);
            }
            
            var verifyContext = new VerificationContext();
            if (verifyContext.Messages.Count > 0)
                throw new CPException(String.Format(Messages.ErrorInQueryFilter_P0.Text, verifyContext.Messages[0].Message));
            
            // The linked list is shared by the whole tree: every level removes the paths it owns,
            // so whatever is left is passed on to deeper levels.
            Init(context, new LinkedList<ObjectPath>(pathList));
        }

        /// <summary>
        /// Constructor for descendent COql
        /// </summary>
        private COql(OqlContext context, LinkedList<ObjectPath> pathList, COql parent)
        {
            // Parent must be set before Init runs, because Init builds ObjectPath from
            // Parent.ObjectPath and the key properties walk the Parent chain.
            Parent = parent;
            Init(context, pathList);
        }
        
        /// <summary>
        /// Defaults to TraceWriter.Null so the reader created in PerformInitialize always receives
        /// a writer object.
        /// </summary>
        [XmlIgnore]
        public TraceWriter TraceWriter { get; set; } = TraceWriter.Null;

        /// <summary>
        /// Passed to the reader created in PerformInitialize.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Paths that belong to this level and are read by its own query; empty when the level only
        /// exists to reach deeper levels.
        /// </summary>
        public List<ObjectPath> Paths = new List<ObjectPath>();

        public override string ToString()
        {
            if (BaseObject != null)
                return BaseObject.Name;
            return String.Empty;
        }

        /// <summary>
        /// Copies the context so that changes to this level's filter and base meta do not affect
        /// the parent's context, then claims this level's paths and recurses into children and
        /// referenced objects.
        /// </summary>
        private void Init(OqlContext context, LinkedList<ObjectPath> pathList)
        {
            Context = new OqlContext(context);

            IMetaObject baseObject = Context.BaseMeta;
            (baseObject as INeedsExpanding)?.Expand();
            // The arrays line up index for index with the meta object's Children and Referenced
            // lists; entries stay null for objects that no remaining path needs.
            Children = new COql[baseObject.Children.Count];
            Referenced = new COql[baseObject.Referenced.Count];

            // The root's path is just its own object; a descendant extends its parent's path, so
            // Keys and relative paths can be built from the root downward.
            ObjectPath = (Parent == null)
                            ? new ObjectPath(BaseObject)
                            : new ObjectPath(Parent.ObjectPath, BaseObject);

            TakeOutPathsForThisLevel(pathList);
            // Each level receives a copy of the filter whose element paths are relative to this
            // level's ObjectPath.
            if (context.Filter != null)
                Context.Filter = MakePathsRelative(context.Filter);

            // Once every path has been claimed there is nothing to build below, and Children and
            // Referenced stay filled with nulls.
            if (pathList.Count == 0)
                return;

            // now take care of descendents
            for (int i = 0;
                i < baseObject.Children.Count && pathList.Count > 0;
                i++)
            {
                IDbMetaObject child = (IDbMetaObject)baseObject.Children[i];
                // The child context starts from the incoming context, not from this level's copy,
                // so it carries the original filter and is made relative again inside the child's
                // Init.
                var childContext = new OqlContext(context);
                // For a child, the alias and the name are both the child's Name, whereas a
                // referenced object below uses its TableName as the base object name.
                childContext.BaseObjectAlias = childContext.BaseObjectName = child.Name;
                childContext.BaseMeta = child;
                (Children[i] = new COql(childContext, pathList, this)).Parent = this;
            }

            // Referenced objects are visited only after all children, and only while unclaimed
            // paths remain, so which nodes exist depends on this order.
            for (int i = 0; i < baseObject.Referenced.Count && pathList.Count > 0; i++)
            {
                IDbMetaObject reference = (IDbMetaObject)baseObject.Referenced[i];
                var refContext = new OqlContext(context)
                                     {
                                         BaseObjectAlias = reference.Name,
                                         BaseMeta = reference,
                                         BaseObjectName = reference.TableName
                                     };
                (Referenced[i] = new COql(refContext, pathList, this)).Parent = this;
            }
        }

        /// <summary>
        /// Read the next QRO from the sub-sql.  Read all the children and referenced of that QRO.
        /// When all the descendents are finished reading, set _IsEof to true and return null.
        /// </summary>
        /// <returns>A new QRO.  The QRO could be incoherant if reading only a child table.</returns>
        public QueryDataObject ReadNext()
        {
            // After the reader has run out once, every later call returns null without touching
            // the reader again.
            if (_IsEof)
                return null;

            QueryDataObject parent = null;
            // A level with no paths of its own has no reader, so parent stays null here.
            if (Paths.Count > 0)
            {
                parent = _Reader.ReadNext();
                if (parent == null)
                {
                    _IsEof = true;
                    return null;
                }
            }
            if (!AnyDescendentHasPaths)
                return parent;

            // GetKeyValues returns an array of nulls for a null parent, and those nulls act as
            // wildcards when children match their ancestor keys.
            object[] keyValues = GetKeyValues(parent);
            ReadChildren(parent, keyValues);
            ReadReferenced(parent, keyValues);
            return parent;
        }

        /// <summary>
        /// When reading children and referenced, ReadNext is called repeatedly in succession on all children.
        /// The order is such that the first child is completely read first.  There is no guarantee that
        /// child.ReadNext is called after parent.ReadNext.
        /// </summary>
        /// <param name="baseKeyValues"></param>
        /// <returns></returns>
        internal QueryDataObject ReadNext(object[] baseKeyValues)
        {
            if (_IsEof)
                return null;

            QueryDataObject parent = null;
            if (Paths.Count > 0)
            {
                // Peeking rather than reading keeps a row that doesn't match in the reader for the
                // next parent; this depends on every level being ordered by the same ancestor
                // keys.
                parent = _Reader.PeekNext();
                if (parent == null)
                {
                    _IsEof = true;
                    return null;
                }
                if (!MatchesBaseObjectKeys(parent, baseKeyValues))
                    return null;

                parent = _Reader.ReadNext();
            }

            // The ancestor slots are taken from baseKeyValues, so they stay filled even when this
            // level has no row of its own.
            object[] keyValues = GetKeyValues(parent, baseKeyValues);

            return ReadDescendents(keyValues, parent);
        }

        private QueryDataObject ReadDescendents(object[] baseKeyValues, QueryDataObject qro)
        {
            // Levels with nothing below return the row unchanged, which stops the recursion.
            if (!AnyDescendentHasPaths)
                return qro;

            object[] keyValues = GetKeyValues(qro, baseKeyValues);
            qro = ReadChildren(qro, keyValues);
            return ReadReferenced(qro, keyValues);
        }

        /// <summary>
        /// For each referenced level that has paths further down, passes the referenced object
        /// already on qro, or null, down the tree; if none was on qro but the descent produced one,
        /// it is attached at the same index.
        /// </summary>
        private QueryDataObject ReadReferenced(QueryDataObject qro, object[] baseKeyValues)
        {
            for (int i = 0; i < Referenced.Length; i++)
            {
                if (Referenced[i] != null && Referenced[i].AnyDescendentHasPaths)
                {
                    QueryDataObject referenced =
                            qro != null && !qro.IsReferencedNull(i)
                                ? (QueryDataObject) qro.GetReferenced(i)
                                : null;
                    object[] keyValues = Referenced[i].GetKeyValues(referenced, baseKeyValues);
                    QueryDataObject  parent = Referenced[i].ReadDescendents(keyValues, referenced);
                    if (qro != null && referenced == null && parent != null)
                        qro.SetReferenced(i, parent);
                }
            }
            return qro;
        }

        /// <summary>
        /// Drains each child level in index order, collecting every child row whose ancestor keys
        /// match; the returned parent may be newly created when this level has no row of its own.
        /// </summary>
        private QueryDataObject ReadChildren(QueryDataObject parent, object[] baseKeyValues)
        {
            // keyValues lives outside the loop, so once a parent has been created from the first
            // child, later children match against that parent's real keys.
            object[] keyValues = baseKeyValues;
            for (int childIndex = 0; childIndex < Children.Length; childIndex++)
            {
                if (Children[childIndex] != null)
                {
                    QueryDataObject child;
                    // The loop ends when the child returns null, either because its reader is
                    // exhausted or because its next row belongs to another parent.
                    do
                    {
                        child = Children[childIndex].ReadNext(keyValues);
                        if (child != null)
                        {
                            // When this level reads no rows itself, a parent object is built from
                            // the first child's ancestor keys so the children still have somewhere
                            // to be attached.
                            if (parent == null)
                            {
                                parent = CreateParent(child, childIndex);
                                keyValues = GetKeyValues(parent, baseKeyValues);
                            }
                            parent.AddChild(childIndex, child);
                        }
                    } while (child != null);
                }

            }
            return parent;
        }

        /// <summary>
        /// Clones the empty template object and fills in its key elements from the child's values
        /// for this level's keys; RelativeKeys and the child's RelativeAncestorKeys both derive
        /// from this level's Keys, so index i refers to the same key in both.
        /// </summary>
        private QueryDataObject CreateParent(QueryDataObject child, int childIndex)
        {
            QueryDataObject parent = _Qro.Clone();
            var childKeys = Children[childIndex].GetAncestorKeyValues(child);
            for (int i = 0; i < RelativeKeys.Length; i++)
            {
                ObjectPath key = RelativeKeys[i];
                // Only keys whose meta is this level's own object are set; keys that belong to
                // higher ancestors are not elements of the cloned object.
                if (key.Meta == parent.Meta)
                    parent.SetValue(key.ElementIndex, childKeys[i]);
            }
            return parent;
        }

        /// <summary>
        /// Used for string keys so that, for example, "ab" and "AB" count as the same key value.
        /// </summary>
        private static readonly StringComparer stringComparer = JaldaLinContext.CaseInsensitiveComparer;

        /// <summary>
        /// When reading children and referenced objects, we must perform ReadNext on all children.  Consequently,
        /// child.ReadNext could be called before the parent has been created, causing parents to be created for
        /// each child.
        /// </summary>
        private bool MatchesBaseObjectKeys(QueryDataObject qro, object[] baseKeyValues)
        {
            // A null entry in baseKeyValues matches anything. For example, base ["A", null]
            // against row ["a", 5] matches, because "A" and "a" compare equal ignoring case and
            // the null slot is skipped.
            object[] parentKeys = GetAncestorKeyValues(qro);
            for (int i = 0; i < parentKeys.Length; i++)
            {
                if (baseKeyValues[i] != null)
                {
                    // Strings go through the case-insensitive comparer; every other type uses
                    // Equals on the base value, so a row value of the same number but a different
                    // boxed type does not match.
                    if (baseKeyValues[i] is string)
                    {
                        if (stringComparer.Compare(parentKeys[i], baseKeyValues[i]) != 0)
                            return false;
                    }
                    else if (!baseKeyValues[i].Equals(parentKeys[i]))
                        return false;
                }
            }

            return true;
        }

        private OqlContext Context;
        private ObjectPath ObjectPath;

        /// <summary>
        /// Derived from the context on every access, so replacing Context.BaseMeta changes the base
        /// object.
        /// </summary>
        private IMetaObject BaseObject => Context.BaseMeta;
        public COql[] Children { get; private set; }
        public COql[] Referenced { get; private set; }

        private COql Parent { get; set; }

        /// <summary>
        /// Set once a reader returns no more rows; nothing resets it, so a node is read through
        /// once.
        /// </summary>
        private bool _IsEof = false;
        /// <summary>
        /// Empty data object created from the level's query, used as the template that CreateParent
        /// clones.
        /// </summary>
        private QueryDataObject _Qro;
        /// <summary>
        /// Created only for levels with their own paths; levels without paths have no reader.
        /// </summary>
        private QueryObjectReader _Reader;
        private RuleQuery _RuleQuery;

        /// <summary>
        /// Must run before ReadNext. A root with no paths but with descendants that have paths gets
        /// its Keys as paths, so it has a reader and rows to hang children on.
        /// </summary>
        public void Initialize()
        {
            if (Paths.Count == 0 && Parent == null && AnyDescendentHasPaths)
                Paths.AddRange(Keys);

            PerformInitialize();
        }

        private void PerformInitialize()
        {
            // Build paths including keys
            var pathList = new List<ObjectPath>(Paths);
            // Key paths are always selected, even if not requested, because GetKeyValues and
            // MatchesBaseObjectKeys read them from every row.
            AddToPath(pathList, Keys);
            ObjectPath[] paths = MakePathsRelative(ObjectPath, pathList.ToArray());

            // now initialize
            string orderBy;
            
            // A root with descendants must be sorted by key so rows line up with the children's
            // key-ordered rows; a root on its own keeps the caller's ordering.
            if (Parent == null)
            {
                orderBy = AnyDescendentHasPaths ? BuildOrderBy(MakePathsRelative(ObjectPath, OrderByPaths)) : Context.OrderBy;
            }
            else
            {
                orderBy = BuildOrderBy(MakePathsRelative(ObjectPath, OrderByPaths));
            }

            _RuleQuery = new RuleQuery(Context, null, paths, Context.SqlWhereClause, orderBy);

            _Qro = _RuleQuery.CreateDataObject();
            // Without paths no reader is built, and ReadNext on this level never reads from it.
            if (Paths.Count > 0)
            {
                _Reader = new QueryObjectReader(_Qro, _RuleQuery.GetSql(), Context.DbInfo, TraceWriter, Name);
            }

            if (!AnyDescendentHasPaths)
                return;

            // Initialize all children and referenced
            foreach (var coql in Children.Where(coql => coql != null && (coql.Paths.Count != 0 || coql.AnyDescendentHasPaths)))
                coql.PerformInitialize();
            foreach (var coql in Referenced.Where(coql => coql != null && (coql.Paths.Count != 0 || coql.AnyDescendentHasPaths)))
                coql.PerformInitialize();
        }

        /// <summary>
        /// Terminates this level's reader, then closes it and every descendant reader through
        /// Close.
        /// </summary>
        public void Terminate()
        {
            _Reader?.Terminate();
            Close();
        }

        /// <summary>
        /// Recurses through both arrays, skipping null entries, so every reader in the tree is
        /// closed.
        /// </summary>
        public void Close()
        {
            _Reader?.Close();

            foreach (COql child in Children)
                child?.Close();

            foreach (COql referenced in Referenced)
                referenced?.Close();
        }

        /// <summary>
        /// Follows the Parent chain to the root's base object, which every level's OQL names in its
        /// from clause.
        /// </summary>
        private IMetaObject TopMeta
        {
            get
            {
                if (Parent != null)
                    return Parent.TopMeta;
                return BaseObject;
            }
        }

        /// <summary>
        /// A fresh node naming this object with MemberType.Context on each access; NodesToAdd
        /// chains these from the root down to build key paths.
        /// </summary>
        private ObjectPathNode ObjectNode
        {
            get { return new ObjectPathNode(BaseObject.Name) { MemberType = MemberType.Context, Meta = BaseObject }; }
        }

        /// <summary>
        /// Retrieves all SQL queries syntax for this Coql.
        /// </summary>
        /// <remarks>
        /// This method first generates the SQL query to fetch data for the current object ( this) and then,
        /// for each child and referenced object, it generates the SQL query recursively. 
        /// </remarks>
        /// <returns>
        /// Retrieves Sql
        /// </returns>
        public string GetSql()
        {
            // Levels with no paths of their own and none below produce no text, so GetSql on them
            // adds nothing to the output.
            if (Paths.Count == 0 && !AnyDescendentHasPaths)
                return string.Empty;

            string oql = BuildOql(Paths);

            //skip further SQL generation if data provider is salesforce
            if (Context.DataProviderType == DataProviderType.Salesforce)
                return oql;

            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(oql))
            {
                // Each level's OQL is turned into SQL against the root's meta object, and one
                // query per line is appended.
                sb.Append(Oql.GetSQL(this.Context, oql, Context.SqlWhereClause, TopMeta) + "\n");
            }

            foreach (var child in Children.Where(child => child != null && (child.Paths.Count > 0 || child.AnyDescendentHasPaths)))
            {
                sb.Append(child.GetSql());
            }

            foreach (var referenced in Referenced.Where(referenced => referenced != null && (referenced.Paths.Count > 0 || referenced.AnyDescendentHasPaths)))
            {
                sb.Append(referenced.GetSql());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds OQL text from absolute paths; as in PerformInitialize, a root with descendants is
        /// ordered by key paths, and a lone root uses the context's OrderBy.
        /// </summary>
        private string BuildOql(List<ObjectPath> paths)
        {
            if (paths.Count == 0)
                return string.Empty;

            string sel = BuildSelect(paths.ToArray());
            string from = "from " + TopMeta.Name;
            string where = BuildOqlWhere(Context.Filter);
            string orderBy;
            if (Parent != null || AnyDescendentHasPaths)
                orderBy = BuildOrderBy(OrderByPaths);
            else
                orderBy = Context.OrderBy;

            return sel + from + where + orderBy + "\n\n";
        }

        /// <summary>
        /// Separates paths with commas and adds a line break after every third. For example, four
        /// paths a, b, c, d give "select a, b, c, \nd\n".
        /// </summary>
        private string BuildSelect(ObjectPath[] selectPaths)
        {
            string sel = "select ";
            for (int i = 0; i < selectPaths.Length; i++)
            {
                if (i != 0)
                    sel += ", ";
                if (i % 3 == 0 && i != 0)
                    sel += "\n";
                sel += selectPaths[i];
            }
            sel += "\n";
            return sel;
        }

        private object[] GetAncestorKeyValues(IDataObject qro)
        {
            return GetValues(qro, RelativeAncestorKeys);
        }

        private object[] GetKeyValues(IDataObject qro)
        {
            return GetValues(qro, RelativeKeys);
        }

        /// <summary>
        /// Keys lists ancestor keys first, so the first AncestorKeys.Length slots are replaced with
        /// the caller's values. For example, with a parent key Id = 7 and own key No = 3, the
        /// result is [7, 3] even when qro is null ([7, null]).
        /// </summary>
        private object[] GetKeyValues(IDataObject qro, object[] baseKeyValues)
        {
            object[] keyValues = GetValues(qro, RelativeKeys);
            for (int i = 0; i < AncestorKeys.Length; i++)
                keyValues[i] = baseKeyValues[i];
            return keyValues;
        }

        /// <summary>
        /// A null object gives an array of nulls of the right length, which the key matching treats
        /// as wildcards.
        /// </summary>
        private object[] GetValues(IDataObject qro, ObjectPath[] paths)
        {
            object[] keyValues = new object[paths.Length];
            if (qro == null)
                return keyValues;
            for (int i = 0; i < paths.Length; i++)
                keyValues[i] = paths[i].GetValue(qro);
            return keyValues;
        }

        /// <summary>
        /// Joins the paths with commas after a leading "\norder by "; for an empty array it returns
        /// an empty string so nothing is appended.
        /// </summary>
        private string BuildOrderBy(ObjectPath[] keys)
        {
            string orderBy = string.Empty;
            foreach (ObjectPath key in keys)
            {
                if (!string.IsNullOrEmpty(orderBy))
                    orderBy += ", ";
                orderBy += key;
            }
            if (!string.IsNullOrEmpty(orderBy))
                return "\norder by " + orderBy;
            return string.Empty;
        }

        /// <summary>
        /// Returns the filter's OQL prefixed with "\nwhere ", or the empty result unchanged when
        /// the filter has no condition.
        /// </summary>
        private string BuildOqlWhere(Filter filter)
        {
            string whereClause = filter.GetOql(Context.DbInfo);
            if (!string.IsNullOrEmpty(whereClause))
                whereClause = "\nwhere " + whereClause;
            return whereClause;
        }

        /// <summary>
        /// Builds a copy of the filter tied to this level's context, with each element path rebuilt
        /// relative to this level's ObjectPath, referenced nodes renamed to their meta name,
        /// validated, and its string form refreshed.
        /// </summary>
        private Filter MakePathsRelative(Filter filter)
        {
            Filter newFilter = new Filter(filter)
                                   {Context = Context};
            foreach (FilterElement e in newFilter.Elements)
            {
                e.Path = ObjectPath.BuildRelativeTo(e.Path, ObjectPath);
                for (int i = 0; i < e.Path.Nodes.Count; i++)
                {
                    ObjectPathNode node = e.Path.Nodes[i];
                    if (node.MemberType == MemberType.Referenced)
                        e.Path.Nodes.SetName(i, node.Meta.Name);
                }
                e.Path.Validate(Context, false);
                e.PathString = e.Path.ToString();
            }
            return newFilter;
        }

        /// <summary>
        /// Appends only the paths the list doesn't already contain, so keys that were also
        /// requested are not selected twice.
        /// </summary>
        private void AddToPath(List<ObjectPath> list, ObjectPath[] toAdd)
        {
            foreach (ObjectPath path in toAdd.Where(path => !list.Contains(path)))
            {
                list.Add(path);
            }
        }

        /// <summary>
        /// Clones the path before inserting, so the caller's path keeps its nodes.
        /// </summary>
        private ObjectPath AddObjectNode(ObjectPath path)
        {
            ObjectPath newPath = (ObjectPath) path.Clone();
            newPath.Nodes.Insert(0, ObjectNode);
            return newPath;
        }

        /// <summary>
        /// A path belongs here when it lies under this level's ObjectPath and has no Child node
        /// beyond this depth; Referenced nodes do not move a path deeper, so they stay at this
        /// level.
        /// </summary>
        private void TakeOutPathsForThisLevel(ICollection<ObjectPath> paths)
        {
            List<ObjectPath> toRemove = new List<ObjectPath>();
            foreach (ObjectPath path in paths.Where(path => ObjectPath.IsAncestorOf(path) && !HasChildNodes(path, ObjectPath.Count)))
            {
                // A path that names the object itself rather than an element is replaced by this
                // level's key paths.
                if (!path.IsElement)
                    AddToPath(Paths, Keys);
                else
                    Paths.Add(path);

                toRemove.Add(path);
            }
            // Removal happens after the loop, because the source collection can't change while it
            // is being enumerated.
            foreach (ObjectPath path in toRemove)
            {
                paths.Remove(path);
            }
        }

        private bool HasChildNodes(ObjectPath path, int startAt)
        {
            for (int i = startAt; i < path.Count; i++)
            {
                if (path[i].MemberType == MemberType.Child)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Single-node paths are kept as they are; a path that starts at a one-node root reference
        /// is also kept absolute, and any other path is rebuilt relative to the reference with
        /// referenced nodes renamed to their meta name.
        /// </summary>
        public ObjectPath[] MakePathsRelative(ObjectPath referencePath, ObjectPath[] paths)
        {
            List<ObjectPath> newPaths = new List<ObjectPath>();
            foreach (ObjectPath path in paths)
            {
                if (path.Nodes.Count > 1)
                {
                    if (referencePath.Nodes.Count == 1 && path.Nodes[0].Name == referencePath.Nodes[0].Name)
                    {
                        // in this case, do nothing.  This way, we have Headers[].SomethingOrOther instead of just SomethingOrOther
                        // but the objectpath is absolute.  We only support one-level collections
                    }
                    else
                    {
                        var newPath = ObjectPath.BuildRelativeTo(path, referencePath);
                        for (int i = 0; i < newPath.Nodes.Count; i++)
                        {
                            ObjectPathNode node = newPath.Nodes[i];
                            if (node.MemberType == MemberType.Referenced)
                                newPath.Nodes.SetName(i, node.Meta.Name);
                        }

                        newPaths.Add(newPath);
                        continue;
                    }
                }
                newPaths.Add(path);
            }
            return newPaths.ToArray();
        }

        /// <summary>
        /// AncestorKeys are the keys of all parents and grandparents.  Returned in the order of the highest
        /// ancestor to the most recent ancestor.
        /// </summary>
        public ObjectPath[] AncestorKeys
        {
            get
            {
                // Parent.Keys already begins with the grandparents' keys, so this list is ordered
                // from the root down; the root has no ancestor keys.
                if (Parent != null)
                    return Parent.Keys;
                return new ObjectPath[0];
            }
        }

        /// <summary>
        /// Same paths as Keys but rebuilt on each access: ancestors' primary keys first, then this
        /// object's, so every level sorts its rows in the same key order that the peek-and-match
        /// reading relies on.
        /// </summary>
        private ObjectPath[] OrderByPaths
        {
            get
            {
                List<ObjectPath> paths = new List<ObjectPath>();
                if (Parent != null)
                    paths.AddRange(Parent.OrderByPaths);
                IMetaObject baseObject = BaseObject;
                foreach (IDbMetaElement element in baseObject.Elements)
                {
                    if (element.IsPrimaryKey)
                    {
                        ObjectPath orderBy = new ObjectPath();
                        orderBy.Nodes.AddRange(NodesToAdd);
                        ObjectPathNode node = new ObjectPathNode(element.Name)
                                                  {
                                                      MemberType = MemberType.Element,
                                                      Meta = BaseObject
                                                  };
                        orderBy.Nodes.Add(node);
                        paths.Add(orderBy);
                    }
                }
                return paths.ToArray();
            }
        }

        /// <summary>
        /// Object nodes from the root down to this object, for example Order then Line for a Line
        /// level under Order.
        /// </summary>
        private ObjectPathNode[] NodesToAdd
        {
            get
            {
                var objectNode = ObjectNode;
                List<ObjectPathNode> nodes = new List<ObjectPathNode>();
                if (Parent != null)
                    nodes.AddRange(Parent.NodesToAdd);
                nodes.Add(objectNode);
                return nodes.ToArray();
            }
        }

        /// <summary>
        /// Recomputed recursively on each access with no caching, so it reflects paths added later,
        /// such as by Initialize.
        /// </summary>
        internal bool AnyDescendentHasPaths
        {
            get
            {
                return
                        Children.Any(
                            child => child != null && (child.Paths.Count > 0 || child.AnyDescendentHasPaths))
                        ||
                        Referenced.Any(
                            referenced =>
                            referenced != null && (referenced.Paths.Count > 0 || referenced.AnyDescendentHasPaths));
            }
        }

        private ObjectPath[] _Keys = null;
        private ObjectPath[] _RelativeAncestorKeys = null;
        private ObjectPath[] _RelativeKeys = null;

        /// <summary>
        /// Cached on first access, so it must not be read before Parent and Context are set. For
        /// example, an Order root with key Id gives [Order.Id], and a Line child with key No gives
        /// [Order.Id, Order.Line.No].
        /// </summary>
        public ObjectPath[] Keys // these are absolute paths to the key fields of this object
        {
            get
            {
                if (_Keys != null)
                    return _Keys;
                List<ObjectPath> keys = new List<ObjectPath>();
                if (Parent != null)
                    keys.AddRange(AncestorKeys);
                IMetaObject baseObject = BaseObject;
                foreach (IDbMetaElement element in baseObject.Elements)
                {
                    if (element.IsPrimaryKey)
                    {
                        ObjectPath key = new ObjectPath();
                        key.Nodes.AddRange(NodesToAdd);
                        ObjectPathNode element1 = new ObjectPathNode(element.Name)
                                                      {
                                                          MemberType = MemberType.Element,
                                                          Meta = baseObject
                                                      };
                        key.Nodes.Add(element1);
                        keys.Add(key);
                    }
                }
                _Keys = keys.ToArray();
                return _Keys;
            }
        }


        /// <summary>
        /// All the ancestors' keys are relative to our ObjectPath.  Therefore, we do not need to pass in a key
        /// path.  We already have a relative path to the current object, as well as to its ancestors.
        /// </summary>
        public ObjectPath[] RelativeAncestorKeys
        {
            get
            {
                if (_RelativeAncestorKeys != null)
                    return _RelativeAncestorKeys;
                _RelativeAncestorKeys = GetRelativeKeys(AncestorKeys);
                return _RelativeAncestorKeys;
            }
        }

        public ObjectPath[] RelativeKeys
        {
            get
            {
                if (_RelativeKeys != null)
                    return _RelativeKeys;
                _RelativeKeys = GetRelativeKeys(Keys);
                return _RelativeKeys;
            }
        }

        /// <summary>
        /// Any key that has only one node gets this object's node prefixed first, then each key is
        /// made relative to this level's ObjectPath and validated against BaseObject.
        /// </summary>
        private ObjectPath[] GetRelativeKeys(ObjectPath[] paths)
        {
            List<ObjectPath> relativeKeys = new List<ObjectPath>();
            foreach (ObjectPath key in paths)
            {
                ObjectPath keyToUse = key;
                if (keyToUse.Nodes.Count == 1)
                {
                    keyToUse = AddObjectNode(key);
                }
                ObjectPath newKey = ObjectPath.BuildRelativeTo(keyToUse, ObjectPath);
                newKey.Validate(BaseObject);
                relativeKeys.Add(newKey);
            }
            return relativeKeys.ToArray();
        }
    }

    /// <summary>
    /// Carries the query settings that each COql level copies: filter, raw SQL where clause,
    /// database info and default ordering.
    /// </summary>
    public class OqlContext : DataModelContext
    {
        public OqlContext()
        {

        }
        /// <summary>
        /// The copy shares the same Filter object, which is why COql.Init replaces its own copy's
        /// filter with a rebuilt relative one instead of editing it in place.
        /// </summary>
        public OqlContext(OqlContext context)
            : base(context)
        {
            this.Filter = context.Filter;
            this.SqlWhereClause = context.SqlWhereClause;
            this.DbInfo = context.DbInfo;
            this.OrderBy = context.OrderBy;
        }

        public Filter Filter { get; set; }
        public string SqlWhereClause { get; set; }
        public DatabaseInfo DbInfo { get; set; }
        public string OrderBy { get; set; }
    }
}
