/*
 * Represents a dot-separated route through a meta object graph as a list of nodes. Validating
 * against a top meta annotates those nodes, and the annotated nodes are then walked over live data
 * objects to fetch objects or to read and write element values. A path is parsed or assembled
 * first. A Validate or IsValid member then resolves each node's member type, meta, index and
 * element and sets Status. The evaluation and inspection members read those annotations after
 * calling CheckPathState, which on an unvalidated path only runs each node's own Validate before
 * marking the path Valid. A second validation route resolves middle nodes through the data model's
 * relationships instead of the meta graph. Static helpers compare paths by their rendered string,
 * find common ancestors with or without regard to child steps, and rebuild one path relative to
 * another by inverting the reference path into parent steps.
 */
using System.Collections;
using System.Diagnostics;
using Selmerel.Localization;
namespace Selmerel.Core
{
    /// <summary>
    /// The type is mutable: Nodes hands out the live list, and validation rewrites node annotations
    /// in place. When one path must stay unchanged while another is validated or extended, make a
    /// copy with the copy constructor or Clone.
    /// </summary>
    [Serializable]
    [DebuggerTypeProxy(typeof(ObjectPathDebuggerProxy))]
    public class ObjectPath : ICloneable
    {
        /// <summary>
        /// Creates an empty path whose Status is NotValidated; the builders in this class fill
        /// Nodes directly and then set Status themselves.
        /// </summary>
        public ObjectPath()
        {
        }
        /// <summary>
        /// Splits the string into nodes but does not validate them, so member types stay unresolved
        /// and Status stays NotValidated until a Validate or IsValid call.
        /// </summary>
        public ObjectPath(string pathString)
        {
            Init(pathString);
        }
        /// <summary>
        /// Same as the string constructor, but sets the flag that IsValidPath checks before
        /// accepting a Child member; passing false makes any child step a validation error.
        /// </summary>
        public ObjectPath(string pathString, bool allowChildren)
        {
            Init(pathString);
            _AllowChildren = allowChildren;
        }
        /// <summary>
        /// Copies the source path and checks that the token is a member of the source's Meta, that
        /// is, the object the path ends at or the owner of its final element. It then appends the
        /// token and revalidates the whole copy from the source's top meta, with the first node's
        /// name as context name. An unknown token throws CPException before anything is appended.
        /// </summary>
        public ObjectPath(ObjectPath path, string addToken) : this(path)
        {
            CheckPathState(path);
            if (path.Meta.GetMemberType(addToken) == MemberType.Invalid)
                throw new CPException(string.Format(Localizable.Messages.MemberP0IsNotValidForObjectP1.Text, addToken, path.Meta.Name));
            Nodes.Add(new ObjectPathNode(addToken));
            Validate(path.TopMeta, path.FirstNode.Name);
        }

        /// <summary>
        /// Copies a prefix of the source's nodes; a count above the source length yields all nodes.
        /// AllowChildren, the path string and Status are not copied, so the result starts
        /// NotValidated.
        /// </summary>
        public ObjectPath(ObjectPath source, int nodeCount)
        {
            Nodes.AddRange(source.Nodes.Take(nodeCount).Select(item => new ObjectPathNode(item)));
        }

        /// <summary>
        /// Deep copy: each node goes through the node copy constructor, so later validation of the
        /// copy leaves the source's nodes alone. The flag, path string and status are carried over
        /// as they are.
        /// </summary>
        public ObjectPath(ObjectPath path)
        {
            foreach (ObjectPathNode node in path.Nodes)
            {
                Nodes.Add(new ObjectPathNode(node));
            }
            AllowChildren = path.AllowChildren;
            _PathString = path._PathString;
            Status = path.Status;
        }

        /// <summary>
        /// Appends the member with its type looked up by name on the source's Meta and an index of
        /// -1. It then revalidates from the first node's meta, which fills in the new node's real
        /// index and meta.
        /// </summary>
        public ObjectPath(ObjectPath path, IMetaObject member) : this(path)
        {
            Add(new ObjectPathNode(member.Name, path.Meta.GetMemberType(member.Name), -1));
            Validate(FirstNode.Meta);
        }

        /// <summary>
        /// Builds a one-node path naming the meta itself. That name equals the context name
        /// Validate uses, so the node resolves as the Context node with Meta set to this object.
        /// </summary>
        public ObjectPath(IMetaObject meta)
        {
            if (meta == null)
                throw new ArgumentNullException("meta");
            Nodes.Add(new ObjectPathNode(meta.Name, MemberType.Context, -1));
            Validate(meta);
        }

        /// <summary>
        /// The member name is appended unresolved, and the full path is validated again against the
        /// same meta, which throws if the name is not a member.
        /// </summary>
        public ObjectPath(IMetaObject meta, string memberName) : this(meta)
        {
            Nodes.Add(new ObjectPathNode(memberName));
            Validate(meta);
        }

        /// <summary>
        /// Names equal to "." are dropped; nothing is validated here.
        /// </summary>
        public ObjectPath(IEnumerable<string> path, bool allowChildren)
        {
            AddNodes(path);
            AllowChildren = allowChildren;
        }

        public ObjectPath(IEnumerable<string> path)
        {
            AddNodes(path);
        }

        /// <summary>
        /// Walks up the Parent chain from the object and inserts each meta name at the front, so
        /// the root comes first. For an object of meta C under B under root A, the nodes become A,
        /// B, C. The result is validated against the top object's meta.
        /// </summary>
        public ObjectPath(IDataObject obj)
        {
            for (IDataObject curObject = obj; curObject != null; curObject = curObject.Parent)
            {
                Nodes.Insert(0, new ObjectPathNode(curObject.Meta.Name));
            }
            Validate(obj.GetTop().Meta);
        }

        /// <summary>
        /// Read by IsValidPath when a Child member is met. It defaults to true, so only the
        /// flag-taking constructors or the AllowChildren setter can forbid child steps.
        /// </summary>
        private bool _AllowChildren = true;

        /// <summary>
        /// The property is get-only, but the list itself is mutable; GetTopObjectPath adds to it
        /// through a collection initializer.
        /// </summary>
        public ObjectPathNodeList Nodes { get; } = new ObjectPathNodeList();

        /// <summary>
        /// Unlike TopMeta, this skips CheckPathState and returns whatever meta the first node
        /// holds, which can be null before validation.
        /// </summary>
        public IMetaObject StartMeta
        {
            get
            {
                if (Nodes.Count <= 0)
                    return null;
                return FirstNode.Meta;
            }
        }

        /// <summary>
        /// An empty path yields Invalid instead of throwing.
        /// </summary>
        public MemberType MemberType
        {
            get
            {
                return Nodes.LastOrDefault()?.MemberType ?? MemberType.Invalid;
            }
        }

        /// <summary>
        /// Left out of XML serialization; only this class and subclasses can set it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual ValidationStatus Status
        {
            get { return _Status; }
            protected set { _Status = value; }
        }

        /// <summary>
        /// This does not re-run validation against a meta graph. Any status other than Valid,
        /// including Error, is cleared by calling each node's own Validate and then marking the
        /// path Valid. Evaluation members call it before reading node annotations.
        /// </summary>
        private void CheckPathState()
        {
            if (Status != ValidationStatus.Valid)
            {
                foreach (var node in Nodes)
                {
                    ((ObjectPathNode)node).Validate();
                }
                Status = ValidationStatus.Valid;
            }
        }

        /// <summary>
        /// Static entry used on other paths; rejects null before delegating.
        /// </summary>
        private static void CheckPathState(ObjectPath path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            path.CheckPathState();
        }

        public bool AllowChildren
        {
            get
            {
                return _AllowChildren;
            }
            set
            {
                _AllowChildren = value;
            }

        }

        /// <summary>
        /// The scan starts at index 1 so the top context node is never counted as a child step; a
        /// one-node path gives false.
        /// </summary>
        public bool HasChild
        {
            get
            {
                CheckPathState();
                return Nodes.Count >= 2 && HasChildNode(1);
            }

        }

        /// <summary>
        /// Returns null for an empty path or when the last node is not an Element, which is how
        /// object paths are told apart from element paths.
        /// </summary>
        public IMetaElement MetaElement
        {
            get
            {
                CheckPathState();
                if (Nodes.Count <= 0)
                    return null;
                if (LastNode.MemberType != MemberType.Element)
                    return null;
                return LastNode.Element;
            }
        }

        /// <summary>
        /// Status is checked before MetaElement gets to run CheckPathState. So a path that was
        /// never validated returns null here, even though MetaElement would mark it Valid. An
        /// element whose DataType is Unknown also yields null.
        /// </summary>
        public Type Type
        {
            get
            {
                if (Status != ValidationStatus.Valid)
                    return null;
                IMetaElement element = MetaElement;
                if (element != null)
                {
                    if (element.DataType != DataType.Unknown)
                        return element.Type;
                }
                return null;
            }
        }

