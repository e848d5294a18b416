/*
 * Builds a tree of query members by merging OqlPath segment lists, then reads table names, aliases
 * and column names back out of it. AddToFamily walks one path segment per level and reuses a
 * relative whose name matches. It creates nodes for unmatched segments and has SetDBName resolve
 * each one through the Oql metadata. After the paths are added, AddMissingForeigKeys appends
 * element nodes for relationship columns the query never named. AssignNodeIds then numbers every
 * node in depth-first order, and the alias methods embed that number. Table lookups on element
 * nodes go through their Previous node.
 */
using System;
using System.Collections;
using Selmerel.Core;

namespace Selmerel.Oql
{
	internal class FamilyTree
	{
		/// <summary>
		/// Bit flags (Filter, Result, MissingFK); a node can carry several at once.
		/// </summary>
		public QueryElementType ElementType;
		public System.Type FilterDataType;
		public string FilterValue;
		/// <summary>
		/// Stays 0 for a node created without a previous node; each node added under one gets that
		/// node's Level plus one.
		/// </summary>
		public int Level;
		public MemberType MemberType;
		public string Name;
		/// <summary>
		/// Zero until AssignNodeIds runs; aliases built before that all share the same number.
		/// </summary>
		public int NodeId;
		public OqlDom Oql;
		/// <summary>
		/// Copied from the path that created or last updated an element; added foreign-key elements
		/// get -1.
		/// </summary>
		public int OutputSequence;
		public OqlPath Path;
		public FamilyTree Previous;
		public IDbRelationship Relationship;
		public string Schema;
		public string TableName;

