/*
 * Presents the data-model backend to the generic database layer. The constructor sets capability
 * flags: queries can run, but DDL, DML, non-queries and transactions are not offered. The class
 * quotes names in brackets, formats date literals, and maps server schema rows onto TableInfo and
 * TableColumn, adding the data-model attributes. Connections it creates are AdmConnection objects
 * with the DatabaseInfo attached. Model, cache and validation calls cast the connection to
 * AdmConnection and call its server proxy directly. Metadata and validation open a connection for
 * each call and dispose it once the call has returned its result.
 */
using Adm.Ado.Net;
using Selmerel.Core;
using Selmerel.DataModel;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;

namespace Selmerel.Database
{
    public class AdmDbProvider : DbProviderBase, ISupportsCaching, IAdmDbProvider, ISupportsInternalDataModel
    {
        public AdmDbProvider(IDbProviderDriver driver) : base(driver)
        {
            // The flags describe what callers can expect from this provider. For example,
            // SupportsNonQuery is false, and AdmCommand.ExecuteNonQuery always throws.
            SupportsDdl = false;
            SupportsSynchronization = true;
            SupportsBulkInsert = true;
            SupportsArrayInsert = false;
            _ProviderType = DataProviderType.Adm;
            Name = "Selmerel Data Model";

            SupportsDdl = false;
            SupportsDml = false;
            SupportsIndexes = false;
            SupportsNonQuery = false;
            SupportsTransactions = false;
            SupportsParallelWrites = false;
            SupportsParameterizedQuery = false;
            NeedsDatabaseForConnection = false;
            SupportsTruncate = false;
            SupportsFiltering = true;
            SupportsExternalId = false;
            SupportsForeigKey = false;
            SupportsUpdateableField = true;
            SupportsCalculatedField = true;
            // Queries are passed to the server as written, not converted to SQL first.
            RunsOqlDirectly = true;
            SupportsDatabaseList = true;
            SupportsReverseEngineering = false;
            SupportsRepository = false;
            SupportsHierarchicalQuery = true;
            SupportsSequence = false;
            SupportsDestination = false;
        }

        /// <summary>
        /// default(int) is 0, so no default port is offered.
        /// </summary>
        public override int DefaultPort => default(int);

        public override int MaxColumnNameLength => 128;

        public override int MaxTableNameLength => 128;

        public override bool SupportsSequenceObjects => false;

        public override bool SupportsSystemGeneratedKeys => true;

        public string LicenseCode => "Adm";

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            // The generator receives this provider and the optional database info.
            return new SqlCodeGeneratorAdm(sql , this , dbInfo);
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            return string.Empty;  //Data model does not have a SQL based Query language / syntax.
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            // The server name is appended with no separator, then the database follows after ", ".
            // With Server "srv" and Database "Sales", the result is the Adm text plus "srv" plus
            // ", " and the formatted virtual-database text for "Sales".
            var normalCase = string.Format(Strings.Adm);
            if (!string.IsNullOrWhiteSpace(info?.Server))
                normalCase += info.Server;
            if (!string.IsNullOrEmpty(info?.Database))
            {
                normalCase = normalCase + ", " + string.Format(Strings.VirtualDatabaseP0, info.Database);
            }
            return normalCase;
        }

