/*
 * Maps the qualified element names of one XmlMetaObject to XmlMember entries that wrap its complex
 * children, referenced objects and simple elements. It also keeps a second list, ordered by schema
 * sequence, for writing. BuildXmlMembers fills both once per object unless forced. It then
 * recurses into each child and referenced object, and each of these builds only if it has not been
 * built already.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Wraps one member's meta object together with its kind, its position in the meta's list and
    /// its schema sequence; Name casts Meta to INamed.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {Name},{MemberType}")]
    public class XmlMember : IComparable
    {
        public XmlMember(string xmlName, MemberType memberType, object meta, int sequence)
        {
            XmlName = xmlName;
            Meta = meta ?? throw new System.ArgumentNullException("meta");
            MemberType = memberType;
            SequenceInParent = sequence;
        }

        public int MemberIndex;
        public MemberType MemberType;
        public object Meta;
        public int SequenceInParent;
        public string XmlName;
        public string Name => ((INamed)Meta).Name;

        /// <summary>
        /// Orders members by SequenceInParent; obj must be an XmlMember.
        /// </summary>
        public int CompareTo(object obj)
        {
            var that = (XmlMember)obj;
            return SequenceInParent.CompareTo(that.SequenceInParent);
        }
    }

    /// <summary>
    /// Keys are qualified-name text, so members that share a qualified name overwrite one another.
    /// Simple elements are added last and win over children or referenced objects of the same name.
    /// </summary>
    public class XmlMemberList : Dictionary<string, XmlMember>
    {
        public SortedList<int, XmlMember> MemberSequenceList { get; } = new SortedList<int, XmlMember>();

        bool _AlreadyBuilt;

        /// <summary>
        /// Empty for a null or empty name. Otherwise it is XmlQualifiedName's text: the namespace
        /// and name joined by a colon, or the bare name when the namespace is empty.
        /// </summary>
        internal static string GetQualifiedNameText(XmlQualifiedName name)
        {
            if (name == null || name.IsEmpty) return string.Empty;
            return name.ToString();
        }

        /// <summary>
        /// Returns null when no member has this name.
        /// </summary>
        internal XmlMember GetXmlMember(XmlQualifiedName xmlName)
        {
            XmlMember member;
            TryGetValue(GetQualifiedNameText(xmlName), out member);
            return member;
        }

        internal void BuildXmlMembers(XmlMetaObject meta, bool force = false)
        {
            // Only the first call builds; later calls need force to rebuild.
            if (_AlreadyBuilt && !force)
                return;

            _AlreadyBuilt = true;
            Clear();

            for (var index = 0; index < meta.Children.Count; index++)
            {
                var child = meta.Children[index];
                // Polymorphic subtypes get no member of their own.
                if (child.IsPolymorphicSubtype)
                    continue;

                var node = new XmlMember(
                    child.XmlElement.Name,
                    MemberType.ComplexElement,
                    child,
                    child.SequenceInParent)
                {
                    MemberIndex = index
                };
                this[GetQualifiedNameText(child.XmlElement)] = node;
            }

            for (var index = 0; index < meta.Referenced.Count; index++)
            {
                var child = meta.Referenced[index];
                if (child.IsPolymorphicSubtype)
                    continue;

                var node = new XmlMember(
                    child.XmlElement.Name,
                    MemberType.Referenced,
                    child,
                    child.SequenceInParent)
                {
                    MemberIndex = index
                };
                this[GetQualifiedNameText(child.XmlElement)] = node;
            }

            for (var index = 0; index < meta.Elements.Count; index++)
            {
                var element = meta.Elements[index];
                // An element lacking a qualified name gets one from its Name with no namespace,
                // and this is written back to the element.
                if (element.XmlElement == null)
                    element.XmlElement = new XmlQualifiedName(element.Name);

                var member = new XmlMember(
                    element.XmlElement.Name,
                    MemberType.SimpleElement,
                    element,
                    element.SequenceInParent)
                {
                    MemberIndex = index
                };
                this[GetQualifiedNameText(element.XmlElement)] = member;
            }

            // The writer list is built from the dictionary after all three passes, so it sees only
            // the surviving entries.
            BuildSequenceListForWriter();

            // Recursion passes force false, so a forced rebuild here does not rebuild descendants
            // that were already built.
            for (var index = 0; index < meta.Children.Count; index++)
            {
                meta.Children[index].BuildXmlMembers(false);
            }

            for (var index = 0; index < meta.Referenced.Count; index++)
            {
                meta.Referenced[index].BuildXmlMembers(false);
            }
        }

        /// <summary>
        /// Text, $InnerXml and attribute elements are left out of the writer order. Each remaining
        /// SequenceInParent must be unique, since SortedList.Add rejects a duplicate key.
        /// </summary>
        private void BuildSequenceListForWriter()
        {
            MemberSequenceList.Clear();
            foreach (var item in Values)
            {
                if (item.MemberType == MemberType.SimpleElement && item.Meta is XmlMetaElement element)
                {
                    if (element.Name == "Text" || element.Name == "$InnerXml" ||
                        element.XmlNodeType == XmlNodeType.Attribute)
                        continue;
                }

                if (MemberSequenceList.ContainsKey(item.SequenceInParent))
                {
                    Debugger.Break();
                }

                MemberSequenceList.Add(item.SequenceInParent, item);
            }
        }
    }
}
