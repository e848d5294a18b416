/*
 * Meta object list with lookup of database meta objects by object name.
 */
namespace Selmerel.Core
{
	public interface IDbMetaObjectList : IMetaObjectList
	{
		IDbMetaObject this[string objectName] { get; }
	}
}
