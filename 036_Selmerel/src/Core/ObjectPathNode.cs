/*
 * Building blocks of dotted object paths. ObjectPathNode holds one segment's name plus metadata
 * links that stay out of XML. ObjectPathNodeList keeps the segments in order and joins their names
 * with dots, caching the full string until the list or a name changes through it.
 * ObjectPathDictionary adds keep-first insertion keyed by ObjectPath, and its NoValue form maps
 * each path to itself. The two proxy classes shape what a debugger shows for paths and nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Core
{
    [Serializable]
    [DebuggerDisplay("{ToString()}")]
    [DebuggerTypeProxy(typeof(ObjectPathNodeDebuggerProxy))]
    public class ObjectPathNode
    {
        /// <summary>
        /// Element, Index, MemberType, Meta and Relationship, like the two flags below, are
        /// excluded from XML, so only Name survives serialization.
        /// </summary>
        [XmlIgnore]
        public IMetaElement Element;

        [XmlIgnore]
        public int Index;

        [XmlIgnore]
        public MemberType MemberType;

        [XmlIgnore]
        public IMetaObject Meta;

        [XmlIgnore]
        public IRelationship Relationship;

        public ObjectPathNode(string name, MemberType memberType, int index)
        {
            Index = index;
            MemberType = memberType;
            Name = name;
        }

        public ObjectPathNode()
            : this(string.Empty, default, 0)
        {
        }

        public ObjectPathNode(string name)
            : this(name, default, 0)
        {
        }

        /// <summary>
        /// Copies every field of the source; the metadata objects are shared, not cloned.
        /// </summary>
        public ObjectPathNode(ObjectPathNode source)
            : this(source.Name, source.MemberType, source.Index)
        {
            Meta = source.Meta;
            Element = source.Element;
            Relationship = source.Relationship;
            StartsAggregate = source.StartsAggregate;
            IsDefaultContext = source.IsDefaultContext;
        }

        [XmlIgnore]
        public bool StartsAggregate { get; set; }

        [XmlIgnore]
        public bool IsDefaultContext { get; set; }
        public string Name { get; set; }

        internal void SetName(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Equality and the hash code use Name alone, so two nodes with the same name but a
        /// different MemberType or Index are equal and collide as dictionary keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is not ObjectPathNode node)
                return false;
            return Name == node.Name;
        }

        /// <summary>
        /// A node counts as validated once either Meta or Element is set; with both null it throws
        /// a CPException naming the node.
        /// </summary>
        internal void Validate()
        {
            if (Meta == null && Element == null)
                throw new CPException(string.Format(Localizable.Messages.NodeP0HasNotBeenValidated.Text, Name));
        }

        public override int GetHashCode()
        {
            return Name?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return $"{Name} ({MemberType})";
        }
    }

    public class ObjectPathNodeList : CollectionBase, IEnumerable<ObjectPathNode>
    {
        /// <summary>
        /// Cached result of ToString(); each change made through this list resets it to null so the
        /// next call rebuilds it.
        /// </summary>
        private string _ToString;

        public ObjectPathNode this[int index] => (ObjectPathNode)List[index];

        IEnumerator<ObjectPathNode> IEnumerable<ObjectPathNode>.GetEnumerator()
        {
            foreach (ObjectPathNode node in List)
                yield return node;
        }

        /// <summary>
        /// List.Add also triggers OnInsertComplete, which clears the cache as well.
        /// </summary>
        public void Add(ObjectPathNode node)
        {
            List.Add(node);
            _ToString = null;
        }

        public void AddRange(IEnumerable<ObjectPathNode> nodes)
        {
            foreach (var node in nodes)
                Add(node);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            _ToString = null;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            _ToString = null;
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            _ToString = null;
        }

        // Summary:
        //     Inserts a node at a specified position in the System.Collections.CollectionBase.List.
        //
        // Parameters:
        //   index:
        //     The zero-based index at which node should be inserted.
        //
        //   node:
        //     The node to insert.
        public void Insert(int index, ObjectPathNode node)
        {
            // The cache is cleared by OnInsertComplete, which List.Insert triggers.
            List.Insert(index, node);
        }

        public void Add(string nodeName)
        {
            Add(new ObjectPathNode(nodeName));
        }

        public override string ToString()
        {
            // Builds the full dotted string once and reuses it until the cache is cleared;
            // renaming a node through its own Name setter is not seen here, so use SetName on the
            // list to rename.
            return _ToString ??= ToString(0);
        }

        /// <summary>
        /// Joins names with dots from startAt up to, but not including, index nodeCount (capped at
        /// Count), and -1 means to the end. With nodes a, b, c, d, ToString(1) gives "b.c.d" and
        /// ToString(1, 3) gives "b.c". ToString(2, 1) still gives "c", because the first name is
        /// always added. A startAt at or past Count, an empty list or a nodeCount of 0 returns an
        /// empty string.
        /// </summary>
        public string ToString(int startAt, int nodeCount = -1)
        {
            if (startAt >= Count)
                return string.Empty;

            if (Count == 0 || nodeCount == 0)
                return string.Empty;

            int limit = nodeCount;
            if (limit == -1)
                limit = Count;

            limit = Math.Min(limit, Count);
            StringBuilder builder = new StringBuilder(this[startAt].Name);
            for (int i = startAt + 1; i < limit; i++)
            {
                builder.Append(".");
                builder.Append(this[i].Name);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Renames through the node's internal SetName and clears the cache, since the node cannot
        /// notify the list itself.
        /// </summary>
        public void SetName(int index, string name)
        {
            this[index].SetName(name);
            _ToString = null;
        }
    }

    public class ObjectPathDictionary<T> : Dictionary<ObjectPath, T>
    {
        public void AddIfNotPresent(ObjectPath path, T element)
        {
            if (!ContainsKey(path))
                Add(path, element);
        }

        /// <summary>
        /// Merges another dictionary, keeping this one's value wherever both hold the same path.
        /// </summary>
        public void AddIfNotPresent(ObjectPathDictionary<T> other)
        {
            foreach (var pair in other.Keys)
                AddIfNotPresent(pair, other[pair]);
        }
    }

    /// <summary>
    /// Path set built on the dictionary: each path is stored as its own value, and repeats are
    /// skipped.
    /// </summary>
    public class ObjectPathDictionaryNoValue : ObjectPathDictionary<ObjectPath>
    {
        #region Constructors

        public ObjectPathDictionaryNoValue()
        {
        }

        public ObjectPathDictionaryNoValue(IEnumerable<ObjectPath> paths)
        {
            foreach (var path in paths)
                AddIfNotPresent(path);
        }

        public void AddIfNotPresent(IEnumerable<ObjectPath> paths)
        {
            foreach (var path in paths)
                AddIfNotPresent(path);
        }

        public void AddIfNotPresent(ObjectPath path)
        {
            AddIfNotPresent(path, path);
        }

        #endregion Constructors
    }

    /// <summary>
    /// Debugger view of an ObjectPath; each property reads the wrapped path when shown, and
    /// ParentMeta is null when Meta is null.
    /// </summary>
    public class ObjectPathDebuggerProxy
    {
        private ObjectPath m_path;

        public ObjectPathDebuggerProxy(ObjectPath path)
        {
            m_path = path;
        }

        public string Path => m_path.ToString();

        public override string ToString()
        {
            return m_path.ToString();
        }

        public string PathString => m_path.ToString();

        public ObjectPathNode[] Nodes => m_path.Nodes.ToArray();

        public ObjectPath.ValidationStatus Status => m_path.Status;

        public IMetaObject Meta => m_path.Meta;

        public IMetaObject TopMeta => m_path.TopMeta;

        public IMetaObject ParentMeta => Meta?.Parent;

        public IMetaElement MetaElement => m_path.MetaElement;
    }

    /// <summary>
    /// Debugger view of one node, attached through the DebuggerTypeProxy attribute on
    /// ObjectPathNode.
    /// </summary>
    public class ObjectPathNodeDebuggerProxy
    {
        private ObjectPathNode m_node;

        public ObjectPathNodeDebuggerProxy(ObjectPathNode node)
        {
            m_node = node;
        }

        public string Name => m_node.Name;

        public MemberType MemberType => m_node.MemberType;

        public IMetaObject Meta => m_node.Meta;

        public IMetaElement Element => m_node.Element;

        public override string ToString()
        {
            return m_node.ToString();
        }
    }
}
