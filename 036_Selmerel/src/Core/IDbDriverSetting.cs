/*
 * Driver hooks: column-list restrictions, a connection string from DatabaseInfo, a database type
 * name to a .NET Type, and filling DatabaseInfo from its connection string.
 */
using System;
using System.Data;

namespace Selmerel.Core
{
	public interface IDbDriverSetting
	{
		string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo);
		string GetConnectionString(DatabaseInfo info);
		Type GetSystemType(string databaseTypeName);
		void BuildDataBaseInfoWithConnectionString(DatabaseInfo dbInfo);
	}
}