        public override StringCollection GetDatabases(DatabaseInfo dbInfo)
        {
            // Changes the caller's DatabaseInfo: the database is cleared so the listing is not
            // limited to one model. The user is taken from the current user context and is null
            // when there is none, in which case AdmConnection.GetDatabases falls back to "admin".
            dbInfo.Database = string.Empty;

            dbInfo.User = JaldaLinContext.UserContext?.Name;

            return base.GetDatabases(dbInfo);
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info, bool CheckForDatabase)
        {
            if (string.IsNullOrEmpty(info.Server))
            {
                throw new DbProviderException(Messages.ServerNotSelected.Text);
            }
            // A data model is required only when CheckForDatabase is true; a server is always
            // required.
            if (string.IsNullOrEmpty(info.Database) & CheckForDatabase)
            {
                throw new DbProviderException(Messages.DataModelNotSelected.Text);
            }
        }

        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info,
            TableInfo tableInfo)
        {
            // Restrictions follow the order schema, table, column. AdmConnection.GetColumns reads
            // only the table name at index 1 and throws if it is blank.
            return new[]
            {
                tableInfo.Schema,
                tableInfo.Name,
                null
            };
        }

        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            throw new NotImplementedException();
        }

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
        {
            throw new NotImplementedException();
        }

        public override string BuildColumnName(string columnName)
        {
            // The column name is wrapped as it is: "Amount" becomes "[Amount]". The schema is
            // never included in the name produced.
            return "[" + columnName + "]";
        }

        public override string BuildTableName(string schema , string tableName)
        {
            return "[" + tableName + "]";
        }

        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            // Gives "[Orders].[Amount]" for table "Orders" and column "Amount"; the database info
            // and schema are not used.
            return "[" + tableName + "].[" + columnName + "]";
        }

        public override string BuildTableName(TableInfo info)
        {
            var tableName = info.Name;
            return "[" + tableName + "]";
        }

        public override string BuildColumnName(string tableName, string columnName)
        {
            return "[" + columnName + "]";
        }

        public override string BuildTableName(string tableName)
        {
            return "[" + tableName + "]";
        }

        public override string BuildFullColumnName(string schema, string tableName, string columnName)
        {
            return "[" + tableName + "].[" + columnName + "]";
        }

        /// <summary>
        /// The empty body accepts any object name.
        /// </summary>
        protected override void VerifyObjectName(VerificationContext context, string name, string objectType)
        {
            
        }

        protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
        {
            var tableInfo = base.CreateTableInfoFromSchemaRow(row, dbInfo, connection);

            // The data-model entity type comes from the schema row as text. It is applied only
            // when it is non-blank and parses as a DataModelEntityType; otherwise the base value
            // is kept.
            string DataModelEntityType = row["ENTITY_TYPE"].ToString();

            DataModelEntityType DataModelEntity;
            if (!string.IsNullOrWhiteSpace(DataModelEntityType) && Enum.TryParse(DataModelEntityType, out DataModelEntity))
            {
                tableInfo.DataModelEntityType = DataModelEntity;
            }

            string DimensionTypeString = row["DIMENSION_TYPE"].ToString();

            DimensionType DimensionType;
            if (!string.IsNullOrWhiteSpace(DataModelEntityType) && Enum.TryParse(DimensionTypeString, out DimensionType))
            {
                tableInfo.DimensionType = DimensionType;
            }

            return tableInfo;
        }

        public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            // Not supported by Selmerel data model.
        }


        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            // The instant is written in round-trip ("o") format after conversion to universal time
            // and wrapped in single quotes.
            return "\'" + dateTime.ToUniversalTimeWithMinMaxCheck().ToString("o") + "\'";
        }

        public override string GetDateString(DateTime dateTime)
        {
            // Date-only text, with no quotes, unlike GetDateTimeString.
            return dateTime.ToUniversalTimeWithMinMaxCheck().ToString("yyyy-MM-dd");
        }

        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
        {
            var column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);

            // The flags compare the text of the cell with "True", which is how a boolean cell
            // prints. Any other value, including DBNull (which prints as empty), leaves the base
            // value unchanged.
            if (row["PRIMARY_KEY"].ToString() == "True")
                column.IsPrimaryKey = true;

            if (row["IS_NULLABLE"].ToString() == "True")
                column.AllowsNull = true;

            if (row["AUTO_NUMBER"].ToString() == "True")
                column.IsSystemGenerated = true;

            // The dimension field type and the fact field type are set only when their text is
            // non-blank and parses into the enum.
            string DimensionScdType = row["DIM_FIELD_TYPE"].ToString();

            ScdFieldType DimensionFieldType;
            if (!string.IsNullOrWhiteSpace(DimensionScdType) && Enum.TryParse(DimensionScdType, out DimensionFieldType))
            {
                column.ScdFieldType = DimensionFieldType;
            }

            string FactFieldTypeString = row["FACT_FIELD_TYPE"].ToString();

            FactFieldType FactFieldType;
            if (!string.IsNullOrWhiteSpace(FactFieldTypeString) && Enum.TryParse(FactFieldTypeString, out FactFieldType))
            {
                column.FactFieldType = FactFieldType;
            }

            var CustomProperties = row["CUSTOM_PROPERTIES"]?.ToString();

            if (CustomProperties != null)
            {
                // The CUSTOM_PROPERTIES text is read as XML into a DbColumnCustomProperties
                // object.
                column.CustomProperties = (DbColumnCustomProperties)XmlConverter.XmlToClassObject(CustomProperties, typeof(DbColumnCustomProperties));
            }

            // The length is copied only when the maximum character size is present. The precision
            // is copied only when it is non-zero.
            if (!Convert.IsDBNull(row[MaxCharacterSizeColumnName]))
                column.Length = Convert.ToInt64(row[MaxCharacterSizeColumnName]);

            if (Convert.ToInt32(row[NumericPrecisionColumnName]) != 0)
                column.DecimalLength = Convert.ToInt32(row[NumericPrecisionColumnName]);

            // The default value is taken from the database default that the base set.
            column.DefaultValue = column.DBDefaultValue;

            return column;
        }

        public override IDbConnection CreateConnection(DatabaseInfo dbinfo)
        {
            // The cast assumes the driver creates an AdmConnection. DbInfo is attached so that
            // GetDatabases can read the user from it.
            var conn = (AdmConnection)base.CreateConnection(dbinfo);
            conn.DbInfo = dbinfo;
            return conn;
        }

        public IDataModel GetModel(DbConnection connection)
        {
            // Only the DatabaseInfo overload below builds a model.
            throw new NotImplementedException();
        }

        public AdmDbMetadata GetAdmDbMetadata(DatabaseInfo dbInfo, bool addDocument)
        {
            try
            {
                // The connection is opened for this one call and disposed after the metadata has
                // been returned.
                using (var connection = (AdmConnection) CreateAndOpenConnection(dbInfo))
                {
                    return connection.Server.GetDbMetadata(dbInfo.Database);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including an AdmException from Open, is rethrown as
                // DbProviderException with the same message.
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets an Selmerel's data model meta-data information based on a specified Selmerel Data model.
        /// 
        /// The function returns a <see cref="DbDataModel"/> which represents the Selmerel Data Model.
        /// </summary>
        /// <returns>The data model.</returns>
        /// <param name="dbInfo">Dbinfo.</param>
        public IDataModel GetModel(DatabaseInfo dbInfo)
        {
            try
            {
                // Only the database info and tables of the metadata are needed to build the model.
                var metaData = GetAdmDbMetadata(dbInfo, false);

                // GetAdmDbMetadata already wraps its failures, so a metadata error is wrapped a
                // second time here.
                var dataModel = DbDataModel.Build(metaData.DatamodelDbInfo, metaData.Tables);

                return dataModel; 
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The model info comes from the client's model cache, which fetches it over an ADM
        /// connection and keeps it until the server reports a newer copy.
        /// </summary>
        public IDataModelInfo GetDataModelInfo(DatabaseInfo dbInfo)
        {
            return JaldaLinContext.Client.AdmClientModelCache.GetModelInfo(dbInfo);
        }

        /// <summary>
        /// A connection is opened only to start the validation on the server; the returned handle
        /// names the validation's trace session.
        /// </summary>
        public long StartDataValidation(DatabaseInfo dbInfo, object validationOptions)
        {
            try
            {
                // The connection is disposed as soon as StartDataValidation returns its handle.
                using (var connection = (AdmConnection) CreateAndOpenConnection(dbInfo))
                {
                    return connection.Server.StartDataValidation(dbInfo.Database, validationOptions);
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public void RepopulateCache(IDbConnection connection, string databaseName, string entityName)
        {
            try
            {
                // Uses the caller's connection, which must be an open AdmConnection, and does not
                // dispose it. Errors are wrapped as AdmException, not DbProviderException.
                var admConnection = (AdmConnection)connection;
                admConnection.Server.RepopulateCache(databaseName, entityName);
            }
            catch (Exception ex)
            {
                throw new AdmException(ex.Message, ex);
            }
        }

        public EntityCacheInfo GetCacheInfo(IDbConnection connection, string databaseName, string entityName)
        {
            // Unlike RepopulateCache, the cache-info calls let server exceptions pass through
            // unwrapped.
            var admConnection = (AdmConnection) connection;
            return admConnection.Server.GetCacheInfo(databaseName, entityName);
        }

        public EntityCacheInfoDetailed GetCacheInfoDetailed(IDbConnection connection, string databaseName,
            string entityName)
        {
            var admConnection = (AdmConnection) connection;
            return admConnection.Server.GetCacheInfoDetailed(databaseName, entityName);
        }

        public EntityCacheInfo[] GetCacheInfos(IDbConnection connection, string databaseName)
        {
            var admConnection = (AdmConnection) connection;
            return admConnection.Server.GetCacheInfos(databaseName);
        }

        /// <summary>
        /// This overload performs no checks; only the overload with the CheckForDatabase flag
        /// checks the server and data model.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
        }
    }
}
