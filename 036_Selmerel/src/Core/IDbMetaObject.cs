/*
 * Meta object mapped to a database table. It has a table name and schema, settable dimension and
 * entity types, element and primary-key lists, child and referenced objects, and a key count.
 */
namespace Selmerel.Core
{
	public interface IDbMetaObject : IMetaObject, INamedHasEntityType
	{
		string TableName { get; }
		string TableSchema { get; }
		DimensionType DimensionType { get; set; }
		DataModelEntityType EntityType { get; set; }
		IDbMetaElementList Elements { get; }
		IDbMetaElementList PrimaryKeyElements { get; }
		IDbMetaObjectList Children{ get; }
		IDbMetaObjectList Referenced { get; }
		int PrimaryKeyCount { get; }
	}
}
