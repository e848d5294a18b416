/*
 * Provides relationship lists with lookups by action names, aliases, constraint name and UniqueId,
 * along with grouping, renaming, verification and replace-by-id. Every lookup is a linear scan
 * that returns the first match in list order, or -1 or null when there is none. The concrete list
 * overrides the parent and child queries with the concrete element type, so callers get
 * FlowDocumentItemRelationship without casting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
	public abstract class FlowDocumentRelationships : List<FlowDocumentItemRelationship>, IRelationshipList
	{
		/// <summary>
		/// The query is deferred, so it reflects the list's contents at enumeration time, not at
		/// call time.
		/// </summary>
		public virtual IEnumerable<IRelationship> GetAllForParentAction(string actionName)
		{
			return from item in this
				   where item.ParentActionName == actionName
				   select item;
		}

		public virtual IEnumerable<IRelationship> GetAllForChildAction(string actionName)
		{
			return from item in this
				   where item.ChildActionName == actionName
				   select item;
		}

		/// <summary>
		/// Matches on ParentAlias, where a null argument matches the first relationship with no
		/// alias.
		/// </summary>
		public int IndexOf(string parentAlias)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ParentAlias == parentAlias)
				{
					return i;
				}
			}
			return -1;
		}
	}

	public class FlowDocumentRelationshipList : FlowDocumentRelationships
	{
		/// <summary>
		/// Ignores aliases and returns the first pair that matches.
		/// </summary>
		internal FlowDocumentItemRelationship this[string parent, string child] => this.FirstOrDefault((FlowDocumentItemRelationship link) => link.ParentActionName == parent && link.ChildActionName == child);

		public FlowDocumentRelationshipList GetGhostFilteredRelationships() =>
			FlowDocumentRelationshipListExtensionMethods.ToList<FlowDocumentRelationshipList>(this.Where(r => r.RelationshipType != RelationshipType.Ghost));

		/// <summary>
		/// A null alias argument, or a relationship with no ParentAlias, acts as a wildcard.
		/// Find("A","B","x") matches a relationship with alias null or "x", but not one with "y".
		/// </summary>
		public FlowDocumentItemRelationship Find(string parent, string child, string alias)
		{
			return this.FirstOrDefault(item => item.ParentActionName == parent && item.ChildActionName == child && (alias == null || item.ParentAlias == null || item.ParentAlias == alias));
		}

		public FlowDocumentItemRelationship Find(Guid uniqueId)
		{
			return this.FirstOrDefault(item => item.UniqueId == uniqueId);
		}

		public Dictionary<string, List<FlowDocumentItemRelationship>> GetByParent()
		{
			return GetByEntity();
		}

		public Dictionary<string, List<FlowDocumentItemRelationship>> GetByChild()
		{
			return GetByEntity(parent: false);
		}

		/// <summary>
		/// Keys are action names, and each list keeps the list's order. A null action name makes
		/// the dictionary throw ArgumentNullException.
		/// </summary>
		private Dictionary<string, List<FlowDocumentItemRelationship>> GetByEntity(bool parent = true)
		{
			Dictionary<string, List<FlowDocumentItemRelationship>> dict = new Dictionary<string, List<FlowDocumentItemRelationship>>();
			List<FlowDocumentItemRelationship> Get(string entityName)
			{
				if (dict.TryGetValue(entityName, out var value))
				{
					return value;
				}
				value = new List<FlowDocumentItemRelationship>();
				dict[entityName] = value;
				return value;
			}

			foreach (FlowDocumentItemRelationship relationship in this)
			{
				List<FlowDocumentItemRelationship> val = Get(parent ? relationship.ParentActionName : relationship.ChildActionName);
				val.Add(relationship);
			}
			return dict;
		}

		/// <summary>
		/// Matches on parent alias plus both action names.
		/// </summary>
		public int IndexByAlias(FlowDocumentItemRelationship rel)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ParentAlias == rel.ParentAlias && this[i].ParentActionName == rel.ParentActionName && this[i].ChildActionName == rel.ChildActionName)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// With isConstraint set it compares ConstraintName, otherwise it compares ChildAlias
		/// rather than ParentAlias.
		/// </summary>
		public int IndexByAlias(string alias, bool isConstraint = false)
		{
			for (int i = 0; i < Count; i++)
			{
				if (isConstraint)
				{
					if (this[i].ConstraintName == alias)
					{
						return i;
					}
				}
				else if (this[i].ChildAlias == alias)
				{
					return i;
				}

			}
			return -1;
		}

		public int IndexByParentAlias(FlowDocumentItemRelationship relationship)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ParentAlias == relationship.ParentAlias && this[i].ParentActionName == relationship.ParentActionName && this[i].ChildActionName == relationship.ChildActionName)
				{
					return i;
				}
			}
			return -1;
		}

		public override IEnumerable<FlowDocumentItemRelationship> GetAllForParentAction(string actionName)
		{
			return from item in base.GetAllForParentAction(actionName).Cast<FlowDocumentItemRelationship>()
				   select item;
		}

		/// <summary>
		/// Finds the first relationship into the child action that uses fieldName as a child
		/// element.
		/// </summary>
		public FlowDocumentItemRelationship GetForForeignKey(string actionName, string fieldName)
		{
			return GetAllForChildAction(actionName).FirstOrDefault((rel) => rel.Elements.Any((item) => item.ChildElement == fieldName));
		}

		public override IEnumerable<FlowDocumentItemRelationship> GetAllForChildAction(string actionName)
		{
			return from item in base.GetAllForChildAction(actionName).Cast<FlowDocumentItemRelationship>()
				   select item;
		}

		public IEnumerable<FlowDocumentItemRelationship> GetAllForAction(string actionName)
		{
			return from item in this
				   where item.ParentActionName == actionName || item.ChildActionName == actionName
				   select item;
		}

		/// <summary>
		/// Gathers every relationship touching any of the listed actions, and Distinct drops
		/// repeats by UniqueId. It then keeps only those with both ends in the list. With actions
		/// [A,B], A-&gt;B is kept and A-&gt;C is dropped.
		/// </summary>
		public IEnumerable<FlowDocumentItemRelationship> GetAllForActions(List<string> actionNames)
		{
			FlowDocumentItemRelationship[] relations = (from action in actionNames
														from relationship in GetAllForAction(action)
														select relationship).Distinct().ToArray();

			return from rel in relations
				   where actionNames.Contains(rel.ParentActionName) && actionNames.Contains(rel.ChildActionName)
				   select rel;
		}

		public IEnumerable<FlowDocumentItemRelationship> GetAllForParentAndChild(string parent, string child)
		{
			return from item in this
				   where item.ParentActionName == parent && item.ChildActionName == child
				   select item;
		}

		/// <summary>
		/// Checks ParentAlias only.
		/// </summary>
		public bool Contains(string alias)
		{
			return this.Any((item) => item.ParentAlias == alias);
		}

		/// <summary>
		/// This is a lazy iterator, so nothing is renamed until the result is enumerated, and each
		/// relationship changes as it is yielded. ChildAlias is renamed when it equals the old
		/// name, but ParentAlias is not.
		/// </summary>
		internal IEnumerable<FlowDocumentItemRelationship> ObjectRenamed(string objectName, string newName)
		{
			foreach (FlowDocumentItemRelationship relationship in from rel in this
																  where rel.ParentActionName == objectName || rel.ChildActionName == objectName
																  select rel)
			{
				if (relationship.ParentActionName == objectName)
				{
					relationship.ParentActionName = newName;
				}

				if (relationship.ChildActionName == objectName)
				{
					relationship.ChildActionName = newName;
				}
				if (relationship.ChildAlias == objectName)
				{
					relationship.ChildAlias = newName;
				}
				yield return relationship;
			}
		}

		public void Verify(DataModel2DocumentVerifier verifier)
		{
			foreach (FlowDocumentItemRelationship relationship in this)
			{
				relationship.Verify(verifier);
			}
		}

		/// <summary>
		/// Does nothing when the id is absent. List.Remove uses Equals, which compares UniqueId.
		/// </summary>
		internal void Remove(Guid id)
		{
			FlowDocumentItemRelationship val = Find(id);
			if (val != null)
			{
				Remove(val);
			}
		}

		/// <summary>
		/// Removes the entry with the same UniqueId and appends the new one at the end, so its
		/// position in the list changes. It is a plain add when no match exists.
		/// </summary>
		internal void Replace(FlowDocumentItemRelationship link)
		{
			FlowDocumentItemRelationship val = Find(link.UniqueId);
			if (val == null)
			{
				Add(link);
				return;
			}
			Remove(val);
			Add(link);
		}
	}

	public static class FlowDocumentRelationshipExtensionMethods
	{
		/// <summary>
		/// Changes the relationship in place and returns the same instance for chaining.
		/// </summary>
		public static FlowDocumentItemRelationship MarkAsGhost(this FlowDocumentItemRelationship relationship)
		{
			relationship.RelationshipType = RelationshipType.Ghost;
			return relationship;
		}

		/// <summary>
		/// Schemas come from the model's table info. Cardinality, relationship type and constraint
		/// name are not carried over.
		/// </summary>
		public static DbRelationship CreateDbRelationship(this FlowDocumentItemRelationship relship, DataModelDocument model)
		{
			TableInfo ptInfo = model.GetTableInfo(relship.ParentActionName);
			TableInfo ctInfo = model.GetTableInfo(relship.ChildActionName);

			var elements = relship.Elements.Select(f => new DbRelationshipField()
			{
				ParentElementName = f.ParentElement,
				ChildElementName = f.ChildElement
			}).ToList();

			DbRelationship result = new DbRelationship()
			{
				ParentObjectName = relship.ParentActionName,
				ParentSchema = ptInfo.Schema,
				ChildObjectName = relship.ChildActionName,
				ChildSchema = ctInfo.Schema,
				ParentAlias = relship.ParentAlias,
				ChildAlias = relship.ChildAlias
			};

			// Adds each converted field to result.Fields in element order.
			elements.ForEach((field) =>
			{
				field.ParentElementName = field.ParentElementName;
				field.ChildElementName = field.ChildElementName;
				result.Fields.Add(field);
			});

			return result;
		}
	}
}
