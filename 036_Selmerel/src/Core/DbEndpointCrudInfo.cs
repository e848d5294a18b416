/*
 * Holds the settings for one generated CRUD endpoint over a database table: its operation, HTTP
 * method, key column, resource name and description, and whether sort, filter and pagination are
 * on. The main constructor derives all of these from a CrudDbInfo. SetKeyColumn can later swap the
 * key and re-derive the values that depend on it.
 */
using System.Linq;

namespace Selmerel.Core
{
    public class DbEndpointCrudInfo
    {
        public DbEndpointCrudInfo()
        {
        }

        public DbEndpointCrudInfo(CrudDbInfo crudInfo, CrudOperationType type)
        {
            DbInfo = crudInfo.DbInfo;
            Table = crudInfo.Table;
            TableInfo = crudInfo.TableInfo;
            Crudtype = type;
            // Method must be set before EnableSortFilterPagination, which reads it to turn the
            // three options on only for GET.
            Method = Crudtype.ToRestMethod();
            EnableSortFilterPagination();

            // KeyColumn is still null at this point, so GetKeyColumn picks the first primary key
            // column, or the first column when the table has no primary key.
            KeyColumn = GetKeyColumn();

            // Resource and Description stay unset when no key column was found, for example for a
            // table with no columns.
            SetKeyColumnDependents();
        }

        public TableInfo TableInfo { get; set; }
        public DatabaseInfo DbInfo { get; set; }

        public CrudOperationType Crudtype { get; set; }
        public Table Table { get; set; }
        public TableColumn KeyColumn { get; set; }
        public bool EnableFilter { get; set; }
        public bool IsAsync { get; set; }
        public string Description { get; set; }
        public bool EnableSort { get; set; }
        public bool EnablePagination { get; set; }
        public RestMethod Method { get; set; }
        public string Resource { get; set; }
        /// <summary>
        /// Each instance gets a new GUID, and CrudEndpointsDictionary uses it as the key.
        /// </summary>
        public System.Guid Id { get; set; } = System.Guid.NewGuid();
        public bool IsSync { get; set; } = true;

        private void SetKeyColumnDependents()
        {
            if (KeyColumn == null)
            {
                return;
            }

            // ActionName is used only when MakeValidName returns null for the table name.
            Resource = Common.MakeValidName(Table?.Name) ?? Common.MakeValidName(Table?.ActionName);
            Description = Crudtype.GetRequestDescription(Table, KeyColumn);
        }

        private TableColumn GetKeyColumn()
        {
            if (KeyColumn != null)
            {
                return KeyColumn;
            }

            // Table must not be null; FirstOrDefault yields null for an empty column list.
            return !Table.ContainsPrimaryKey ? Table.Columns.FirstOrDefault() : Table.PrimaryKeyColumns.First();
        }

        public void SetKeyColumn(object selectedValue)
        {
            // A non-string selectedValue makes this cast throw; a null or blank name leaves
            // everything unchanged.
            var keyColName = (string)selectedValue;
            if (string.IsNullOrWhiteSpace(keyColName))
            {
                return;
            }

            // An unmatched name sets KeyColumn to null, and SetKeyColumnDependents then keeps the
            // previous Resource and Description.
            var selectedCol = Table.Columns.FirstOrDefault(col => col.Name == keyColName);
            KeyColumn = selectedCol;
            SetKeyColumnDependents();
            EnableSortFilterPagination();
        }

        public string GetFlowName()
        {
            // The "1" suffix separates the GetById flow from the GetAll flow, which has the same
            // GET method and the same resource.
            var flowName = $"[{EnumProcessor.GetDescription<RestMethod>(Method).ToUpper()}]{Resource}{(Crudtype == CrudOperationType.GetById ? "1" : string.Empty)}";

            return $"{flowName}.{FileType.API}";
        }

        public bool SupportsFilterSortPagination()
        {
            return Crudtype switch
            {
                CrudOperationType.GetById   => true,
                CrudOperationType.GetAll    => true,
                CrudOperationType.Post      => false,
                _                           => false
            };
        }

        public void EnableSortFilterPagination()
        {
            EnableSort = EnablePagination = EnableFilter = Method == RestMethod.Get;
        }

        /// <summary>
        /// Returns true only when the chosen key is one of the table's primary key columns; Post,
        /// or a missing key, always gives false.
        /// </summary>
        public bool IsKeyUnique()
        {
            if (Crudtype == CrudOperationType.Post)
            {
                return false;
            }
            
            var columnName = KeyColumn?.Name;

            if (string.IsNullOrWhiteSpace(columnName))
            {
                return false;
            }

            return Table.PrimaryKeyColumns.Any(col => col.Name == columnName);
        }
    }
}
