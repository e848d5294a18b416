/*
 * Adapts an ADO.NET driver factory into a connection provider that supports none of the DDL, DML,
 * bulk, array or parallel write features. Connections are built from the driver's factory, with a
 * connection string taken from the database info. Column metadata is read with the connection's
 * "DataTypes" schema, which is cached in a field. That cached table is then used to map each
 * column's type code to a driver type name.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
    public partial class AdoDataProvider : OdbcDbProviderBase
    {
        /// <summary>
        /// Holds the "DataTypes" schema of the last connection whose columns were read, and stays
        /// null until PopulateColumnSchema runs.
        /// </summary>
        private DataTable _OleDbDataTypes;

        public AdoDataProvider(IDbProviderDriver driver) : base(driver)
        {
            _ProviderType = DataProviderType.Ado;
            Name = "AdoNet";
            SupportsDdl = false;
            SupportsDml = false;
            SupportsBulkInsert = false;
            SupportsArrayInsert = false;
            SupportsParallelWrites = false;
        }

        public string LicenseCode => "ADONET";

        /// <summary>
        /// The ADO.NET factory of the driver, which creates this provider's connections.
        /// </summary>
        private DbProviderFactory GetFactory() => Driver.Factory;

        public override IDbConnection CreateConnection(DatabaseInfo dbinfo)
        {
            if (dbinfo == null)
            {
                throw new DbProviderException(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text);
            }
            // The connection string is built before the factory is touched, so a failure here is
            // not wrapped by the catches below.
            string connString = GetConnectionString(dbinfo);

            try
            {
                // The connection is only created and configured here, not opened.
                DbConnection conn     = GetFactory().CreateConnection();
                conn.ConnectionString = connString;
                return conn;
            }
            catch (InvalidOperationException ioe)
            {
                throw new DbProviderException(ioe.Message, ioe);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        protected override void PopulateColumnSchema(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            try
            {
                // Loaded before the base call so that the types table is in place for the lookup
                // in AssignDbDataTypeName.
                _OleDbDataTypes = GetSchema(connection, "DataTypes");
                base.PopulateColumnSchema(dbInfo, connection, table);
            }
            catch (DbException ex)
            {
                throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.Name, ex.Message), ex);
            }
            catch (InvalidOperationException exSchema)
            {
                throw new DbProviderException( string.Format(Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.Name,exSchema.Message),exSchema);
            }
        }

        protected override void AssignDbDataTypeName(DataRow row, TableColumn column)
        {
            // With no cached types table, the base class assigns the name.
            if (_OleDbDataTypes == null)
            {
                base.AssignDbDataTypeName(row, column);
                return;
            }

            // This default is kept when the table has no ProviderDbType column or when no row
            // matches.
            column.DbDataTypeName = Driver.GetDbTypeName(200);
            if (!_OleDbDataTypes.Columns.Contains("ProviderDbType")) return;

            foreach (DataRow dataRow in _OleDbDataTypes.Rows)
            {
                // Matches on string form and the first match wins; for example, a column whose
                // Data_Type is 3 takes its name from the first types row whose ProviderDbType is
                // 3.
                if (dataRow["ProviderDbType"].ToString() == Convert.ToString(row["Data_Type"]) && dataRow["ProviderDbType"] != DBNull.Value)
                {
                    column.DbDataTypeName = Driver.GetDbTypeName(dataRow["ProviderDbType"]);
                    return;
                }
            }
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            return string.Format(Localizable.Strings.ADO_NETP0,info.ConnectionString);
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            // Null, empty and whitespace-only connection strings all fail.
            if (string.IsNullOrWhiteSpace(info.ConnectionString))
            {
                throw new CPException(Localizable.Messages.ConnectionStringIsNotProvided.Text);
            }
        }
    }
}
