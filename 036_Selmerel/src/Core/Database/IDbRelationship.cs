/*
 * Extends a relationship with the schema and table names of parent and child, plus a key-check
 * flag.
 */
using System.Xml.Serialization;

namespace Selmerel.Core
{
	public interface IDbRelationship : IRelationship
	{
		string ParentSchema { get; }
		string ParentTableName { get; }
		string ChildSchema { get; }
		string ChildTableName { get; }
		bool CheckKeys { get; }
	}
}
