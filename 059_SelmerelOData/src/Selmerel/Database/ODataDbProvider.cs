/*
 * Registers the OData provider's capabilities and answers catalog and description requests for it.
 * Table lists are read by opening a connection and asking its metadata, and the detail text is
 * built from the user, server and service. GetUriString runs an AQL query against a built-in test
 * service and returns the query URI its reader produced.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.OData.Ado;
using Selmerel.Oql;
using Selmerel.Oql.Ado;

namespace Selmerel.Database
{
    public class ODataDbProvider : AqlDbProvider
    {
        public ODataDbProvider(IDbProviderDriver driver) : base(driver)
        {
            // Queries run as OQL directly, without parameters, sequences, table renames,
            // destinations or reverse engineering.
            SupportsHierarchicalQuery = true;
            RunsOqlDirectly = true;
            SupportsParameterizedQuery = false;
            SupportsTableRename = false;
            _ProviderType = DataProviderType.OData;
            AqlProperties = BuildAqlProperties();
            SupportsSequence = false;
            SupportsDestination = false;
            SupportsReverseEngineering = false;
        }

        public string LicenseCode => "OData";

        private AqlProperties BuildAqlProperties()
        {
            // Allows no expressions in select, group by or order by, and no group by at all; names
            // are enclosed, and child references are allowed in select and where.
            return new AqlProperties
                       {                           
                           
                           ExpressionsInSelect = false,
                           ExpressionsInGroupBy = false,
                           ExpressionsInOrderBy = false,
                           EnclosedNames = true,
                           ChildrenInSelect = true,
                           ChildrenInWhere = true,
                           SupportsGroupBy = false
                       };
        }

        protected override TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo, TableObjectTypes objectTypes, string schemaName)
        {
            using(var connection = dbInfo.CreateAndOpenConnection())
            {
                var list = new TableInfoList();
                var aqlConnection = (IAqlConnection)connection;
                // A null tableInfo or a null FullName lists every table whose TableType is set in
                // objectTypes; otherwise only the named table is returned, and a missing one
                // throws from GetTable.
                if(tableInfo?.FullName == null)
                {
                    var tables = aqlConnection.GetAllTables().Where(item => objectTypes.HasFlag(item.TableType));
                    foreach(var table in tables)
                    {
                        list.Add(new TableInfo(table));
                    }
                }
                else
                {
                    list.Add(new TableInfo(aqlConnection.GetTable(tableInfo)));
                }
                return list;
            }
        }
        
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            // With user "u", server "s" and service "svc" this gives "OData : UserId=u Server=s,
            // Service=svc"; an empty server drops that part.
            var builder = $"OData : UserId={info.User}";
            if(!string.IsNullOrEmpty(info.Server))
            {
                builder += $" Server={info.Server}";
            }
            if (!string.IsNullOrEmpty(info.ServiceName))
            {
                builder += $", Service={info.ServiceName}";
            }
            return builder;
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
            base.VerifyDatabaseInfo(info, CheckForDatabase);
            // The service name is required in addition to the base checks.
            if(string.IsNullOrEmpty(info.ServiceName))
            {
                throw new DbProviderException(Messages.DatabaseServiceUriMustBeProvided.Text);
            }
        }

        private DatabaseInfo GetTestDbInfo()
        {
            return new DatabaseInfo { Server = ODataConnection.TestServer, ServiceName = ODataConnection.TestService };
        }
        
        public string GetUriString(string aql)
        {
            try
            {
                // Opening the connection loads the test service's metadata, so the test service
                // must be reachable for this to work.
                using(var connection = CreateAndOpenConnection(GetTestDbInfo())) 
                using(var command = CreateCommand(aql, connection))
                using (var reader = (ODataDataReader) ExecuteReader(command, connection))
                    return reader.QueryUri;
            }
            catch (DbProviderException) { throw; }
        }
    }
}