		public bool IsFilterElement
		{
			get { return (ElementType & QueryElementType.Filter) != 0; }
			// The setter only ORs the flag in and never reads the assigned value, so assigning
			// false still sets it and a flag once set stays set.
			set { ElementType |= QueryElementType.Filter; }
		}
		public bool IsResultElement
		{
			get { return (ElementType & QueryElementType.Result) != 0; }
			set { ElementType |= QueryElementType.Result; }
		}
		public bool IsMissingFK
		{
			get { return (ElementType & QueryElementType.MissingFK) != 0; }
			set { ElementType |= QueryElementType.MissingFK; }
		}
		public bool IsElement
		{
			get { return this.MemberType == MemberType.Element; }
		}
		/// <summary>
		/// Searches the whole subtree depth first and stops at the first node flagged as a filter.
		/// </summary>
		public bool HasFilterElements
		{
			get
			{
				if (this.IsFilterElement)
					return true;
				foreach (FamilyTree ft in Relatives)
				{
					if (ft.HasFilterElements)
						return true;
				}
				return false;
			}
		}
		public bool HasResultElements
		{
			get
			{
				if (this.IsResultElement)
					return true;
				foreach (FamilyTree ft in Relatives)
				{
					if (ft.HasResultElements)
						return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Depth counted only through Referenced relatives, with this node counted as 1. A node
		/// whose one Referenced relative has none of its own returns 2.
		/// </summary>
		public int GetLevels()
		{
			int max = 0;
			foreach (FamilyTree ft in Relatives)
			{
				if (ft.MemberType == MemberType.Referenced)
				{
					max = Math.Max(ft.GetLevels(), max);
				}
			}
			return max + 1;
		}
		/// <summary>
		/// Element nodes defer to their owner. Context and Child nodes use their own table. Any
		/// other node under a previous node takes the relationship's parent table, and its schema
		/// falls back to this node's schema.
		/// </summary>
		public TableInfo GetTableInfo(int level)
		{
			if (this.MemberType == MemberType.Element)
				return Previous.GetTableInfo(level);
			else if (this.MemberType == MemberType.Context || this.MemberType == MemberType.Child)
				return new TableInfo(TableName, this.Schema);
			if (this.Previous != null)
				return new TableInfo(this.Relationship.ParentTableName, this.Relationship.ParentSchema ?? this.Schema);
			else
				return new TableInfo(TableName, this.Schema);
		}
		public string GetTable(int level)
		{
			if (this.MemberType == MemberType.Element)
				return Previous.GetTable(level);
			else if (this.MemberType == MemberType.Context || this.MemberType == MemberType.Child)
				return TableName;
			if (this.Previous != null)
				return this.Relationship.ParentTableName;
			else
				return TableName;
		}
		/// <summary>
		/// Example: NodeId 3 and table "Person" give "I3Person". Only the first 10 characters of
		/// the table name are used, and nodes without a relationship keep the bare table name.
		/// </summary>
		public string GetTableAlias(int level)
		{
			if (this.MemberType == MemberType.Element)
				return Previous.GetTableAlias(level);
			if (this.Relationship != null)
				return "I" + NodeId + TableName.Substring(0, Math.Min(TableName.Length, 10));
			else
				return TableName;
		}
		/// <summary>
		/// At level 1 the raw column name is used; deeper levels refer to the column by its alias.
		/// </summary>
		public string GetColumn(int level)
		{
			if (level > 1)
			{
				return GetColumnAlias(level);
			}
			else
			{
				return TableName;
			}
		}
		/// <summary>
		/// Example: NodeId 7 and column "DescriptionText" give "C7Descriptio", because the name is
		/// cut to 10 characters.
		/// </summary>
		public string GetColumnAlias(int level)
		{
			return "C" + NodeId + TableName.Substring(0, Math.Min(TableName.Length, 10));
		}
		/// <summary>
		/// A Child node supplies its own table; every other kind uses the table of its previous
		/// node. The Parent methods below do the same for Referenced nodes.
		/// </summary>
		public string GetChildTable(int level)
		{
			if (this.MemberType == MemberType.Child)
				return GetTable(level);
			else
				return Previous.GetTable(level);
		}
		public TableInfo GetChildTableInfo(int level)
		{
			if (this.MemberType == MemberType.Child)
				return GetTableInfo(level);
			else
				return Previous.GetTableInfo(level);
		}
		public string GetChildAlias(int level)
		{
			if (this.MemberType == MemberType.Child)
				return GetTableAlias(level);
			else
				return Previous.GetTableAlias(level);
		}
		public string GetParentTable(int level)
		{
			if (this.MemberType == MemberType.Referenced)
				return GetTable(level);
			else
				return Previous.GetTable(level);
		}
		public TableInfo GetParentTableInfo(int level)
		{
			if (this.MemberType == MemberType.Referenced)
				return GetTableInfo(level);
			else
				return Previous.GetTableInfo(level);
		}
		public string GetParentAlias(int level)
		{
			if (this.MemberType == MemberType.Referenced)
				return GetTableAlias(level);
			else
				return Previous.GetTableAlias(level);
		}
		public string GetPrimaryKeyFields(string tableName)
		{
			return tableName + "id";
		}
		/// <summary>
		/// Indents by one tab per level and nests each relative's text inside "Relatives &lt;: ...
		/// &gt;".
		/// </summary>
		public string ToString(int level)
		{
			string str = "";
			string tabs = "";
			for (int i = 0; i < level; i++)
				tabs += "\t";
			str += tabs;
			str += "FamilyTree <";
			str += "Name : ";
			str += Name;
			str += "\tType : ";
			str += this.MemberType.ToString();
			if (this.Relationship != null)
				str += "\tRelation : " + this.Relationship.ParentAlias;
			str += "\tElementType : ";
			str += this.ElementType.ToString();
			str += "\tLevel : " + Level.ToString();
			str += "\n";
			if (this.Relatives.Count > 0)
			{
				str += tabs;
				str += "Relatives <: \n";
			}
			foreach (FamilyTree ft in Relatives)
			{
				str += ft.ToString(level + 1);
			}
			if (this.Relatives.Count > 0)
			{
				str += tabs;
				str += ">\n";
			}
			return str;
		}
		/// <summary>
		/// These overloads feed the full version below: a filter value alone marks the member as
		/// Filter, and an element type alone leaves the filter value empty.
		/// </summary>
		public void AddToFamily(OqlPath path, int startNode, FamilyTree previous)
		{
			this.AddToFamily(path, startNode, previous, "");
		}
		public void AddToFamily(OqlPath path, int startNode, FamilyTree previous,
			string FilterValue)
		{
			this.AddToFamily(path, startNode, previous, QueryElementType.Filter,
				FilterValue, null);
		}
		public void AddToFamily(OqlPath path, int startNode, FamilyTree previous,
			QueryElementType elementType)
		{
			this.AddToFamily(path, startNode, previous, elementType, "", null);
		}
		public void AddToFamily(OqlPath path, int startNode, FamilyTree prev,
			QueryElementType elementType, string strFilterValue, System.Type type)
		{
			// The recursion ends once every segment is consumed, so an empty path adds nothing.
			if (startNode >= path.Count)
				return;

			int i = 0;
			foreach (FamilyTree ft in Relatives)
			{
				if (Common.AreEqual(ft.Name, path[startNode].Name))
				{
					if (ft.MemberType == MemberType.Element)
					{
						// When this node's flags overlap the matching element's flags, that
						// element is passed over as if its name differed. A new element node is
						// then appended unless a later relative matches.
						if ((this.ElementType & ft.ElementType) != 0)
						{
							i++;
							continue;
						}
						else
							ft.ElementType |= elementType;
						ft.OutputSequence = path.OutputSequence;

						// The filter value is stored only when it is not empty.
						if (strFilterValue.Length != 0 && ft.IsFilterElement == true)
						{
							ft.FilterValue = strFilterValue;
							if (type != null)
							{
								ft.FilterDataType = type;
							}

						}
						return;
					}
					else
					{
						// A matching non-element relative takes the rest of the path; the break
						// leaves i below the count, so no node is added here.
						ft.AddToFamily(path, startNode + 1, ft, elementType, strFilterValue, type);
						break;
					}
				}
				i++;
			}

			// No relative matches the current object in the path
			if (i == Relatives.Count)
			{
				FamilyTree newFt = new FamilyTree();
				newFt.Path = path;
				newFt.Oql = this.Oql;
				newFt.Name = path[startNode].Name;
				newFt.Relationship = (IDbRelationship)path[startNode].Relationship;
				newFt.MemberType = path[startNode].MemberType;
				newFt.Previous = prev;
				if (prev != null)
					newFt.Level = prev.Level + 1;
				// Name, MemberType, Relationship, Oql and Previous must already be set, since
				// SetDBName resolves the object through them.
				newFt.SetDBName();
				if (newFt.MemberType == MemberType.Element)
				{
					newFt.OutputSequence = path.OutputSequence;
					newFt.ElementType = elementType;
					newFt.FilterValue = strFilterValue;
					if (type != null)
					{
						newFt.FilterDataType = type;
					}
				}
				// The new node's own subtree is built before the node is attached to this one.
				newFt.AddToFamily(path, startNode + 1, newFt, elementType, strFilterValue, type);
				Relatives.Add(newFt);
			}
		}
		// In Where ( a > b ), a is the Person Table relation but the
		// column corresponding to relation may not be present
		public void AddMissingForeigKeys()
		{
			// Only Referenced nodes at level 2 or deeper are checked. For each relationship field
			// whose child element is not an element sibling under Previous, an element flagged
			// MissingFK is added there. That element takes the child column name directly, without
			// SetDBName.
			if (this.MemberType == MemberType.Referenced && this.Level >= 2)
			{
				foreach (IDbRelationshipField f in this.Relationship.Fields)
				{
					// Need to match case insensitively because ColumnName is
					// the actual name in the database but the element name
					// may be different due to a custom mapping
					bool found = false;
					foreach (FamilyTree ft in this.Previous.Relatives)
					{
						if ((ft.IsElement) &&
							 Common.AreEqual(f.ChildElementName, ft.Name))
						{
							found = true;
							break;

						}
					}
					if (found == false)
					{
						FamilyTree newFt = new FamilyTree();
						newFt.Oql = this.Oql;
						newFt.Name = f.ChildElementName;
						newFt.MemberType = MemberType.Element;
						newFt.IsMissingFK = true;
						newFt.TableName = f.ChildColumnName;
						newFt.OutputSequence = -1;
						newFt.Previous = this.Previous;
						newFt.Level = this.Level + 1;
						this.Previous.Relatives.Add(newFt);
					}
				}
			}
			// A copy is walked because a child's call can add nodes to this node's Relatives, and
			// ArrayList enumerators throw on modification.
			foreach (FamilyTree ft in new ArrayList(this.Relatives))
			{
				if (ft.IsElement == false)
					ft.AddMissingForeigKeys();
			}
		}
		public int AssignNodeIds()
		{
			return AssignNodeIds(0);
		}
		/// <summary>
		/// Numbers nodes in preorder and returns the last id used. For a root with two leaf
		/// relatives, AssignNodeIds() gives the root 1 and the relatives 2 and 3, and returns 3.
		/// </summary>
		public int AssignNodeIds(int startAt)
		{
			int nodeId = ++startAt; // reserve one for self
			this.NodeId = startAt;
			foreach (FamilyTree ft in this.Relatives)
			{
				nodeId = ft.AssignNodeIds(startAt);
				startAt = nodeId;
			}
			return nodeId;
		}
		/// <summary>
		/// Follows the segments one by one and returns null as soon as one has no match. A segment
		/// equal to the current node's own name stays on that node.
		/// </summary>
		public FamilyTree FindItem(OqlPath path)
		{
			if (path == null)
			{
				return null;
			}
			FamilyTree ft = this;
			for (int i = 0; i < path.Count && (ft != null); i++)
				ft = ft.FindItem(path[i].Name);
			return ft;
		}
		public FamilyTree FindItem(string name)
		{
			if (Common.AreEqual(this.Name, name))
				return this;

			foreach (FamilyTree ftr in Relatives)
			{
				if (Common.AreEqual(ftr.Name, name))
					return ftr;
			}

			return null;
		}

		/// <summary>
		/// Looks only at direct relatives, and only at element nodes.
		/// </summary>
		public FamilyTree FindElement(string elementName)
		{
			foreach(FamilyTree ftr in Relatives)
			{
				if(ftr.IsElement && Common.AreEqual(ftr.Name, elementName))
				{
					return ftr;
				}
			}

			return null;
		}
		public int GetColumnCount()
		{
			return Relationship.Fields.Count;
		}
		/// <summary>
		/// index selects a relationship field, from 0 up to GetColumnCount() minus 1. If the query
		/// has that element on the child side, its column or alias is used; otherwise the
		/// relationship's raw child column name is used.
		/// </summary>
		public string GetChildColumn(int level, int index)
		{
			FamilyTree relations = null;
			if (this.MemberType == MemberType.Child)
				relations = this;
			else
				relations = this.Previous;

			FamilyTree elementTree = relations.FindElement(((IDbRelationshipField)this.Relationship.Fields[index]).ChildElementName);
			if (elementTree != null)
				return elementTree.GetColumn(level);
			else
				return ((IDbRelationshipField)this.Relationship.Fields[index]).ChildColumnName;
		}
		/// <summary>
		/// Mirrors GetChildColumn for the parent side, which is this node when it is Referenced and
		/// its previous node otherwise.
		/// </summary>
		public string GetParentColumn(int level, int index)
		{
			FamilyTree relations = null;
			if (this.MemberType == MemberType.Referenced)
				relations = this;
			else
				relations = this.Previous;

			FamilyTree elementTree = relations.FindElement(((IDbRelationshipField)this.Relationship.Fields[index]).ParentElementName);
			if (elementTree != null)
				return elementTree.GetColumn(level);
			else
				return ((IDbRelationshipField)this.Relationship.Fields[index]).ParentColumnName;
		}
		/// <summary>
		/// Element nodes belong to their owner's object, and Referenced nodes name the
		/// relationship's parent object.
		/// </summary>
		private string GetObjectName()
		{
			if (this.MemberType == MemberType.Element)
				return Previous.GetObjectName();
			if (this.MemberType == MemberType.Referenced)
				return this.Relationship.ParentObjectName;
			else
				return this.Name;
		}
		/// <summary>
		/// TableName defaults to Name, and Report members keep that default. Elements take their
		/// mapped column name, and other members take table and schema. Metadata failures come back
		/// as OqlTypeCheckingException.
		/// </summary>
		public void SetDBName()
		{
			this.TableName = this.Name;

			if (this.MemberType == MemberType.Report)
				return;
			try
			{
				string name = GetObjectName();

				IDbMetaObject dbm = (IDbMetaObject)this.Oql.GetObject(name);
				if (this.MemberType == MemberType.Element)
				{
					IDbMetaElement dbe = dbm.Elements[this.Name];
					this.TableName = dbe.ColumnName;
				}
				else
				{
					this.Schema = dbm.TableSchema;
					this.TableName = dbm.TableName;
				}
			}
			catch (CPException ex)
			{
				throw new OqlTypeCheckingException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Holds FamilyTree children; every recursive walk in this class goes through this list.
		/// </summary>
		public ArrayList Relatives = new ArrayList();
	}
}
