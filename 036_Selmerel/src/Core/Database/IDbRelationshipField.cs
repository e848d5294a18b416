/*
 * Extends a relationship field with the parent and child column names it links.
 */
using System.Xml.Serialization;


namespace Selmerel.Core
{
	public interface IDbRelationshipField : IRelationshipField
	{
		string ParentColumnName { get; }
		string ChildColumnName { get; }
	}
}
