/*
 * Builds a tree of COBOL record metadata from a parsed CobolItem hierarchy or from a flat
 * FixedLayout. For an item, Init copies the OCCURS and REDEFINES data, and BuildDescendents sorts
 * each data child into Children (collections and redefiners of collections), Referenced (plain
 * groups) or Elements (leaf fields), links redefiners and fills Members. ParsePictures then gives
 * every element a picture, which sets its type and byte length, and only the root assigns start
 * offsets through SetStartPos. Because a group's Length is cached on first read, pictures must be
 * in place before any length or position is computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Cobol
{
	public class CobolMetaObject : CobolMetaBase, IMetaObject
	{
		/// <summary>
		/// Passed unchanged to every nested object, and read by elements for the zoned-sign setting
		/// and by the picture builder.
		/// </summary>
		internal readonly CobolReaderOptions ReaderOptions;

		public CobolMetaObject()
		{ }

		public CobolMetaObject(CobolItem obj, CobolMetaObject parent, CobolReaderOptions options) : base(obj)
		{
			Parent = parent;
			ReaderOptions = options;

			RedefinesCobolName = obj.RedefinesCobolName;
			Init(obj);
			BuildDescendents(obj);

			ParsePictures(this);

			// Nested objects are built with a parent and skip this, so offsets are computed once,
			// from the root down through Members.
			if (Parent == null)
			{
				SetStartPos(0);
			}
		}

		/// <summary>
		/// A flat layout yields elements only, with no Children or Referenced, and is positioned
		/// from offset 0.
		/// </summary>
		public CobolMetaObject(FixedLayout layout)
		{
			Name = layout.Name;
			foreach (FixedLayoutField field in layout.Fields)
			{
				Elements.Add(new CobolMetaElement(field, this));
			}

            ParsePictures(this);
            BuildMemberList();
            SetStartPos(0);
        }

		/// <summary>
		/// Any positive Occurs, MinOccurs or MaxOccurs makes the object a collection.
		/// </summary>
		public bool IsCollection => Occurs > 0 || MinOccurs > 0 || MaxOccurs > 0;
		public int Level { get; set; }
		public int MinOccurs { get; set; }
		public int MaxOccurs { get; set; }
		public int Occurs { get; set; }
		public string OccursDependingOnName { get; set; }		
		public int RecordLength { get; set; }
		public int MinRecordLength { get; set; }
		public int MaxRecordLength { get; set; }
		public string RecordLengthDependingOnCobolName { get; set; }

		[XmlIgnore]
		public List<CobolMetaBase> Members { get; } = new();

		public CobolMetaElementList Elements { get; } = new();
		
		private CobolMetaObjetList _Children;
		/// <summary>
		/// Created on first use with this object as container, so each object inserted into it gets
		/// this object as Parent.
		/// </summary>
		public CobolMetaObjetList Children => _Children ?? (_Children = new CobolMetaObjetList(this));

		[XmlIgnore]
		public bool IsSourceObject { get; private set; }

		private IDataObject _NullObject;

		private CobolMetaObjetList _Referenced;
		public CobolMetaObjetList Referenced => _Referenced ?? (_Referenced = new CobolMetaObjetList(this));

		/// <summary>
		/// Follows the Parent chain up to the object that has no parent.
		/// </summary>
		public CobolMetaObject TopObject => Parent?.TopObject ?? this;

		/// <summary>
		/// A positive stored length wins; otherwise the member lengths are summed and multiplied by
		/// Occurs, so members of 4 and 6 bytes with Occurs 3 give 30, which is stored and returned
		/// on later reads, while a total of 0 is recomputed each time.
		/// </summary>
		public override int Length
		{
		    get
			{
				if (base.Length > 0)
				{
					return base.Length;
				}

				int length = Members.Sum(member => member.Length);

				if (Occurs > 0)
				{
					base.Length = length * Occurs;
				}
				else
				{
					base.Length = length;
				}

				return base.Length;
			}
		    set => base.Length = value;
		}

		public bool IsValid
		{
			get { return true; }
		}

		public bool HasElementsWithDefaultValues
		{
			get { return false; }
		}

		/// <summary>
		/// Rebuilds Members for the whole tree first, so that redefiner links are resolved against
		/// current members.
		/// </summary>
		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			BuildMemberList();
			UpdateRedefiners(this, Parent);
		}

		/// <summary>
		/// Returns null for a path that is not valid here; otherwise returns the last node's
		/// element if it has one, or else its meta object.
		/// </summary>
		public CobolMetaBase GetMetaForPath(string pathString)
		{
			ObjectPath path = new ObjectPath(pathString, true);

			if (!path.IsValid(this))
			{
				return null;
			}

			var lastNode = path.Nodes[path.Nodes.Count - 1];
			return lastNode.Element != null ? (CobolMetaBase)lastNode.Element : (CobolMetaBase)lastNode.Meta;
		}

		private void BuildDescendents(CobolItem obj)
		{
			int indexInParent = 0;

			foreach (CobolItem child in obj.Children)
			{
				// Items with level numbers above 49, such as COBOL 66 and 88 entries, describe no
				// storage and are skipped without taking an index.
				if (child.Level > 49)
				{					
					continue;
				}

				// Only items that redefine nothing get sequential indexes, so A, B REDEFINES A, C
				// gives A 0 and C 1, while B keeps the index it already had.
				if (String.IsNullOrEmpty(child.RedefinesCobolName))
				{
					child.IndexInParent = indexInParent++;
				}
				// An item that occurs, or that redefines a collection, becomes a Child; a group
				// with data children becomes Referenced; anything else becomes an Element.
				if (IsItemACollection(child) || RedefinesACollection(child))
				{
					BuildChild(child);					
				}				
				else if (HasDataChildren(child))
				{
					BuildReferenced(child);
				}
				else
				{
					BuildElement(child);
				}

				// Runs after the build step because it looks up the newly built member by its
				// COBOL name.
				RegisterWithRedefined(child);
			}

			BuildMemberList();
		}

		/// <summary>
		/// True as soon as any child has level 49 or below, so a group holding only 88-level
		/// entries is built as an element.
		/// </summary>
		public bool HasDataChildren(CobolItem item)
		{
			for (int childIndex = 0; childIndex < item.Children.Count; childIndex++)
			{
				CobolItem childItem = item.Children[childIndex];

				if (childItem.Level > 49)
				{
					continue;
				}
				return true;
			}

			return false;
		}

		private void ParsePictures(CobolMetaObject meta)
		{
			foreach (CobolMetaElement element in meta.Elements)
			{
				if (!String.IsNullOrEmpty(element.PictureString))
				{
					try
					{
                        // Picture text is trimmed and upper-cased before parsing; any parse
                        // failure is rethrown as a TransferException naming the picture and the
                        // element.
                        var builder = new CobolPictureBuilder(
                            element.PictureString.Trim().ToUpper(),
                            ReaderOptions
                        );
						element.Picture = builder.Build();
					}
					catch (Exception ex)
					{
                        var errorMessage = String.Format(Localization.Localizable.Messages.SyntaxErrorInCOBOLPictureP0ForElementP1_P2.Text, element.PictureString, element.Name, ex.Message);
						throw new TransferException(errorMessage, ex);
					}
				}
			}

			// Recurses so that elements of nested collections and groups also get pictures,
			// including a "Value" element added after a child's own constructor ran.
			foreach (CobolMetaObject obj in meta.Children)
			{
				ParsePictures(obj);
			}

			foreach (CobolMetaObject obj in meta.Referenced)
			{
				ParsePictures(obj);
			}
		}

		private void UpdateRedefiners(CobolMetaObject meta, CobolMetaObject parent)
		{
			if (parent != null)
			{
				UpdateRedefiner(meta, parent);
			}

			foreach (CobolMetaBase element in meta.Elements)
			{
				UpdateRedefiner(element, meta);
			}

			foreach (CobolMetaObject obj in meta.Children)
			{
				UpdateRedefiners(obj, meta);
			}

			foreach (CobolMetaObject obj in meta.Referenced)
			{
				UpdateRedefiners(obj, meta);
			}
		}

		/// <summary>
		/// Links a redefiner to its target in the parent only when the target exists and the
		/// redefiner's user attributes have a compare value.
		/// </summary>
		private void UpdateRedefiner(CobolMetaBase obj, CobolMetaObject parent)
		{
			if (!String.IsNullOrEmpty(obj.RedefinesCobolName))
			{
				CobolMetaBase meta = parent.GetMemberForCobolName(obj.RedefinesCobolName);
				if (meta != null && !obj.UserAttributes.IsEmpty())
				{
					meta.Redefiners.Add(obj);
				}
			}
		}

		/// <summary>
		/// Rebuilds Members recursively and resets MemberType and Parent on each entry; entries
		/// with a negative IndexInParent are left out, and the sort by IndexInParent uses
		/// List.Sort, which does not keep the order of equal indexes.
		/// </summary>
		public void BuildMemberList()
		{
			Members.Clear();

			foreach (CobolMetaBase element in Elements)
			{
				element.MemberType = MemberType.Element;
				element.Parent = this;
				if (element.IndexInParent >= 0)
				{
					Members.Add(element);
				}
			}

			foreach (CobolMetaBase child in Children)
			{
				child.MemberType = MemberType.Child;
				((CobolMetaObject)child).BuildMemberList();
				child.Parent = this;
				if (child.IndexInParent >= 0)
				{
					Members.Add(child);
				}
			}

			foreach (CobolMetaBase obj in Referenced)
			{
				obj.MemberType = MemberType.Referenced;
				((CobolMetaObject) obj).BuildMemberList();
				obj.Parent = this;
				if (obj.IndexInParent >= 0)
				{
					Members.Add(obj);
				}
			}

			Members.Sort(((a, b) => a.IndexInParent.CompareTo(b.IndexInParent)));
		}

		internal override void SetStartPos(int startAt)
		{
			int startPos = startAt;
			StartPosition = startAt;
			// Each member gets the running offset, but only members that redefine nothing advance
			// it, so A of 4 bytes and C of 6 bytes start at 0 and 4, and a redefiner adds no
			// length.
			foreach (CobolMetaBase member in Members)
			{
				member.SetStartPos(startPos);
				if (String.IsNullOrEmpty(member.RedefinesCobolName))
				{
					startPos += member.Length;
				}
			}
		}

		private void RegisterWithRedefined(CobolItem child)
		{
			if (String.IsNullOrEmpty(child.RedefinesCobolName))
			{
				return;
			}

			// Nothing happens when the redefined name is unknown here, and a redefiner already
			// listed under its COBOL name is not added twice.
			CobolMetaBase obj = GetMemberForCobolName(child.RedefinesCobolName);
			if (obj?.Redefiners.Contains(child.CobolName) == false)
			{
				obj.Redefiners.Add(GetMemberForCobolName(child.CobolName));
			}
		}		

		private bool IsItemACollection(CobolItem child)
		{
			return child.Occurs > 0 || child.MinOccurs > 0 || child.MaxOccurs > 0;
		}

		/// <summary>
		/// True only when the redefined member is a collection object, which makes the redefiner a
		/// Child as well.
		/// </summary>
		private bool RedefinesACollection(CobolItem child)
		{
			if (String.IsNullOrEmpty(child.RedefinesCobolName))
			{
				return false;
			}

			CobolMetaBase meta = GetMemberForCobolName(child.RedefinesCobolName);
			if (meta is CobolMetaElement)
			{ 
				return false; 
			}

			CobolMetaObject obj = meta as CobolMetaObject;
			return obj != null && obj.IsCollection;
		}

		/// <summary>
		/// Searches Children, then Referenced, then Elements, returns the first exact name match,
		/// and returns null if there is none.
		/// </summary>
		internal CobolMetaBase GetMemberForCobolName(string cobolName)
		{
			foreach (CobolMetaObject obj in Children)
			{
				if (cobolName == obj.CobolName)
				{
					return obj;
				}
			}

			foreach (CobolMetaObject obj in Referenced)
			{
				if (cobolName == obj.CobolName)
				{
					return obj;
				}
			}

			foreach (CobolMetaElement element in Elements)
			{
				if (cobolName == element.CobolName)
				{
					return element;
				}
			}

			return null;
		}
				
		private void BuildElement(CobolItem child)
		{
			var element = new CobolMetaElement(child, this) { Parent = this };

			if (NameAlreadyTaken(element.Name))
			{
				AssignUniqueName(element);
			}

			Elements.Add(element);
		}

		private bool NameAlreadyTaken(string name)
		{
			return this.GetMemberType(name) != MemberType.Invalid;
		}

		/// <summary>
		/// Appends _1, _2 and so on to the original name until it is free, so with AMOUNT and
		/// AMOUNT_1 taken the element becomes AMOUNT_2.
		/// </summary>
		private void AssignUniqueName(CobolMetaBase element)
		{
			int count = 1;
			string tempName = element.Name;
			while (NameAlreadyTaken(tempName))
			{
				tempName = $"{element.Name}_{count++}";
			}

			element.Name = tempName;
		}

		private void BuildReferenced(CobolItem child)
		{
			var obj = new CobolMetaObject(child, this, ReaderOptions);
            // Naming happens before the Add, so the new object cannot collide with itself.
            AssignUniqueName(obj);
			Referenced.Add(obj);
		}
				
		private void BuildChild(CobolItem child)
		{
			var obj = new CobolMetaObject(child, this, ReaderOptions);

			// A collection item with its own picture, such as an occurring field, is wrapped as an
			// object holding a single element named "Value" that carries the picture.
			if (!String.IsNullOrEmpty(child.PictureString))
			{
				var element = new CobolMetaElement(child, this) { Parent = this, Name = "Value", CobolName = "Value"};
				obj.Elements.Add(element);
			}

            AssignUniqueName(obj);
            Children.Add(obj);
		}

		private void Init(CobolItem obj)
		{
			CobolName = obj.CobolName;
			MinOccurs = obj.MinOccurs;
			MaxOccurs = obj.MaxOccurs;
			Occurs = obj.Occurs;
			OccursDependingOnName = obj.OccursDependingOnElement;
			RecordLengthDependingOnCobolName = obj.RecordLengthDependingOnCobolName;
			IndexInParent = obj.IndexInParent;
			RedefinesCobolName = obj.RedefinesCobolName;
		}
				
		/// <summary>
		/// Clears the flag across the whole tree from the root before setting it here, so a tree
		/// has at most one source object.
		/// </summary>
		public void SetAsSource()
		{
			UnsetSourceObjectFlag(TopObject);
			IsSourceObject = true;
		}

		private void UnsetSourceObjectFlag(CobolMetaObject top)
		{
			top.IsSourceObject = false;
			foreach (CobolMetaObject child in top.Children)
			{
				child.UnsetSourceObjectFlag(child);
			}
			foreach (CobolMetaObject referenced in top.Referenced)
			{
				referenced.UnsetSourceObjectFlag(referenced);
			}
		}

		/// <summary>
		/// Created on first read and reused afterwards.
		/// </summary>
		public IDataObject NullObject => _NullObject ?? (_NullObject = new RecordObject(this));

		#region IMetaObject Members

		[XmlIgnore]
		IMetaObjectList IMetaObject.Children => Children;

		[XmlIgnore]
		IMetaElementList IMetaObject.Elements => Elements;

		[XmlIgnore]
		IMetaObject IMetaObject.Parent => Parent;

		[XmlIgnore]
		IMetaObjectList IMetaObject.Referenced => Referenced;

		#endregion

		public int GetElementIndex(string elementName)
		{
			return Elements.IndexOf(elementName);
		}

		public int GetChildIndex(string childName)
		{
			return Children.IndexOf(childName);
		}

		public int GetReferencedIndex(string memberName)
		{
			return Referenced.IndexOf(memberName);
		}
    }

    public class CobolMetaObjetList : NamedObjectList<CobolMetaObject>, IMetaObjectList
    {
        public CobolMetaObjetList()
        { }

        public CobolMetaObjetList(CobolMetaObject container)
        {
            Container = container;
        }

        /// <summary>
        /// Sets Parent before the base insert; a list made with the parameterless constructor has
        /// no container and sets Parent to null.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            ((CobolMetaObject)value).Parent = Container;
        }

        internal CobolMetaObject Container;

        public string GetAlias(int index)
        {
            return this[index].Name;
        }

	    IMetaObject IMetaObjectList.this[string objectName] => this[objectName];
    }
}
