/*
 * Describes an XML-mapped object type as a tree. Each node holds scalar Elements, owned Children
 * and Referenced objects, and Parent links back up the tree. A node can share another node's lists
 * through SetExternalType. The first GetNextSequence call then gives it private copies. Accept
 * walks the tree depth-first for a visitor, and the member lookups go through the XmlMemberList of
 * this node or of its shared type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[DebuggerDisplay("{GetType().Name} {Name}")]
	public class XmlMetaObject : IMetaObject, INamed
	{
		private IDataObject _NullObject;

		private XmlQualifiedName _XmlChildCollectionElement;

		[XmlIgnore]
		private int NextSequenceNumber;

		public readonly XmlMetaObjectList PolymorphicSubtypes = new XmlMetaObjectList();

		private XmlMetaElementList _Elements = new XmlMetaElementList();

		private XmlMemberList _XmlMembers = new XmlMemberList();

		public XmlMetaObjectList Children { get; private set; } = new XmlMetaObjectList();

		public XmlMetaObjectList Referenced { get; private set; } = new XmlMetaObjectList();

		/// <summary>
		/// Registers this node as the container of both lists, so items added later get this node
		/// as their Parent.
		/// </summary>
		public XmlMetaObject()
		{
			Children.Container = this;
			Referenced.Container = this;
		}

		public bool IsPolymorphicWrapper { get; set; }

		public bool IsPolymorphicSubtype { get; set; }

		public XmlMetaObject SuperMeta { get; set; }

		[XmlIgnore]
		public XmlMetaObject Type { get; set; }

		public int SequenceInParent { get; set; }

		/// <summary>
		/// True when at least one element is written as an XML element node, or when the object has
		/// any child or referenced object. Objects with only attribute members return false.
		/// </summary>
		public bool XmlHasChildElements
		{
			get
			{
				foreach (XmlMetaElement element in Elements)
				{
					if (element.XmlNodeType == XmlNodeType.Element)
					{
						return true;
					}
				}
				if (Children.Count <= 0)
				{
					return Referenced.Count > 0;
				}
				return true;
			}
		}

		/// <summary>
		/// Climbs Parent links recursively until it reaches a node with no parent.
		/// </summary>
		public XmlMetaObject TopObject
		{
			get
			{
				if (Parent == null)
				{
					return this;
				}
				return Parent.TopObject;
			}
		}

		public XmlQualifiedName XmlElement { get; set; }

		public XmlSchemaType SchemaType { get; set; }

		public XmlSchemaType SchemaCollectionItemType { get; set; }

		public bool AllowsNull { get; set; }

		/// <summary>
		/// When no collection element name has been set, this falls back to XmlElement.
		/// </summary>
		public XmlQualifiedName XmlChildCollectionElement
		{
			get
			{
				return _XmlChildCollectionElement ?? XmlElement;
			}
			set
			{
				_XmlChildCollectionElement = value;
			}
		}

		[XmlIgnore]
		public XmlMetaObject Parent { get; set; }

		public virtual XmlMetaElementList Elements
		{
			get
			{
				return _Elements;
			}
		}

		/// <summary>
		/// While a shared type is set, member lookups use that type's list rather than this node's
		/// own list.
		/// </summary>
		internal XmlMemberList XmlMembers
		{
			get
			{
				if (Type == null)
				{
					return _XmlMembers;
				}
				return Type.XmlMembers;
			}
		}

        public bool HasElementsWithDefaultValues => false;

        [XmlAttribute]
		public string Name { get; set; }

		private void AddTextElement()
		{
		}

		/// <summary>
		/// Shares the given node's lists by reference, so a change made through either node shows
		/// in both. This lasts until GetNextSequence gives this node its own copies.
		/// </summary>
		internal void SetExternalType(XmlMetaObject meta)
		{
			Type = meta;
			_Elements = meta._Elements;
			Children = meta.Children;
			Referenced = meta.Referenced;
			_XmlMembers = meta._XmlMembers;
		}

		/// <summary>
		/// When lists are shared, this first copies them, clears the members and starts numbering
		/// after the members already present. For example, 2 elements, 1 child and 0 referenced
		/// give 3 on the first call and 4 on the next. Without a shared type, numbering starts at
		/// 0.
		/// </summary>
		public int GetNextSequence()
		{
			if (Type != null)
			{
				_Elements = new XmlMetaElementList(Elements);
				Children = new XmlMetaObjectList(Children);
				Referenced = new XmlMetaObjectList(Referenced);
				_XmlMembers = new XmlMemberList();
				NextSequenceNumber = Elements.Count + Children.Count + Referenced.Count;
				Type = null;
			}
			return NextSequenceNumber++;
		}

		public void Accept(XmlMetaVisitor visitor, MemberType memberType)
		{
			Dictionary<XmlMetaObject, XmlMetaObject> dictionary = new Dictionary<XmlMetaObject, XmlMetaObject>();
			Accept(visitor, memberType, dictionary);
		}

		/// <summary>
		/// The visited set holds only the nodes on the current path, because each node removes
		/// itself on exit. This stops cycles, but a node reached by two separate paths is visited
		/// twice.
		/// </summary>
		private bool Accept(XmlMetaVisitor visitor, MemberType memberType, Dictionary<XmlMetaObject, XmlMetaObject> metasVisited)
		{
			if (metasVisited.ContainsKey(this))
			{
				return true;
			}
			metasVisited.Add(this, this);
			visitor.Visit(this, memberType);
			foreach (XmlMetaObject child in Children)
			{
				if (!child.Accept(visitor, MemberType.Child, metasVisited))
				{
					return false;
				}
			}
			foreach (XmlMetaObject item in Referenced)
			{
				if (!item.Accept(visitor, MemberType.Referenced, metasVisited))
				{
					return false;
				}
			}
			metasVisited.Remove(this);
			return true;
		}

		/// <summary>
		/// Walks the Parent chain from the parent upward. A node does not count as its own
		/// descendant, and a node with no parent returns false.
		/// </summary>
		public bool IsDescendentOf(XmlMetaObject meta)
		{
			for (XmlMetaObject xmlMetaObject = Parent; xmlMetaObject != null; xmlMetaObject = xmlMetaObject.Parent)
			{
				if (xmlMetaObject == meta)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With a shared type, the build is handed to that type and the force flag is not passed
		/// on.
		/// </summary>
		internal void BuildXmlMembers(bool force = false)
		{
			if (Type == null)
			{
				_XmlMembers.BuildXmlMembers(this, force);
			}
			else
			{
				Type.BuildXmlMembers();
			}
		}

		private string GetQualifiedNameText(XmlQualifiedName name)
		{
			if (name == null || name.IsEmpty)
			{
				return string.Empty;
			}
			return name.ToString();
		}

		public MemberType GetXmlMemberType(XmlQualifiedName xmlName)
		{
			XmlMember xmlMember = XmlMembers.GetXmlMember(xmlName);
			if (xmlMember != null)
			{
				return xmlMember.MemberType;
			}
			return MemberType.Invalid;
		}

		/// <summary>
		/// Returns null when the name is unknown or when the member is not a Child or Referenced
		/// member.
		/// </summary>
		public XmlMetaObject GetXmlMemberObject(XmlQualifiedName xmlName)
		{
			XmlMember xmlMember = XmlMembers.GetXmlMember(xmlName);
			if (xmlMember != null)
			{
				MemberType memberType = xmlMember.MemberType;
				if (memberType == MemberType.Child || memberType == MemberType.Referenced)
				{
					return xmlMember.Meta as XmlMetaObject;
				}
			}
			return null;
		}

		public int GetChildIndexForCollectionName(XmlQualifiedName name)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				// XmlQualifiedName equality compares both the local name and the namespace.
				if (Children[i].XmlChildCollectionElement == name)
				{
					return i;
				}
			}
			return -1;
		}

		public bool IsReferenced(string name)
		{
			return Referenced.IndexOf(name) >= 0;
		}

		/// <summary>
		/// Created on first access and cached, so every later call returns the same instance.
		/// </summary>
		public IDataObject NullObject
		{
			get
			{
				if (_NullObject == null)
				{
					_NullObject = CreateNew();
				}
				return _NullObject;
			}
		}

		public IDataObject CreateNew()
		{
			return new XmlDataObject(this, null);
		}

		public int GetElementIndex(string memberName)
		{
			return Elements.IndexOf(memberName);
		}

		public int GetChildIndex(string memberName)
		{
			return Children.IndexOf(memberName);
		}

		public int GetReferencedIndex(string memberName)
		{
			return Referenced.IndexOf(memberName);
		}

		IMetaObjectList IMetaObject.Children => Children;

        IMetaObject IMetaObject.Parent => Parent;

        IMetaElementList IMetaObject.Elements => _Elements;

        IMetaObjectList IMetaObject.Referenced => Referenced;
    }
}