        /// <summary>
        /// Unknown when the path does not end at an element.
        /// </summary>
        public DataType DataType
        {
            get
            {
                return MetaElement?.DataType ?? DataType.Unknown;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ObjectPathNode this[int index]
        {
            get { return Nodes[index]; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int Count { get { return Nodes.Count; } }
        /// <summary>
        /// Tests whether an element object is attached to the last node, not its member type;
        /// GetPathWithoutElement and Meta test the member type instead.
        /// </summary>
        public bool IsElement { get { return LastNode.Element != null; } }
        public ObjectPathNode FirstNode { get { return this[0]; } }
        public ObjectPathNode LastNode { get { return this[Count - 1]; } }
        public bool IsReferenced { get { return LastNode.MemberType == MemberType.Referenced; } }
        public bool IsChild { get { return LastNode.MemberType == MemberType.Child; } }
        public bool IsMessage { get { return LastNode.MemberType == MemberType.Messages; } }
        /// <summary>
        /// -1 marks a path that does not end at an element; otherwise this is the index resolved
        /// during validation.
        /// </summary>
        public int ElementIndex
        {
            get
            {
                if (!IsElement)
                    return -1;
                return LastNode.Index;
            }
        }

        /// <summary>
        /// -1 unless the last node is a Child step.
        /// </summary>
        public int ChildIndex
        {
            get
            {
                if (!IsChild)
                    return -1;
                return LastNode.Index;
            }
        }

        /// <summary>
        /// Returns the object the path stands on. For A.B.Name, where Name is an element, that is
        /// the node before the element (B); for A.B it is B's own meta.
        /// </summary>
        public IMetaObject Meta
        {
            get
            {
                CheckPathState();
                if (Nodes.Count == 0)
                    return null;
                if (LastNode.MemberType == MemberType.Element)
                    return Nodes[Nodes.Count - 2].Meta;
                return LastNode.Meta;
            }
        }

        /// <summary>
        /// One object above Meta: A.B.Name skips the element and B and returns A, and A.B returns
        /// A. Shorter paths return null.
        /// </summary>
        public IMetaObject MetaParent
        {
            get
            {
                CheckPathState();
                if (Nodes.Count >= 3 && IsElement)
                {
                    return Nodes[Nodes.Count - 3].Meta;
                }
                if (Nodes.Count >= 2 && !IsElement)
                {
                    return Nodes[Nodes.Count - 2].Meta;
                }
                return null;
            }
        }

        public IMetaObject TopMeta
        {
            get
            {
                CheckPathState();
                if (Nodes.Count <= 0)
                    return null;
                return FirstNode.Meta;
            }
        }

        /// <summary>
        /// A first node flagged IsDefaultContext was inserted by default-mode validation, not
        /// written in the path. With two or more nodes it is skipped and the second node's meta is
        /// returned.
        /// </summary>
        public IMetaObject NonDefaultTopMeta
        {
            get
            {
                CheckPathState();
                if (Nodes.Count == 1)
                    return FirstNode.Meta;
                if (Nodes.Count > 1)
                    return Nodes[0].IsDefaultContext ? Nodes[1].Meta : Nodes[0].Meta;
                return null;
            }
        }

        public IEnumerable<string> NodeNames
        {
            get { return Nodes.Select(item => item.Name); }
        }

        /// <summary>
        /// Drops nodes flagged as an inserted default context, the same test NonDefaultTopMeta
        /// applies to the first node.
        /// </summary>
        public IEnumerable<string> NonDefaultNodeNames
        {
            get { return Nodes.Where(item => !item.IsDefaultContext).Select(item => item.Name); }
        }

        public string NonDefaultTopMetaName
        {
            // Gives an empty string instead of null when there is no top meta.
            get { return NonDefaultTopMeta?.Name ?? string.Empty; }
        }

        /// <summary>
        /// Reads the first node's name without any state check, unlike TopMeta.
        /// </summary>
        public string TopMetaName
        {
            get
            {
                if (Nodes.Count <= 0)
                    return string.Empty;
                return FirstNode.Name;
            }
        }

        public static string CreatePathString(IDataObject obj)
        {
            return ObjectExtensionMethods.CreatePathString(obj);
        }

        /// <summary>
        /// Plain concatenation with a dot: "A.B" and "C" give "A.B.C". Neither part is checked.
        /// </summary>
        public static string CreatePathString(string path, string memberName)
        {
            return path + "." + memberName;
        }

        /// <summary>
        /// Returns a deep copy through the copy constructor.
        /// </summary>
        public virtual object Clone()
        {
            return new ObjectPath(this);
        }

        /// <summary>
        /// NotValidated is the zero value, so every new path starts there. Error is left by a
        /// failed IsValidPath; Valid is set by a successful one or by CheckPathState.
        /// </summary>
        public enum ValidationStatus : byte
        {
            NotValidated,
            Error,
            Valid
        }

        /// <summary>
        /// Shared zero-length array for callers that need an empty result.
        /// </summary>
        public static readonly ObjectPath[] EmptyArray = [];

        /// <summary>
        /// Copies the nodes up to, not including, the first Element node, so A.B.Name becomes A.B.
        /// The copy is marked Valid without revalidation, keeps the default AllowChildren and has
        /// no path string.
        /// </summary>
        public ObjectPath GetPathWithoutElement()
        {
            CheckPathState();
            ObjectPath retval = new ObjectPath();
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].MemberType == MemberType.Element)
                    break;
                retval.Nodes.Add(new ObjectPathNode(Nodes[i]));
            }
            retval.Status = ValidationStatus.Valid;
            return retval;
        }

        /// <summary>
        /// One-node copy of the top node, marked Valid; the first node must exist.
        /// </summary>
        public ObjectPath GetTopObjectPath()
        {
            return
                new ObjectPath
                    {
                        Nodes = { new ObjectPathNode(Nodes[0]) },
                        Status = ValidationStatus.Valid
                    };
        }

        /// <summary>
        /// Starts rendering at index 1 when the first node is an inserted default context, so the
        /// text matches what was written.
        /// </summary>
        public string ToStringWithoutDefault()
        {
            var startAt = 0;
            if (Nodes.Count == 0)
                return string.Empty;
            if (Nodes[0].IsDefaultContext)
                startAt = 1;
            return ToString(startAt);
        }

        /// <summary>
        /// This string is also what Equals, == and GetHashCode compare, so two paths with the same
        /// rendering are equal whatever their node annotations.
        /// </summary>
        public override string ToString()
        {
            return Nodes.ToString();
        }

        public string ToString(int startAt)
        {
            return Nodes.ToString(startAt);
        }

        /// <summary>
        /// Only literal dots separate nodes; two dots in a row give an empty segment, which becomes
        /// a node with an empty name.
        /// </summary>
        private void ParsePath()
        {
            var separator = new[] { '.' };

            string[] nodes = _PathString.Split(separator);

            AddNodes(nodes);
        }

        private void AddNodes(IEnumerable<string> nodes)
        {
            // The filter removes only items that are exactly "."; split output never holds such an
            // item, so it matters only for the name-sequence constructors.
            foreach (string node in nodes.Where(node => node != "."))
            {
                Nodes.Add(new ObjectPathNode(node));
            }
        }

        /// <summary>
        /// The IsValid overloads return false instead of throwing, but they run the same
        /// IsValidPath. They still set Status, rewrite node annotations and, in default mode, may
        /// insert a context node.
        /// </summary>
        public bool IsValid(IMetaObject topMeta, string contextName)
        {
            return IsValidPath(topMeta, contextName, false).IsValid;
        }

        public bool IsValid(IMetaObject topMeta, string contextName, bool isDefault)
        {
            return IsValidPath(topMeta, contextName, isDefault).IsValid;
        }
        /// <summary>
        /// A null meta counts as invalid instead of throwing; the meta's own name serves as context
        /// name.
        /// </summary>
        public bool IsValid(IMetaObject meta)
        {
            return (meta != null) && IsValid(meta, meta.Name);
        }

        public static bool IsValid(string path, IMetaObject meta)
        {
            return new ObjectPath(path).IsValid(meta);
        }

        public static bool IsValid(string path, IMetaObject meta, bool allowChildren)
        {
            return new ObjectPath(path, allowChildren).IsValid(meta);
        }
        /// <summary>
        /// Default mode: a path that does not start with the meta's name is tried as relative to it
        /// and, if valid, gets a context node prepended.
        /// </summary>
        public static bool IsValidWithDefault(string path, IMetaObject meta)
        {
            return new ObjectPath(path).IsValid(meta, meta.Name, true);
        }
        public static bool IsValid(string path, IMetaObject meta, string contextName)
        {
            return new ObjectPath(path).IsValid(meta, contextName);
        }
        public static bool IsValid(string path, NetContext context)
        {
            return new ObjectPath(path).IsValid(context);
        }

        /// <summary>
        /// Validates this against the meta object graph.
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="isDefault"></param>
        /// <returns>
        /// Returns this path that has been validated.
        /// </returns>
        public ObjectPath GetValidated(IMetaObject meta, bool isDefault = true)
        {
            // isDefault defaults to true here, unlike the Validate overloads, so a relative path
            // gains a default context node.
            Validate(meta, meta.Name, isDefault);
            return this;
        }

        public void Validate(IMetaObject topMeta)
        {
            // Checked here because the name is read before IsValidPath would see the meta.
            if (topMeta == null) throw new ArgumentNullException(nameof(topMeta));
            Validate(topMeta, topMeta.Name, false);
        }

        public void Validate(IMetaObject topMeta, String contextName)
        {
            Validate(topMeta, contextName, false);
        }

        public void Validate(IMetaObject topMeta, String contextName, bool isDefault)
        {
            // Turns the error text from IsValidPath into a CPException; nothing is thrown on
            // success.
            var result = IsValidPath(topMeta, contextName, isDefault);
            if (result.IsValid)
                return;
            throw new CPException(result.ErrorMessage);
        }

        private (bool IsValid, string ErrorMessage) IsValidPath(IMetaObject topMeta, string contextName, bool isDefault)
        {
            // Status is set to Error first, so every early return leaves the path marked as
            // failed; only the end of the method sets Valid.
            Status = ValidationStatus.Error;
            if (Nodes.Count == 0)
            {
                return (false, Localizable.Messages.PathStringCannotBeEmpty.Text);
            }
            // A null or empty context name falls back to the top meta's name. Because of this, the
            // IsDefaultContext flag below is set only when a context name was passed explicitly.
            var context = string.IsNullOrEmpty(contextName) ? topMeta.Name : contextName;
            IMetaObject meta = topMeta;
            // First node may or may not be valid top object. Depends on if the user has 
            // deleted it from the expression. So we need check if the first node is valid or 
            // not. If it is, then it means that the given topObject is pointing to root of the 
            // object so type can be returned without navigating through other nodes.
            // Otherwise, we need to revalidate the path from first node of the path.

            // First node matches the context name
            if (FirstNode.Name == context)
            {
                if (FirstNode.Name == contextName && isDefault)
                    FirstNode.IsDefaultContext = true;
                FirstNode.MemberType = MemberType.Context;
                FirstNode.Meta = topMeta;
                // The rest of the path is resolved from the top meta starting at index 1; a
                // one-node path is just the context.
                if (Nodes.Count > 1)
                {
                    var result = IsValidPath(meta, Nodes, 1);
                    if (!result.IsValid)
                        return result;
                }
            }
            // First node does not match the context name and ispath is default

            // Assume that the previous 'validatefirstnode' may result in failure. In that case, we need to check whether the entire path can possibly be 
            // a subset of the default object, otherwise we would be bypassing validation of this location.
            else if (isDefault)
            {
                // Treats the first node as a member of the top meta. Example: top meta Order,
                // context name Order, path Lines.Qty. Lines resolves as a member of Order, and on
                // success a node named Order is inserted, giving Order.Lines.Qty with the first
                // node flagged. Revalidating that result takes the first branch, so no second node
                // is inserted.
                var result = IsValidPath(meta, Nodes, 0);
                if (!result.IsValid)
                    return result;
                // Add the default default context at 0th index
                // Add this name to the list of nodes
                if (!string.IsNullOrWhiteSpace(contextName))
                {
                    var defaultNode =
                        new ObjectPathNode(contextName)
                        {
                            MemberType = MemberType.Context,
                            Meta = topMeta,
                            IsDefaultContext = true
                        };
                    Nodes.Insert(0, defaultNode);
                }
            }
            // First node is invalid
            else
            {
                // Neither a context match nor default mode applies, so the first node is reported
                // as an unknown identifier.
                return (false, string.Format(Localizable.Messages.InvalidIdentifierP0.Text, FirstNode.Name));
            }
            Status = ValidationStatus.Valid;
            return (true, string.Empty);
        }

        /// <summary>
        /// Does indexer node contain child node.
        /// </summary>
        /// <param name="startAt"></param>
        /// <returns></returns>
        public bool HasChildNode(int startAt)
        {
            // Returns true at the first step after startAt that counts as a child step: a Child
            // node that does not start an aggregate, or a Referenced node whose preceding node's
            // meta reports IsReferencedCardinalityDifferent. An Element node ends the scan with
            // false, and so does reaching the end.
            for (int i = startAt; i < Nodes.Count; i++)
            {
                ObjectPathNode node = Nodes[i];
                if (node.MemberType == MemberType.Element)
                    return false;
                if (node.MemberType == MemberType.Referenced)
                {
                    // i > 0 guards the look-back to the previous node.
                    if (i > 0 && Nodes[i - 1].Meta.IsReferencedCardinalityDifferent())
                        return true;
                }
                if (node != null && node.MemberType == MemberType.Child && !node.StartsAggregate)
                    return true;
            }
            return false;
        }

        private void Validate(IMetaObject meta, ObjectPathNodeList nodes, int startAt)
        {
            // Throwing form of the recursive walk.
            var result = IsValidPath(meta, nodes, startAt);
            if (!result.IsValid)
                throw new CPException(result.ErrorMessage);
        }

        /// <summary>
        /// Resolves one node against the meta it hangs from, then recurses into the next node with
        /// the meta this node leads to, returning the first error met. Context is chosen only at
        /// index 0 when the node name equals the meta's name. The switch has no Context case, so
        /// that result goes to the default branch.
        /// </summary>
        private (bool IsValid, string ErrorMessage) IsValidPath(IMetaObject meta, ObjectPathNodeList nodes, int startAt)
        {
            var currentPathNode = nodes[startAt];
            var relationship = meta.Name == nodes[startAt].Name && startAt == 0
                ? MemberType.Context : meta.GetMemberType(currentPathNode.Name);
            currentPathNode.MemberType = relationship;

            switch (relationship)
            {
                case MemberType.Referenced:
                    // The referenced index selects both this node's Meta and the meta the walk
                    // continues with.
                    currentPathNode.Index = meta.GetReferencedIndex(currentPathNode.Name);
                    currentPathNode.Meta = (IMetaObject)((IList)meta.Referenced)[currentPathNode.Index];
                    if (nodes.Count > startAt + 1)
                    {
                        var result = IsValidPath((IMetaObject)((IList)meta.Referenced)[currentPathNode.Index], Nodes, startAt + 1);
                        if (!result.IsValid)
                            return result;
                    }
                    break;
                case MemberType.Messages:
                    // The cast assumes the meta implements IMetaObjectWithMessages; a meta that
                    // does not makes the cast throw InvalidCastException.
                    currentPathNode.Meta = ((IMetaObjectWithMessages)meta).Messages;
                    if (nodes.Count > startAt + 1)
                    {
                        var result = IsValidPath(((IMetaObjectWithMessages)meta).Messages, Nodes, startAt + 1);
                        if (!result.IsValid)
                            return result;
                    }
                    break;
                case MemberType.Element:
                    // An element name followed by more nodes cannot be an element step. The name
                    // is re-resolved first as a referenced object and then as a child, and the
                    // node's type is rewritten to match.
                    if (nodes.Count > startAt + 1)
                    {
                        var index = meta.GetReferencedIndex(currentPathNode.Name);
                        if (index >= 0)
                        {
                            currentPathNode.MemberType = MemberType.Referenced;
                            currentPathNode.Index = index;
                            currentPathNode.Meta = meta.GetReferencedAt(index);
                            var result =IsValidPath(meta.Referenced[currentPathNode.Name], Nodes, startAt + 1);
                            if (!result.IsValid)
                                return result;
                        }
                        else if ((index = meta.GetChildIndex(currentPathNode.Name)) >= 0)
                        {
                            currentPathNode.Index = index;
                            currentPathNode.Meta = meta.GetChildAt(index);
                            currentPathNode.MemberType = MemberType.Child;
                            var result = IsValidPath(meta.Children[currentPathNode.Name], Nodes, startAt + 1);
                            if (!result.IsValid)
                                return result;
                        }
                        else
                        {
                            return
                                (false, string.Format(
                                        Localizable.Messages.InvalidIdentifierP0FollowingElementP1.Text,
                                        nodes[startAt].Name, currentPathNode.Name));
                        }
                    }
                    else
                    {
                        // Only a final element node gets its element object and index, which
                        // MetaElement, IsElement and GetValue read later.
                        currentPathNode.Index = meta.GetElementIndex(currentPathNode.Name);
                        currentPathNode.Element = (IMetaElement)((IList)meta.Elements)[currentPathNode.Index];
                    }
                    break;
                case MemberType.Parent:
                    if (nodes.Count > startAt + 1)
                    {
                        // Continues with the meta already stored on this node; nothing in this
                        // branch sets it. A Parent node must carry its Meta beforehand, as the
                        // "__Parent" nodes built by Invert do.
                        var result = IsValidPath(Nodes[startAt].Meta, Nodes, startAt + 1);
                        if (!result.IsValid)
                            return result;
                    }
                    break;
                case MemberType.Child:
                    // Child steps are rejected when the path was built with allowChildren false.
                    if (!_AllowChildren)
                    {
                        return (false, string.Format(Localizable.Messages.ErrorP0IsAChildOfP1WhichNotAllowedInTheCurrentContext.Text, nodes[startAt].Name, meta.Name));
                    }
                    // The rest of the path is validated before this node's Meta and Index are
                    // filled in; a deeper error returns before they are set.
                    if (nodes.Count > startAt + 1)
                    {
                        var result = IsValidPath(meta.Children[nodes[startAt].Name], Nodes, startAt + 1);
                        if (!result.IsValid)
                            return result;
                    }
                    currentPathNode.Meta = meta.Children[nodes[startAt].Name];
                    currentPathNode.Index = meta.GetChildIndex(currentPathNode.Name);
                    break;
                default:
                    // The message names the failing node and the names of the nodes before it: for
                    // A.B.X failing at X, it gives X and "A.B".
                    var invalidPath = nodes.Take(startAt).Select(item => item.Name).ToDelimitedString(".");
                    return (false, string.Format(Localizable.Messages.ErrorP0IsNotAMemberOfP1AndParamNotDefinedInConfigFile.Text, currentPathNode.Name, invalidPath));
            }
            return (true, string.Empty);
        }
        public void ValidateElement(IMetaObject topMeta)
        {
            ValidateElement(topMeta, topMeta.Name, false);
        }
        public void ValidateElement(IMetaObject topMeta, bool isDefault)
        {
            ValidateElement(topMeta, topMeta.Name, isDefault);
        }
        /// <summary>
        /// Runs the normal validation, then requires the path to end at an element. The error text
        /// uses the original path string, which is set only for paths parsed from a string.
        /// </summary>
        private void ValidateElement(IMetaObject topMeta, String contextName, bool IsDefault)
        {
            Validate(topMeta, contextName, IsDefault);
            if (LastNode.MemberType != MemberType.Element)
            {
                throw new CPException(string.Format(Localizable.Messages.PathP0DoesNotEvaluateToAnElement.Text, _PathString));
            }
        }

        /// <summary>
        /// Evaluation starts at the node after the one matching obj, and obj is returned directly
        /// when it is already the last node. Otherwise all reachable objects are collected and the
        /// first is returned. Null comes back when null references end every branch. With
        /// allowChild false, any Child step throws.
        /// </summary>
        public IDataObject GetObject(IDataObject obj, bool allowChild = false)
        {
            CheckPathState();
            int startAt = GetStartNode(obj);
            if (startAt == Count)
                return obj;
            var objects = new List<IDataObject>();
            GetObject(obj, startAt, objects, allowChild);
            if (objects.Count > 0)
                return objects[0];
            return null;
        }

        /// <summary>
        /// Same walk with child steps allowed, returning every object reached; unlike GetObject, it
        /// does not call CheckPathState first.
        /// </summary>
        public IReadOnlyCollection<IDataObject> GetObjects(IDataObject ancestor)
        {
            int startAt = GetStartNode(ancestor);
            if (startAt == Count)
                return new[] { ancestor };
            var objects = new List<IDataObject>();
            GetObject(ancestor, startAt, objects, true);
            return objects;
        }

        /// <summary>
        /// Recursive step: each member type moves obj to the next object, then either recurses or,
        /// at the last node, adds it to objects. A null reference quietly ends that branch, while a
        /// missing parent or an unexpected member type throws.
        /// </summary>
        private void GetObject(IDataObject obj, int startAt, List<IDataObject> objects, bool allowChild)
        {
            var node = Nodes[startAt];
            MemberType relationship = node.MemberType;
            {
                //
                // If context, then goto the next node
                //
                if (relationship == MemberType.Context)
                {
                    if (startAt + 1 < Nodes.Count)
                        GetObject(obj, startAt + 1, objects, allowChild);
                    else
                        objects.Add(obj);
                    return;
                }
                //
                // If parent, then move to the next parent
                //
                if (relationship == MemberType.Parent)
                {
                    var parent = obj.Parent;
                    if (parent == null)
                        throw new CPException(string.Format(Localizable.Messages.ParentNodeNotFoundForObjectP0.Text, CreatePathString(obj)));
                    if (startAt + 1 < Nodes.Count)
                        GetObject(parent, startAt + 1, objects, allowChild);
                    else
                        objects.Add(parent);
                    return;
                }
                //
                // If referenced, then get the reference object
                //
                if (relationship == MemberType.Referenced)
                {
                    if (obj.IsReferencedNull(node.Index))
                        return;
                    var referenced = obj.GetReferenced(node.Index);
                    if (startAt + 1 < Nodes.Count)
                        GetObject(referenced, startAt + 1, objects, allowChild);
                    else
                        objects.Add(referenced);
                    return;
                }
                //
                // If child, then child or child object collection
                //
                if (relationship == MemberType.Child)
                {
                    if (!allowChild)
                        throw new CPException(string.Format(Localizable.Messages.ChildNodeEncounteredInPathP0.Text,
                                                            ToString()));
                    // Fans out over every child in the collection; deeper steps always allow
                    // children, whatever the caller asked for.
                    foreach (IDataObject child in obj.GetChild(node.Index))
                    {
                        if (startAt + 1 < Nodes.Count)
                            GetObject(child, startAt + 1, objects, true);
                        else
                            objects.Add(child);
                    }
                    return;
                }
                if (relationship == MemberType.Element)
                {
                    // An element node adds the object that owns the element, not the element's
                    // value.
                    objects.Add(obj);
                    return;
                }
                if (relationship == MemberType.Messages)
                {
                    if (obj is IDataObjectWithMessages dataObject)
                    {
                        if (startAt + 1 < Nodes.Count)
                            GetObject(dataObject.MessageObject, startAt + 1, objects, true);
                        else
                            objects.Add(dataObject.MessageObject);
                        return;
                    }
                    throw new CPException(string.Format(Localizable.Messages.P0IsNotAnObjectWithMessages.Text,
                                                        obj.Meta.Name));
                }
                throw new CPException(string.Format(Localizable.Messages.UnexpectedMemberTypeP0EncounteredInPathP1.Text,
                                                    node.MemberType, ToString()));
            }
        }

        public object GetValue(IDataObject obj)
        {
            CheckPathState();
            int startAt = GetStartNode(obj);
            return GetValue(obj, startAt);
        }

        public void SetValue(IEditableObject obj, object value)
        {
            CheckPathState();
            int startAt = GetStartNode(obj);
            SetValue(obj, value, startAt);
        }

        /// <summary>
        /// Finds where evaluation starts for a data object. The first pass looks for the node whose
        /// meta is the same object as obj's meta; the second, for the first node with the same meta
        /// name. Example: for Order.Lines.Qty and a Lines object, the result is 2, so only Qty is
        /// evaluated. With no match it returns 1, skipping the presumed context node. A result
        /// equal to Count means obj is the path's end.
        /// </summary>
        private int GetStartNode(IDataObject obj)
        {
            // Find out if this is the same object with the same type, using it's name
            int startAt = 1;
            for (int i = 0; i < Nodes.Count; ++i)
            {
                //name match
                if (obj.Meta == Nodes[i].Meta)
                {
                    startAt = i + 1;
                    return startAt;
                }
            }
            // Find out if this is the same type with a different name, using it's name only
            for (int i = 0; i < Nodes.Count; ++i)
            {
                // Match on name
                if (obj.Meta.Name == Nodes[i].Meta.Name)
                {
                    startAt = i + 1;
                    break;
                }
            }
            return startAt;
        }

        /// <summary>
        /// Follows referenced, messages and parent steps and reads the element value at the end. A
        /// null reference, a missing parent or an object without messages yields null. Child,
        /// Context and any other member type throw, so the start index must already be past the
        /// context node.
        /// </summary>
        private object GetValue(IDataObject obj, int startAt)
        {
            ObjectPathNode node = Nodes[startAt];
            switch (node.MemberType)
            {
                case MemberType.Referenced when !obj.IsReferencedNull(node.Name):
                    return GetValue(obj.GetReferenced(node.Name), startAt + 1);
                case MemberType.Referenced:
                    return null;
                case MemberType.Messages:
                    if (obj is IDataObjectWithMessages withMessages)
                    {
                        return GetValue(withMessages.MessageObject, startAt + 1);
                    }
                    return null;
                case MemberType.Parent:
                {
                    var parent = obj.Parent;
                    if (parent != null) return GetValue(parent, startAt + 1);
                    return null;
                }
                case MemberType.Element:
                    return obj.GetValue(node.Index);
                default:
                    throw new CPException(string.Format(Localizable.Messages.PathP0DoesNotEvaluateToAnElement.Text,
                                                        ToString()));
            }
        }

        /// <summary>
        /// Creates missing referenced objects with CDataObject on the way and attaches them at the
        /// node's index, so setting a value through an empty reference materializes it. A path
        /// ending at a Referenced node returns without writing a value. Child, Parent, Messages and
        /// other member types throw.
        /// </summary>
        private void SetValue(IEditableObject obj, object value, int startAt)
        {
            ObjectPathNode node = Nodes[startAt];
            switch (node.MemberType)
            {
                case MemberType.Referenced:
                    IEditableObject referenced;
                    if (obj.IsReferencedNull(node.Name))
                    {
                        referenced = new CDataObject(node.Meta, null, null);
                        obj.SetReferenced(referenced, node.Index);
                    }
                    else
                    {
                        referenced = (IEditableObject)obj.GetReferenced(node.Name);
                    }

                    if (startAt + 1 < Count)
                        SetValue(referenced, value, startAt + 1);
                    return;
                case MemberType.Element:
                    obj.SetValue(node.Index, value);
                    return;
            }
            throw new CPException(string.Format(Localizable.Messages.PathP0DoesNotEvaluateToAnElement.Text,
                                                ToString()));
        }

        /// <summary>
        /// Finds the root data object in the interpreter's context, first by the first node's name,
        /// then by comparing metas. The fallback loop does not stop, so the last matching entry
        /// wins. With no root found it throws; otherwise evaluation continues as in the instance
        /// GetValue.
        /// </summary>
        public static object GetValue(ObjectPath path, IInterpreter interpreter)
        {
            CheckPathState(path);
            IDataObject root = null;
            if (path.Nodes.Count == 0)
                return null;
            // Attempt to get context using its name
            int index = interpreter.Context.IndexOf(path.FirstNode.Name);
            if (index >= 0)
            {
                // The name lookup reads Value and accepts it only if it is an IDataObject, while
                // the meta fallback reads DataObject.
                root = interpreter.Context[index].Value as IDataObject;
            }
            else
            {
                for (int i = 0; i < interpreter.Context.Count; ++i)
                {
                    // Attempt to get context using its type
                    if (interpreter.Context[i].Meta == path.FirstNode.Meta)
                        root = interpreter.Context[i].DataObject;
                }
            }
            if (root == null)
                throw new CPException(string.Format(Localizable.Messages.InvalidTokenP0.Text, path.FirstNode.Name));
            return path.GetValue(root);
        }

        /// <summary>
        /// A first node not named in the context is accepted only when a default exists. The path
        /// is then validated in default mode against the default object, which may prepend its
        /// name. A first node that names the default object is flagged as such, then validated
        /// normally against that context entry's meta.
        /// </summary>
        public void Validate(NetContext context)
        {
            var contextContains = context.Contains(FirstNode.Name);
            if (Nodes.Count == 0)
                throw new CPException(Localizable.Messages.PathIsEmpty.Text);
            if (!contextContains)
            {
                if (context.Default == null)
                    throw new CPException(string.Format(Localizable.Messages.InvalidIdentifierP0InPathP1.Text, FirstNode.Name, ToString()));
                Validate(context.Default.Meta, context.Default.ObjectName, true);
                return;
            }
            if (context.Default != null && context.Default.ObjectName == FirstNode.Name)
                FirstNode.IsDefaultContext = true;
            // If this path is equal to the top object, no validation is necessary
            // Determine if the first node, and all subsequent nodes are valid
            // If not, throw an exception
            // if valid, push the first node into the object type
            Validate(context[FirstNode.Name].Meta, FirstNode.Name);
        }

        /// <summary>
        /// Throws the message from GetPathValidationError; that method also throws on most failures
        /// itself.
        /// </summary>
        public void Validate(DataModelContext context, bool bParentOnly)
        {
            var error = GetPathValidationError(context, bParentOnly);
            if (error == null)
                return;
            throw new CPException(error);
        }

        /// <summary>
        /// Validation against a data model. The first node is resolved as the base object or its
        /// alias, and a base context node is prepended when it is not one. Each middle node becomes
        /// a Parent or Child step through the model's relationships, and the last node must be an
        /// element of the object reached. Returns null on success. Most failures throw CPException;
        /// only the parent-only check returns a message instead.
        /// </summary>
        public string GetPathValidationError(DataModelContext context, bool bParentOnly)
        {
            // The loop throws on the first node whose name fails Common.IsValidName, so it works
            // as an any-check.
            foreach (var invalidNode in Nodes.Where(node => !Common.IsValidName(node.Name)))
            {
                throw new CPException(string.Format(Localizable.Messages.InvalidPathP0.Text, invalidNode.Name));
            }
            // Validate the very first node in the path
            // If the first node matches with the base object alias, then it needs to be substituted with the meta of base object (defined in op context)
            ValidateObject(context, FirstNode);
            // If first node is not context, push it in there. Assume base meta is same as first meta
            if (FirstNode.MemberType != MemberType.Context)
            {
                // The inserted node takes the base object's name and meta; Status is set to Valid
                // here, before the remaining nodes are checked.
                Nodes.Insert(0, new ObjectPathNode
                {
                    Name = context.BaseObjectName,
                    Meta = context.BaseMeta,
                    MemberType = MemberType.Context
                });
                Status = ValidationStatus.Valid;
            }

            // Tracks the object name the walk stands on; relationships are looked up between it
            // and the next node's name.
            var curObjectName = FirstNode.Meta.Name;
            // A one-node path is the base object alone and passes, because the loop below does not
            // run.
            if (Nodes.Count == 1)
            {
                Status = ValidationStatus.Valid;
            }

            // Handle intermediate nodes
            for (var i = 1; i < Nodes.Count; ++i)
            {
                // The final node is treated as an element of the current object; ValidateElement
                // throws if it is not one.
                var isLastNode = i == Nodes.Count - 1;
                if (isLastNode)
                {
                    Nodes[i].MemberType = MemberType.Element;
                    ValidateElement(context, curObjectName, Nodes[i].Name); //returns exception (CPException) when invalid some where 
                    var element = context.Model.MetaObjects[curObjectName].Elements[Nodes[i].Name];
                    Nodes[i].Element = element;
                    Nodes[i].Index = context.Model.MetaObjects[curObjectName].GetElementIndex(element.Name);
                    Status = ValidationStatus.Valid;
                    return null;
                }
                // Example: standing on Order with next node Lines, and a relationship with parent
                // Order and child Lines. Order is not the child side, so Lines becomes a Child
                // step and the walk moves to Lines. Standing on Lines with next node Order, the
                // same relationship makes Order a Parent step and the walk moves to Order.
                var relationship = FindRelation(context.Model, curObjectName, Nodes[i].Name);
                Nodes[i].Relationship = relationship ?? throw new CPException(string.Format(Localizable.Messages.NoRelationshipDefinedBetweenObjectsP0AndP1.Text, curObjectName, Nodes[i].Name));

                // If the name is not this name, then make this part an ancestor path
                if (relationship.ChildObjectName == curObjectName)
                {
                    Nodes[i].MemberType = MemberType.Parent;
                    Nodes[i].Meta = context.Model.MetaObjects[relationship.ParentObjectName];
                }
                else
                {
                    Nodes[i].MemberType = MemberType.Child;
                    Nodes[i].Meta = context.Model.MetaObjects[relationship.ChildObjectName];
                }
                if (curObjectName == relationship.ChildObjectName)
                    curObjectName = relationship.ParentObjectName;
                else
                {
                    // With bParentOnly, stepping down a OneToOne relationship returns the message
                    // instead of continuing.
                    if (bParentOnly && relationship.Cardinality == RelationshipCardinality.OneToOne)
                    {
                        return $"{curObjectName} is  parent. Result cannot contain elements from child objects ";
                    }
                    curObjectName = relationship.ChildObjectName;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks that the object exists in the model, has the member, and that the member is an
        /// element, throwing a separate CPException for each case; the messages name the base
        /// object.
        /// </summary>
        private void ValidateElement(DataModelContext context, string objectName, string elementName)
        {
            var meta = context.Model.MetaObjects[objectName];
            if (meta == null)
                throw new CPException(string.Format(Localizable.Messages.ObjectP0DoesNotExistInDataModel.Text,
                                                    context.BaseObjectName));

            var relationship = meta.GetMemberType(elementName);
            if (relationship == MemberType.Invalid)
                throw new CPException(string.Format(Localizable.Messages.P0IsNotAMemberOfP1.Text, elementName,
                                                    context.BaseObjectName));

            if (relationship != MemberType.Element)
                throw new CPException(string.Format(Localizable.Messages.P0IsNotAnElement.Text, elementName));
        }

        /// <summary>
        /// Resolves the first node for data-model validation. A match on the base alias or base
        /// name, or a blank base name, makes it the base context. Otherwise, when a base meta
        /// exists, the whole path is validated from index 0 as members of that meta. That call
        /// throws on failure and leaves the first node as a non-context member, so the caller
        /// prepends the base node.
        /// </summary>
        private void ValidateObject(DataModelContext context, ObjectPathNode node)
        {
            //  Evaluate base object alias first, since it will etermine the context
            if (!string.IsNullOrWhiteSpace(context.BaseObjectAlias) && context.BaseObjectAlias == node.Name) // Base object alias is defined in the page config file      
            {
                node.Meta = context.BaseMeta;
                node.MemberType = MemberType.Context;
                return;
            }

            // See if first node matches original object, although can't use alias at this point, since no alias is given (otherwise we would've hit the if block previously)
            if (string.IsNullOrWhiteSpace(context.BaseObjectName) || context.BaseObjectName == node.Name)
            {
                node.Meta = context.BaseMeta;
                node.MemberType = MemberType.Context;
                return;
            }
            if (context.BaseMeta != null)
            {
                //  The base meta is mostly the Model (if it's SQL, but what if we're doing 2 levels back i.e. MyModel where MyModel has no relations, but the original object has?)
                // Check if the rest of the path is valid by validating the node with Order_Details with base meta, here base meta is model (which has the corresponding OrderDetails object).
                Validate(context.BaseMeta, Nodes, 0);
            }
        }

        /// <summary>
        /// Plain ordinal equality; two nulls compare equal.
        /// </summary>
        private static bool AreEqual(string s1, string s2)
        {
            return s1 == s2;
        }

        /// <summary>
        /// Returns the first relationship linking the two object names in either direction,
        /// comparing first against the parent alias and then against the parent object name. The
        /// alias keeps only the text after its first dot: "X.Y" gives "Y", and with no dot IndexOf
        /// returns -1, so Substring(0) keeps the whole alias. An empty alias falls back to the
        /// parent name. Returns null when nothing matches.
        /// </summary>
        private static IRelationship FindRelation(IDataModel model, string curNode, string otherNode)
        {
            foreach (var rel in model.Relationships)
            {
                string ch = rel.ChildObjectName;
                string p = rel.ParentObjectName;
                // look for the parent alias first
                string p_alias = rel.ParentAlias;
                if (p_alias.Length > 0)
                {
                    int pos;
                    if ((pos = p_alias.IndexOf(".", JaldaLinContext.Comparers.CaseSensitiveStringComparison)) != p_alias.Length)
                    {
                        p_alias = p_alias.Substring(pos + 1);
                    }
                }
                else
                {
                    p_alias = p;
                }
                if (AreEqual(p_alias, otherNode) && AreEqual(ch, curNode))
                {
                    return rel;
                }
                if (AreEqual(p_alias, curNode) && AreEqual(ch, otherNode))
                {
                    return rel;
                }
                p_alias = p;
                if (AreEqual(p_alias, otherNode) && AreEqual(ch, curNode))
                {
                    return rel;
                }
                if (AreEqual(p_alias, curNode) && AreEqual(ch, otherNode))
                {
                    return rel;
                }
            }
            // never found
            return null;
        }

        /// <summary>
        /// Uses nothing from this path; the name is looked up directly in the model's MetaObjects.
        /// </summary>
        public string GetTableName(IDbDataModel model, string objectName)
        {
            return model.MetaObjects[objectName].TableName;
        }

        /// <summary>
        /// Tries the default context first in default mode, which on success may prepend the
        /// default object's node and leaves it there. Only then does it check whether the first
        /// node names a context entry.
        /// </summary>
        public bool IsValid(NetContext context)
        {
            if (Nodes.Count == 0)
                return false;
            if (context.Default != null && IsValid(context.Default.Meta, context.Default.ObjectName, true))
                return true;
            return context.Contains(FirstNode.Name) && IsValid(context[FirstNode.Name].Meta, FirstNode.Name);
        }

        /// <summary>
        /// True only for a path that is valid in the context, has at least two nodes, and ends with
        /// a Child step.
        /// </summary>
        public bool IsParentInPath(NetContext context)
        {
            //  Only meaningful if valid
            if (!IsValid(context))
                return false;
            if (Nodes.Count < 2)
            {
                return false;
            }

            return LastNode.MemberType == MemberType.Child;
        }

        /// <summary>
        /// Throws instead of returning null when the path is empty or its last node has no element.
        /// </summary>
        public IMetaElement GetElement()
        {
            if (Nodes.Count == 0 || LastNode.Element == null)
            {
                throw new CPException(string.Format(Localizable.Messages.PathP0DoesNotRepresentAnElement.Text, ToString()));
            }
            return LastNode.Element;
        }

        /// <summary>
        /// Validates against the meta, throwing on failure, then returns the object the path stands
        /// on, as Meta defines it.
        /// </summary>
        public IMetaObject GetMeta(IMetaObject meta)
        {
            Validate(meta);
            return Meta;
        }

        /// <summary>
        /// Compares nodes by meta, index by index. At the first difference, or a null meta on this
        /// side, an aggregate on either side makes the paths consistent and a difference at the top
        /// makes them inconsistent. Otherwise they are inconsistent only when other has a child
        /// step, per HasChildNode, from that index on. When this path is a prefix of other, other's
        /// extra nodes must hold no child step; extra nodes on this path are not examined.
        /// </summary>
        public bool IsCardinalityConsistent(ObjectPath other)
        {
            CheckPathState();
            CheckPathState(other);

            for (var i = 0; i < Nodes.Count; i++)
            {
                if (i < other.Nodes.Count &&
                    (Nodes[i].Meta == null || Nodes[i].Meta != other.Nodes[i].Meta))
                {
                    if (Nodes[i].StartsAggregate || other.Nodes[i].StartsAggregate)
                        return true;
                    if (i == 0)
                        return false;
                    if (other.HasChildNode(i))
                        return false;
                    return true;
                }
            }
            if (Nodes.Count < other.Nodes.Count)
            {
                if (other.HasChildNode(Nodes.Count))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares every path against the first one only, not each pair; zero or one path counts
        /// as consistent.
        /// </summary>
        public static bool IsCardinalityConsistent(ObjectPath[] paths)
        {
            if (paths.Length <= 1)
                return true;
            var path0 = paths[0];
            for (var i = 1; i < paths.Length; i++)
            {
                paths[i].CheckPathState();
                if (!path0.IsCardinalityConsistent(paths[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same scan as IsCardinalityConsistent, but returns the first path together with the first
        /// one found inconsistent with it, or a pair of nulls.
        /// </summary>
        public static (ObjectPath ModelA, ObjectPath ModelB) FindInconsistentCardinalityPair(ObjectPath[] paths)
        {
            if (paths.Length <= 1)
                return (null, null);
            var path0 = paths[0];
            for (var i = 1; i < paths.Length; i++)
            {
                paths[i].CheckPathState();
                if (!path0.IsCardinalityConsistent(paths[i]))
                    return (path0, paths[i]);
            }
            return (null, null);
        }

        /// <summary>
        /// Appends without validating or changing Status.
        /// </summary>
        public void Add(ObjectPathNode node)
        {
            Nodes.Add(node);
        }

        /// <summary>
        /// Folds the sequence pairwise. When a pair has no common ancestor, the fold stops and
        /// keeps the last common ancestor found so far, not null. An empty sequence gives null, and
        /// a single path is returned as the same instance. A result ending at an element is cut
        /// back to its object path.
        /// </summary>
        public static ObjectPath FindCommonAncestor(IEnumerable<ObjectPath> paths, bool maintainCardinality = false)
        {
            var first = true;
            ObjectPath common = null;
            foreach (var path in paths)
            {
                if (first == true)
                {
                    common = path;
                    first = false;
                }
                else
                {
                    CheckPathState(path);
                    var next = FindCommonAncestor(common, path, maintainCardinality);
                    if (next == null)
                        break;
                    common = next;
                }
            }

            if (common != null && common.IsElement)
                return common.GetPathWithoutElement();

            return common;
        }

        /// <summary>
        /// Depth-first search from topMeta, through children before referenced objects, for the
        /// given meta by reference. The names along the route found become a path, validated
        /// against topMeta. Returns null when obj cannot be reached.
        /// </summary>
        public static ObjectPath GetPathForObject(IMetaObject topMeta, IMetaObject obj)
        {
            var path = new List<String>();
            if (GetPathForObject(topMeta, obj, path))
            {
                //  We need to validate the path since the path is being returned.
                ObjectPath retval = new ObjectPath(path.ToArray());
                retval.Validate(topMeta);
                return retval;
            }
            return null;
        }
        /// <summary>
        /// Pushes the current name and pops it again when neither this meta nor anything below it
        /// is the target, so path holds exactly the route to the match.
        /// </summary>
        private static bool GetPathForObject(IMetaObject curMeta, IMetaObject obj, List<String> path)
        {
            path.Add(curMeta.Name);
            if (obj == curMeta)
                return true;
            for (int i = 0; i < curMeta.Children.Count; ++i)
            {
                if (GetPathForObject((IMetaObject)((IList)curMeta.Children)[i], obj, path))
                    return true;
            }
            for (int i = 0; i < curMeta.Referenced.Count; ++i)
            {
                if (GetPathForObject((IMetaObject)((IList)curMeta.Referenced)[i], obj, path))
                    return true;
            }
            path.RemoveAt(path.Count - 1);
            return false;
        }

        /// <summary>
        /// Cuts the path before its first aggregate-starting node and removes that node too: with
        /// the aggregate at index 1, A.B.C becomes A. When no node starts an aggregate, the same
        /// instance is returned, not a copy.
        /// </summary>
        public ObjectPath GetWithoutAggregateChild()
        {
            var aggregatorIndex = -1;
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].StartsAggregate)
                {
                    aggregatorIndex = i;
                    break;
                }
            }
            if (aggregatorIndex < 0)
                //  Path does not terminate with aggregator, so nothing is changed
                return this;

            //  Starting at the end of the path, remove the nodes until we reach
            //  the first aggregator
            var retval = new ObjectPath(this);
            for (int i = retval.Nodes.Count - 1; i >= aggregatorIndex; i--)
            {
                retval.Nodes.RemoveAt(i);
            }
            return retval;
        }


        /// <summary>
        /// An empty path has no ancestor; the flag chooses plain name matching or the variant that
        /// extends the ancestor down through child steps.
        /// </summary>
        public static ObjectPath FindCommonAncestor(ObjectPath path1, ObjectPath path2, bool maintainCardinality)
        {
            CheckPathState(path1);
            CheckPathState(path2);
            if (path1.Nodes.Count == 0 || path2.Nodes.Count == 0)
                return null;
            if (!maintainCardinality)
                return FindCommonAncestorWithoutCardinality(path1, path2);
            return FindCommonAncestorWithCardinality(path1, path2);
        }

        /// <summary>
        /// The top nodes must share the same meta object, and after that nodes are matched by name.
        /// A.B.C and A.B.D give A.B; when one path is a prefix of the other, a copy of the shorter
        /// one is returned.
        /// </summary>
        private static ObjectPath FindCommonAncestorWithoutCardinality(ObjectPath path1, ObjectPath path2)
        {
            for (int i = 0; i < path1.Nodes.Count; i++)
            {
                if (i >= path2.Nodes.Count)
                    //	path2's last node is common.
                    return new ObjectPath(path2);
                if (i == 0 && path1.Nodes[i].Meta != path2.Nodes[i].Meta)
                    //	Different top nodes.  No common ancestor.
                    return null;
                if (i > 0 &&
                    path1.Nodes[i].Name != path2[i].Name)
                {
                    //	Last common node was the preceeding one.
                    if (i == 0)
                        //	No common ancestor.
                        return null;
                    var ret = new ObjectPath();
                    for (var j = 0; j < i; j++)
                        ret.Nodes.Add(new ObjectPathNode(path1.Nodes[j]));
                    ret.Status = ValidationStatus.Valid;
                    return ret;
                }
            }
            //	path1's last node is common.
            return new ObjectPath(path1);
        }

        /// <summary>
        /// Works on object paths, with elements removed. Equal paths give the shared one. When one
        /// is a prefix of the other, the ancestor is extended down to the last Child step of the
        /// longer path. Otherwise the name-based common prefix is taken. If exactly one path
        /// continues through a child step after it, the prefix is extended to that path's last
        /// child step; if both or neither do, the prefix stays.
        /// </summary>
        public static ObjectPath FindCommonAncestorWithCardinality(ObjectPath path1, ObjectPath path2)
        {
            ObjectPath noElement1 = path1.GetPathWithoutElement();
            ObjectPath noElement2 = path2.GetPathWithoutElement();
            // Uses the overloaded ==, so this compares rendered strings, not references.
            if (noElement1 == noElement2)
                return noElement1;
            if (noElement1.IsAncestorOf(noElement2))
            {
                return FindLowestChild(noElement1, noElement2);
            }
            if (noElement2.IsAncestorOf(noElement1))
            {
                return FindLowestChild(noElement2, noElement1);
            }
            ObjectPath common = FindCommonAncestorWithoutCardinality(path1, path2);
            if (common == null)
                return null;
            if (path1.HasChildNode(common.Count) && path2.HasChildNode(common.Count))
                return common;
            if (path1.HasChildNode(common.Count))
                return FindLowestChild(common, path1);
            if (path2.HasChildNode(common.Count))
            {
                return FindLowestChild(common, path2);
            }
            return common;
        }

        /// <summary>
        /// Extends ancestor to the descendant's last Child node past the ancestor's length.
        /// Example: ancestor A and descendant A.B.C.D with B and D as Child steps give A.B.C.D;
        /// with only B a child step, the result is A.B. With no child step, the ancestor itself is
        /// returned. A new prefix is revalidated from the descendant's top meta.
        /// </summary>
        private static ObjectPath FindLowestChild(ObjectPath ancestor, ObjectPath descendent)
        {
            ObjectPath retval;
            int lowestChildIndex = -1;
            for (int i = ancestor.Count; i < descendent.Nodes.Count; ++i)
            {
                if (descendent.Nodes[i].MemberType == MemberType.Child)
                    lowestChildIndex = i;
            }
            if (lowestChildIndex == -1)
                retval = ancestor;
            else
            {
                retval = new ObjectPath();
                for (int i = 0; i <= lowestChildIndex; ++i)
                    retval.Add(new ObjectPathNode(descendent[i]));
                //  Pass in the top meta just in case this path is relative
                //  This is required to find out the cardinalities between ancestor and how do we get from
                //  ancestor to childobject
                retval.Validate(descendent.TopMeta);
            }
            return retval;
        }

        //  Add ancestor nodes all the way to the top one without reducing the context
        //  By this we mean that ancestor nodes do not include the common context, but are 
        //  added all the way to the top level context.
        public ObjectPath AddAncestorNodes()
        {
            // Prepends the name of every meta above the top meta, so B.X whose top B has parent A
            // becomes A.B.X. The copy is validated against the outermost meta found; a top with no
            // parent is validated against itself.
            var retval = new ObjectPath(this);
            IMetaObject parent = this.TopMeta.Parent;
            IMetaObject last = this.TopMeta;
            while (parent != null)
            {
                last = parent;
                retval.Nodes.Insert(0, new ObjectPathNode(parent.Name));
                parent = parent.Parent;
            }
            retval.Validate(last);
            return retval;
        }

        /// <summary>
        /// Picks the reference path sharing the most leading nodes with path and builds path
        /// relative to it.
        /// </summary>
        public static ObjectPath BuildRelativeTo(ObjectPath path, ObjectPath[] referencePaths)
        {
            CheckPathState(path);
            ObjectPath matchingReferencedPath = GetMatchingReferencedPath(path, referencePaths);
            return BuildRelativeTo(path, matchingReferencedPath);
        }

        /// <summary>
        /// Null entries are skipped. On equal counts the earlier reference is kept, because only a
        /// strictly larger count replaces it. Throws when no reference shares even the first node.
        /// </summary>
        private static ObjectPath GetMatchingReferencedPath(ObjectPath path, ObjectPath[] referencePaths)
        {
            CheckPathState(path);
            int maxMatchCount = 0;
            ObjectPath finalMatch = null;
            foreach (ObjectPath referencePath in referencePaths.Where(p => p != null))
            {
                referencePath.CheckPathState();
                int matchCount = GetMatchingNodeCount(path, referencePath);
                if (matchCount > maxMatchCount)
                {
                    maxMatchCount = matchCount;
                    finalMatch = referencePath;
                }
            }
            if (maxMatchCount > 0)
                return finalMatch;
            throw new CPException(string.Format(Localizable.Messages.NoMatchFoundInReferencePathsForP0.Text, path));
        }

        /// <summary>
        /// Counts leading nodes with equal names and stops when b runs out; the top nodes must also
        /// share the same meta object, or the count is 0.
        /// </summary>
        private static int GetMatchingNodeCount(ObjectPath a, ObjectPath b)
        {
            var matchCount = 0;
            for (var i = 0; i < a.Nodes.Count; i++)
            {
                if (i == 0 && a[i].Meta != b[i].Meta)
                    break;
                if (i == b.Nodes.Count)
                    break;
                if (a[i].Name != b[i].Name)
                    break;
                matchCount++;
            }
            return matchCount;
        }

        //  Given a path and a path that is used as a base, builds the path that can be used relative
        //  to the given path.  This would mainly be used in Reports, where an alias is used to define
        //  a starting point in the dataset and relative references are done from that.
        public static ObjectPath BuildRelativeTo(ObjectPath path, ObjectPath referencedPath, string contextName = null, bool isDefault = false)
        {
            // If path starts at the object the reference ends at, it is reused. Otherwise path is
            // rebuilt as the reference's end, then parent steps back up to the common ancestor,
            // then path's nodes below that ancestor. Example: path A.B.C.X and reference A.B.D
            // share A.B. The reference inverts to D.__Parent, and appending C and X gives
            // D.__Parent.C.X, which is then validated against the reference's meta.
            CheckPathState(path);
            CheckPathState(referencedPath);
            if (path.TopMeta == referencedPath.Meta)
            {
                if (isDefault)
                {
                    //  This is not strict.  Will allow paths that have names in the middle that are not
                    //  valid.  Cleanup the objects before hand to ensure paths are valid.
                    var result = new ObjectPath(path.Nodes.Skip(1).Select(item => item.Name));
                        // In default mode, the first node is dropped and the rest is validated as
                        // relative to the reference's object, so the context name is prepended as
                        // a default node.
                        result.Validate(referencedPath.Meta, contextName, true);
                    return result;
                }
                return new ObjectPath(path);
            }
            ObjectPath common = FindCommonAncestor(path, referencedPath, false);
            if (common == null || common.Nodes.Count == 0)
                throw new CPException(string.Format(Localizable.Messages.PathP0AndP1DoNotHaveACommonAncestor_CannotBuildRelativePath.Text, path, referencedPath));
            ObjectPath referencedPathInv;
            // Equals compares rendered strings. When the reference is itself the common ancestor,
            // path is rebuilt from a single context node for the reference's object.
            if (common.Equals(referencedPath))
                referencedPathInv = new ObjectPath(referencedPath.Meta);
            else
                referencedPathInv = referencedPath.Invert(common.Count - 1);
            // Renames the first node of the inverted path so it matches the name the context uses.
            if (!string.IsNullOrEmpty(contextName))
                referencedPathInv.Nodes.SetName(0, contextName);
            for (int i = common.Count; i < path.Count; ++i)
            {
                referencedPathInv.Add(new ObjectPathNode(path.Nodes[i]));
            }
            //  Some paths do not have the proper reference information, and
            //  validating them will change their arrangement from what is going to be in
            //  context.
            referencedPathInv.Validate(referencedPath.Meta, contextName, isDefault);
            return referencedPathInv;
        }

        public void SetName(int index, String newName)
        {
            Nodes.SetName(index, newName);
        }

        /// <summary>
        /// Builds a path from this path's last node back up to lastNodeToInvert: a Context node
        /// named after the last node, then one "__Parent" node per step up. Each of those nodes
        /// carries the meta of the node it reaches, so the Parent branch of IsValidPath can
        /// continue from it. For A.B.D and 1, the result is D.__Parent, whose second node holds B's
        /// meta. It is marked Valid without validation.
        /// </summary>
        private ObjectPath Invert(int lastNodeToInvert)
        {
            ObjectPath ret = new ObjectPath();
            // Top of the path is the last node
            string top = LastNode.Name;
            ret.Nodes.Add(new ObjectPathNode(top, MemberType.Context, -1));
            for (int i = Count - 2; i >= lastNodeToInvert; --i)
            {
                ObjectPathNode longPathIntNode = new ObjectPathNode("__Parent", MemberType.Parent, -1) { Meta = Nodes[i].Meta };
                ret.Add(longPathIntNode);
            }

            ret.Status = ValidationStatus.Valid;
            return ret;
        }

        public ObjectPath BuildRelativeTo(ObjectPath referencePath)
        {
            return BuildRelativeTo(this, referencePath);
        }

        /// <summary>
        /// Returns the prefix ending at the object above the one the path stands on, matching
        /// MetaParent: both A.B.Name and A.B give A. Returns null when the path is too short. The
        /// result is marked Valid without revalidation.
        /// </summary>
        public ObjectPath GetParentPath()
        {
            int elemIndex = -1;
            if (Nodes.Count >= 3 && IsElement)
            {
                elemIndex = Nodes.Count - 3;
            }
            else if (Nodes.Count >= 2 && !IsElement)
            {
                elemIndex = Nodes.Count - 2;
            }
            if (elemIndex == -1)
                return null;
            ObjectPath path = new ObjectPath();
            for (int i = 0; i <= elemIndex; i++)
            {
                path.Nodes.Add(new ObjectPathNode(Nodes[i]));
            }
            path.Status = ValidationStatus.Valid;
            return path;
        }

        /// <summary>
        /// Drops a final element node; a path without one is returned as the same instance.
        /// </summary>
        public ObjectPath GetObjectPath()
        {
            if (!IsElement)
                return this;
            ObjectPath path = new ObjectPath();
            for (int i = 0; i <= Nodes.Count - 2; i++)
            {
                path.Nodes.Add(new ObjectPathNode(Nodes[i]));
            }
            path.Status = ValidationStatus.Valid;
            return path;
        }

        /// <summary>
        /// Appends an element of the current Meta and resolves its element object and index at
        /// once. It throws if the path already ends in an element or the name is not one of the
        /// meta's elements.
        /// </summary>
        public void AddElement(string name)
        {
            CheckPathState();
            if (IsElement)
            {
                throw new CPException(String.Format(Localizable.Messages.PathP0AlreadyRepresentsAnElement_CannotAddElementP1.Text, ToString(), name));
            }
            ObjectPathNode newNode = new ObjectPathNode(name, MemberType.Element, -1);
            var element = Meta.Elements[name];
            if (element == null)
            {
                throw new CPException(String.Format(Localizable.Messages.CannotAddElementP0ToPathP1_ElementDoesNotBelongToObjectP2.Text, name, ToString(), Meta.Name));
            }
            newNode.Element = element;
            newNode.Index = Meta.GetElementIndex(name);
            Nodes.Add(newNode);
        }

        /// <summary>
        /// Name-based prefix test that also accepts equal length; IsAncestorOf below requires
        /// strictly fewer nodes.
        /// </summary>
        public static bool IsLeftASubsetOfRight(ObjectPath left, ObjectPath right)
        {
            CheckPathState(left);
            CheckPathState(right);
            if (left.Count > right.Count)
                return false;
            for (int i = 0; i < left.Nodes.Count; ++i)
                if (left.Nodes[i].Name != right.Nodes[i].Name)
                    return false;
            return true;
        }
        public bool IsAncestorOf(ObjectPath other)
        {
            CheckPathState();
            CheckPathState(other);
            return IsAncestorOf(this, other);
        }
        /// <summary>
        /// IsEqual compares rendered strings without a state check, unlike IsAncestorOf.
        /// </summary>
        public bool IsEqualOrAncestorOf(ObjectPath other)
        {
            return IsEqual(other) || this.IsAncestorOf(other);
        }
        public static bool IsAncestorOf(ObjectPath left, ObjectPath right)
        {
            if (left.Count >= right.Count)
                return false;
            for (int i = 0; i < left.Nodes.Count; ++i)
                if (left.Nodes[i].Name != right.Nodes[i].Name)
                    return false;
            return true;
        }

        public override bool Equals(Object obj)
        {
            return IsEqual(obj);
        }
        /// <summary>
        /// Compares against any object through its ToString, so a plain string with the same text
        /// also counts as equal.
        /// </summary>
        public bool IsEqual(Object obj)
        {
            if (obj == null)
                return false;
            return this.ToString() == obj.ToString();
        }

        /// <summary>
        /// Hashes the same string that Equals compares; an empty rendering falls back to the
        /// reference-based hash.
        /// </summary>
        public override int GetHashCode()
        {
            String str = this.ToString();
            if (!string.IsNullOrEmpty(str))
                return str.GetHashCode();
            return base.GetHashCode();
        }

        /// <summary>
        /// The dictionary is keyed by the object paths themselves, relying on the string-based
        /// Equals and GetHashCode, so element paths on the same object collapse to one entry. The
        /// Where filter runs lazily as each item is enumerated, so it sees the entries added for
        /// earlier items.
        /// </summary>
        public static IEnumerable<ObjectPath> GetDistinctObjectPaths(IEnumerable<ObjectPath> elementPaths)
        {
            var distinctPaths = new Dictionary<ObjectPath, ObjectPath>();
            foreach (var objectPath in elementPaths
                                       .Select(path => path.GetPathWithoutElement())
                                       .Where(objectPath => !distinctPaths.ContainsKey(objectPath)))
            {
                distinctPaths.Add(objectPath, objectPath);
            }
            return distinctPaths.Values;
        }

        /// <summary>
        /// Makes == on paths compare rendered strings through Equals instead of references.
        /// </summary>
        public static bool operator ==(ObjectPath left, ObjectPath right)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(left, right))
                return true;

            // If either is null (but not both), return false.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;

            return left.Equals(right);
        }
        public static bool operator !=(ObjectPath left, ObjectPath right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Collects every dotted meta-name path present in the given data: an Order with a Lines
        /// child yields "Order" and "Order.Lines". Key and value are the same string, and repeats
        /// collapse.
        /// </summary>
        public static Dictionary<string, string> GetPathsUsed(IEnumerable<IDataObject> objects)
        {
            var dict = new Dictionary<String, String>();
            AddPathsUsed(dict, objects, null);
            return dict;
        }

        /// <summary>
        /// The foreach casts each item to IDataObject; an item of another type throws
        /// InvalidCastException.
        /// </summary>
        private static void AddPathsUsed(Dictionary<String, String> dict, IEnumerable objects, String parentPath)
        {
            foreach (IDataObject obj in objects)
                AddPathsUsed(dict, obj, parentPath);
        }

        /// <summary>
        /// Records this object's path, then recurses into each non-null referenced object and each
        /// child collection; the child collections go through the enumerable overload.
        /// </summary>
        private static void AddPathsUsed(Dictionary<String, String> dict, IDataObject obj, String parentPath)
        {
            String path = (parentPath == null ? obj.Meta.Name : parentPath + "." + obj.Meta.Name);
            dict[path] = path;
            for (int i = 0; i < obj.Meta.Referenced.Count; ++i)
                if (!obj.IsReferencedNull(i))
                    AddPathsUsed(dict, obj.GetReferenced(i), path);
            for (int i = 0; i < obj.Meta.Children.Count; ++i)
                AddPathsUsed(dict, obj.GetChild(i), path);
        }

        /// <summary>
        /// Keeps the raw string for error messages; a null or blank string leaves the path empty.
        /// </summary>
        private void Init(string pathString)
        {
            _PathString = pathString;
            if (!string.IsNullOrWhiteSpace(_PathString))
            {
                ParsePath();
            }
        }

        /// <summary>
        /// Set only by the string constructors and the copy constructor.
        /// </summary>
        private string _PathString;

        /// <summary>
        /// Starts at NotValidated, the enum's zero value.
        /// </summary>
        private ValidationStatus _Status;
    }
}
