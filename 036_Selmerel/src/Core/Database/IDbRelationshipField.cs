using System.Xml.Serialization;
using Selmerel.Core.Utilities.CollectionUtilities;
using Selmerel.Core.Meta;
using Selmerel.Core.Query;


namespace Selmerel.Core.Database
{
	/// <summary>
	/// One column pairing inside a database relationship, from the parent column to the child
	/// column.
	/// </summary>
	public interface IDbRelationshipField : IRelationshipField
	{
		string ParentColumnName { get; }
		string ChildColumnName { get; }
	}
}
