/*
 * Named model of meta objects and relationships that builds a meta object tree from a base name
 * and returns tables by entity name.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
	public interface IDataModel
	{
		IRelationshipList Relationships { get; }
		IMetaObjectList MetaObjects { get; }
		string Name { get; }
		IMetaObject GetMetaObjectTree(string baseObject);
		Table GetTable(string entityName);
		IEnumerable<TableInfo> TableInfos { get; }
	}
}
