/*
 * Groups a table, its table info and its database info, so that DbEndpointCrudInfo can be built
 * from one object.
 */
namespace Selmerel.Core
{
    public class CrudDbInfo
    {
        public TableInfo TableInfo { get; set; }
        public DatabaseInfo DbInfo { get; set; }
        public Table Table { get; set; }
    }
}
