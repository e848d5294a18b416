/*
 * Three request shapes for reading database metadata, each carrying the target DatabaseInfo: a
 * schema with restriction values, a table listing filtered by object types, and a single table's
 * schema flagged when it is a view.
 */
namespace Selmerel.Core
{
    public class DbSchemaRequest
    {
        public DatabaseInfo DbInfo { get; set; }
        public string SchemaName { get; set; }
        public string[] Restrictions { get; set; }

    }

    public class DbTableListRequest
    {
        public DatabaseInfo DbInfo { get; set; }
        public TableInfo TableInfo { get; set; }
        public TableObjectTypes TableObjectTypes { get; set; }

    }

    public class DbTableSchemaRequest
    {
        public DatabaseInfo DbInfo { get; set; }
        public TableInfo TableInfo { get; set; }
        public bool IsView { get; set; }
    }

}
