/*
 * Front-end actions on database tables and files. It can show a table's data or schema in
 * synchronous and async forms and open the table in the DB browser. It can also open a query
 * window, which by default executes its text, truncate a table, and open a file with an optional
 * file context.
 */
using System.Threading.Tasks;

namespace Selmerel.Core
{
	public interface IDataViewer
	{
		string CurrentlyOpenProject { get; set; }
        void ShowTableData(DatabaseInfo dbInfo, TableInfo tableInfo);
		void ShowTableSchema(DatabaseInfo dbInfo, TableInfo tableInfo);
		Task ShowTableInDbBrowser(DatabaseInfo dbInfo, TableInfo tableInfo);
		Task CreateQueryWindowAsync(DatabaseInfo dbInfo, string name, string queryText, bool execute = true);
		void CreateQueryWindow(DatabaseInfo dbInfo, string name, string queryText, bool execute = true);
		void TruncateTable(DatabaseInfo dbInfo, TableInfo tableInfo);
		void OpenFile(string filePath, IFileContext context = null);
		IFileContext GetFileContext();
		Task ShowTableDataAsync(DatabaseInfo dbInfo, TableInfo tableInfo);
		Task ShowTableSchemaAsync(DatabaseInfo dbInfo, TableInfo tableInfo);
	}
}
