/*
 * Reads and writes rows of the DeploymentVersion table. Reads build SQL text from Oql query
 * objects and run it either on a caller's connection or on one opened here. GetAllItems returns
 * every row ordered by Id. LoadDeploymentVersions returns only the Version strings for one
 * namespace, newest Id first. SaveDeploymentVersion first calls Initlialize to build a
 * parameterized insert into the shared _Command field, then runs that one command once per item,
 * each time on a newly opened connection.
 */
namespace Selmerel.Transfer
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using Core;
    using Oql;
    public class DeploymentVersionPersister : DbPersisterWithParams<DeploymentVersion>
    {
        /// <summary>
        /// Insert command that Initlialize prepares without a connection and every write of a save
        /// then reuses; its parameter values are overwritten for each item.
        /// </summary>
        private IDbCommand _Command;
        private readonly SqlTable _TableInfo;
        IServerComponentHost Host;
        public DeploymentVersionPersister(IServerComponentHost host)
            : base(host.DbInfo, false, false, true)
        {
            // The table name is resolved against the schema and database from DbInfo; both query
            // builders and the insert read its TableInfo.
            _TableInfo = new SqlTable("DeploymentVersion", DbInfo.TableSchema, DbInfo.Database);
            Host = host;

        }

        public IEnumerable<DeploymentVersion> GetAllItems(IDbConnection dbConnection = null)
        {
            // With no connection passed, a new Transfer connection is opened and disposed on return;
            // a caller's connection is left open.
            using IDbConnection ownedConnection = dbConnection == null ? Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.Transfer) : null;

            IDbConnection connection = dbConnection ?? ownedConnection;

            var namespaceVersions = new List<DeploymentVersion>();
            var queryText = BuildQueryText();

            using (var command = DbInfo.GetProvider().CreateCommand(queryText, connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL Namespace or Version column arrives as DBNull, whose ToString
                        // yields an empty string, so these properties get an empty string rather
                        // than null.
                        var nv = new DeploymentVersion
                        {
                            #region Assignment From QueryResult
                            ResourceCatalogArtifactId = Convert.ToInt32(reader["ResourceCatalogArtifactId"]),
                            Namespace = reader["Namespace"]?.ToString(),
                            Version = reader["Version"]?.ToString()
                            #endregion
                        };
                        namespaceVersions.Add(nv);
                    }

                    return namespaceVersions;
                }
            }
        }

        private string BuildQueryText()
        {
            var query = new SqlQuery();
            var selectStatement = new SqlSelect();

            // SELECT * sorted ascending by Id; GetAllItems reads the columns by name, so their
            // order in the table does not matter.
            selectStatement.AddStar();

            var orderBy = new SqlOrderBy();
            orderBy.AddColumn("Id");

            query.Select = selectStatement;
            query.From = new SqlFrom(_TableInfo.TableInfo);
            query.OrderBy = orderBy;

            return SqlDomBuilder.GenerateSqlText(query);
        }

        public IEnumerable<string> LoadDeploymentVersions(string namespaceName,
            IDbConnection connection, IDbTransaction transaction = null)
        {
            var namespaceVersions = new List<string>();
            var queryText = BuildQueryText(namespaceName);

            // The command and reader are disposed here, so the caller's connection is free for
            // further commands.
            using var command = DbInfo.GetProvider().CreateCommand(queryText, connection, transaction);

            // Only failures while executing or reading are wrapped; the TransferException keeps
            // the message but not the original exception or its stack.
            try
            {
                using var reader = command.ExecuteReader();

                while (reader.Read())
                {
                    namespaceVersions.Add(reader.GetString(0));
                }
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message);
            }

            return namespaceVersions;
        }

        private string BuildQueryText(string namespaceName)
        {
            var query = new SqlQuery();
            var selectStatement = new SqlSelect();

            selectStatement.AddColumn("Version");

            var where = new SqlWhere();
            where.AddBinaryExpression(new SqlColumn("Namespace"), namespaceName, SqlBinaryOperatorType.Equal);

            var orderBy = new SqlOrderBy();
            // Sorting Id descending puts the most recently inserted version for the namespace
            // first.
            orderBy.AddColumn("Id", desc: true);

            query.Select = selectStatement;
            query.From = new SqlFrom(_TableInfo.TableInfo);
            query.Where = where;
            query.OrderBy = orderBy;

            return SqlDomBuilder.GenerateSqlText(query);
        }

        public void SaveDeploymentVersion(DeploymentVersion[] namespaceVersions)
        {
            Initlialize();

            // Each array element is written separately, in order, by the command just prepared.
            namespaceVersions.ForEach(WriteItem);
        }

        void Initlialize()
        {
            var insert = new SqlInsert(_TableInfo.TableInfo.Name);
            // The columns are the public instance properties declared on DeploymentVersion itself,
            // and each parameter takes its property's name; SetParameters relies on those names to
            // fill in the values.
            var piArray = GetPropertiesInfo();

            piArray.ForEach(x => insert.AddSetWithParam(x.Name));
            var sql = DbInfo.CreateSqlCodeGenerator(insert).GenerateSql();

            //no connection here because we will assign it later
            //otherwise the connection would be stale
            _Command = Provider.CreateCommand(sql);

            piArray.ForEach(x => Provider.AddParameterType(_Command, x.Name, x.PropertyType.GetCoreDbType()));
        }

        PropertyInfo[] GetPropertiesInfo()
        {
            return typeof(DeploymentVersion).GetProperties(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance);
        }

        void WriteItem(DeploymentVersion item)
        {
            var cmd = _Command;
            // If no command has been prepared, nothing is written and no error is raised.
            if (cmd == null)
                return;

            // Each item gets a new WriteWait connection, which is disposed after its insert runs.
            using var cnn = Host.CreateAndOpenConnection(HostConnectionUsage.WriteWait);

            SetParameters(cmd, item);

            //set connection, otherwise the command uses the null connection from
            //when it was initialized in Initialize()
            cmd.Connection = cnn;

            Provider.ExecuteNonQuery(cmd);
        }

        void SetParameters(IDbCommand command, DeploymentVersion item)
        {
            var piArray = GetPropertiesInfo();

            piArray.ForEach(x => Provider.SetParameterValue(command, x.Name, x.GetValue(item)));
        }
    }
}
