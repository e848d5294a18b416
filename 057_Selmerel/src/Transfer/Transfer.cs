/*
 * Plain data holders: a list of action names with an entity-type and name-wildcard filter, and a
 * request to add a parent-child relationship together with the result it receives.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class ActionList
	{
		public DataModelEntityType EntityTypes { get; set; }
		public string EntityNameWildCard { get; set; }

		public readonly List<string> ActionNames = new List<string>();

		public void Clear()
		{
			ActionNames.Clear();
		}
	}

	public class RelationshipAdd
	{
		public string ParentName;
		public string ChildName;
		public RelationshipType RelationshipType;
		public readonly List<string> OverwriteOwnedFields = new List<string>();

		public RelationshipAddResult Result;
	}

	public class RelationshipAddResult
	{
		public string Message;
		public RelationshipAddResultType Result;
		public FlowDocumentItemRelationship Relationship;
		public string FieldPresentInChild;
	}
}
