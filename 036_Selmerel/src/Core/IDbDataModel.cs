/*
 * Data model bound to a settable DatabaseInfo, with a database-specific meta object list.
 */
namespace Selmerel.Core
{
	public interface IDbDataModel : IDataModel
	{
		IDbMetaObjectList MetaObjects { get; }
		DatabaseInfo DbInfo { get; set; }
	}
}
