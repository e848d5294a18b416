/*
 * Plain data classes that describe a database server as a tree: connection details, then
 * databases, their schemas, tables and column names.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer
{
	public class LineageServerInfo
	{
		public string DatabaseProvider { get; set; }
		public string ServerName { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public int Port { get; set; }
		/// <summary>
		/// None of the list properties is initialized, so each one is null until assigned.
		/// </summary>
		public List<LineageDatabaseInfo> Databases { get; set; }
	}

	public class LineageDatabaseInfo
	{
		public List<SchemaInfo> Schema { get; set; }
		public string Database { get; set; }
	}

	public class SchemaInfo
	{
		public string Schema { get; set; }
		public List<TableInfoLineage> Tables { get; set; }
	}

	public class TableInfoLineage
	{
		public string Table { get; set; }
		public List<string> Columns { get; set; }
	}
}
