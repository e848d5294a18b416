using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database.Salesforce.Legacy;
using Selmerel.Salesforce.WebReference;
using Selmerel.Localization;
using Salesforce.Ado.Net.Legacy;


namespace Selmerel.Database.Salesforce.Legacy
{
    public class SalesforceDbProviderLegacy : DbProviderBase, ISupportsInternalDataModel
    {
        private readonly Dictionary<string, NamedObjectList<Table>> _Cached =
            new Dictionary<string, NamedObjectList<Table>>();

        private readonly Dictionary<string, Dictionary<string, DateTime>> _LastCached =
            new Dictionary<string, Dictionary<string, DateTime>>();

        private readonly object _Locker = new object();

        private static readonly DbDataTypeList DataTypes = new DbDataTypeList();

        public SalesforceDbProviderLegacy(IDbProviderDriver driver) : base(driver)
        {
            Name = "Salesforce";
            SupportsDdl = false;
            SupportsSynchronization = false;
            SupportsBulkInsert = true;
            SupportsArrayInsert = true;
            SupportsArrayInsertBatchSize = false;
            _ProviderType = DataProviderType.Salesforce;
            //Capabilities for Salesforce
            SupportsDdl = false;
            SupportsDml = false;
            SupportsIndexes = false;
            SupportsNonQuery = false;
            SupportsTransactions = false;
            SupportsParallelWrites = true;
            SupportsParameterizedQuery = false;
            NeedsDatabaseForConnection = false;
            SupportsTruncate = false;
            SupportsFiltering = true;
            SupportsExternalId = true;
            SupportsForeigKey = true;
            SupportsUpdateableField = true;
            SupportsCalculatedField = true;
            RunsOqlDirectly = true;
            SupportsUpsert = true;
        }
        public override int DefaultPort =>  0;
        public override int MaxColumnNameLength => 32;
        public override int MaxTableNameLength => 32;
        public override bool SupportsSequenceObjects => false;
        public override bool SupportsSystemGeneratedKeys => false;

        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
            string table = null, string column = null)
        {
            return null;
        }

        public string LicenseCode => "SalesforceLegacy";

        public IDataModel GetModel(DbConnection connection) => 
            ((SfConnection) connection).DataModelContext.Model;

        public IDataModel GetModel(DatabaseInfo dbInfo)
        {
            using (DbConnection connection = (DbConnection) CreateAndOpenConnection(dbInfo))
                return GetModel(connection);
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            return string.Empty;
        }
        private void BuildDefaultTypeSpecs()
        {
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Integer,
                DatabaseTypeName = fieldType.@int.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Real,
                DatabaseTypeName = fieldType.@double.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Real,
                DatabaseTypeName = fieldType.@double.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.DateParsed,
                DatabaseTypeName = fieldType.datetime.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Boolean,
                DatabaseTypeName = fieldType.boolean.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.String,
                DatabaseTypeName = fieldType.@string.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Date,
                DatabaseTypeName = fieldType.datetime.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Compressed,
                DatabaseTypeName = fieldType.base64.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Any,
                DatabaseTypeName = fieldType.base64.ToString()
            });
            DataTypes.DefaultDbTypes.Add(new DbTypeSpec
            {
                DataType = DataType.Any,
                DatabaseTypeName = fieldType.base64.ToString()
            });
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            string text = $"Salesforce : UserId={info.User}";
            if (!string.IsNullOrEmpty(info.WebProxy))
                text += $" WebProxy={info.WebProxy}";
            if (info.RetrieveDeleted)
                text += " Retrieve Deleted";
            return text;
        }

        public override string BuildColumnName(string columnName)
        {
            return columnName;
        }

        public override string BuildTableName(string schema, string tableName)
        {
            return tableName;
        }

        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            return string.Format("{0}.{1}", tableName, columnName);
        }

        public override string BuildTableName(TableInfo info)
        {
            return info.Name;
        }

        public override string BuildColumnName(string tableName, string columnName)
        {
            return columnName;
        }

        public override string BuildTableName(string tableName)
        {
            return tableName;
        }

        public override string BuildFullColumnName(string schema, string tableName, string columnName)
        {
            return string.Format("{0}.{1}", tableName, columnName);
        }


        public RowResult[] Insert(sObject[] objects, SfConnection connection)
        {
            try
            {
                if (objects.Length == 0)
                {
                    return new RowResult[]{};
                }
                SaveResult[] saveResults = connection.Server.create(objects);
                return BuildRowStatus(saveResults, RowResult.DbAction.Insert);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public RowResult[] Update(sObject[] objects, SfConnection connection)
        {
            try
            {
                if (objects.Length == 0)
                {
                    return new RowResult[] { };
                }
                var saveResults = connection.Server.update(objects);
                return BuildRowStatus(saveResults, RowResult.DbAction.Update);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public RowResult[] Upsert(string externalIdField, sObject[] objects, SfConnection connection)
        {
            try
            {
                if (objects.Length == 0)
                {
                    return new RowResult[]{};
                }
                var upsertResults = connection.Server.upsert(externalIdField, objects);
                return BuildRowStatus(upsertResults);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        private RowResult[] BuildRowStatus(UpsertResult[] upsertResult)
        {
            var rowResults = new RowResult[upsertResult.Length];
            for (var i = 0; i < upsertResult.Length; i++)
            {
                var rowResult = rowResults[i] = new RowResult();
                SetStatus(rowResult, upsertResult[i]);
            }
            return rowResults;
        }

        private void SetStatus(RowResult result, UpsertResult upsertResult)
        {
            if (!upsertResult.success)
            {
                // error
                result.Status = RowStatus.Failed;
                SetErrors(result, upsertResult.errors);
            }
            else
            {
                result.Action = upsertResult.created ? RowResult.DbAction.Insert : RowResult.DbAction.Update;
                result.Id = upsertResult.id;
            }
        }

        public RowResult[] Delete(string[] ids, SfConnection connection)
        {
            try
            {
                if (ids.Length == 0)
                {
                    return new RowResult[] { };
                }
                var deleteResults = connection.Server.delete(ids);
                return BuildRowStatus(deleteResults);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        private RowResult[] BuildRowStatus(DeleteResult[] deleteResults)
        {
            var rowResults = new RowResult[deleteResults.Length];
            for (var i = 0; i < deleteResults.Length; i++)
            {
                var rowResult = rowResults[i] = new RowResult();
                var deleteResult = deleteResults[i];
                SetStatus(rowResult, deleteResult);
            }
            return rowResults;
        }

        private void SetStatus(RowResult result, DeleteResult deleteResult)
        {
            result.Status = !deleteResult.success
                ? RowStatus.Failed : RowStatus.OK;

            result.Action = RowResult.DbAction.Delete;

            SetErrors(result, deleteResult.errors);
        }

        private RowResult[] BuildRowStatus(SaveResult[] saveResults, RowResult.DbAction action)
        {
            var rowResults = new RowResult[saveResults.Length];
            for (var i = 0; i < saveResults.Length; i++)
            {
                var rowResult = rowResults[i] = new RowResult();
                var saveResult = saveResults[i];
                SetStatus(rowResult, saveResult);
                rowResult.Action = action;
            }
            return rowResults;
        }

        private void SetStatus(RowResult result, SaveResult saveResult)
        {
            if (saveResult.success)
            {
                result.Id = saveResult.id;
            }
            else
            {
                result.Status = RowStatus.Failed;
                SetErrors(result, saveResult.errors);
            }
        }

        private void SetErrors(RowResult result, Error[] errors)
        {
            result.Status = RowStatus.OK;
            if (errors == null || errors.Length == 0)
            {
                return;
            }
            result.Errors = new List<ErrorDetail>();
            for (var i = 0; i < errors.Length; i++)
            {
                var error = errors[i];
                var errorDetail = new ErrorDetail(error.statusCode.ToString(), error.message, error.fields);
                result.Errors.Add(errorDetail);
                result.Status = RowStatus.Failed;
            }
        }
        protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
        {
            return new TableInfo(Convert.ToString(row["TABLE_NAME"]))
            {
                IsQueryable = Convert.ToBoolean(row["IS_READABLE"]),
                IsUpdateable = Convert.ToBoolean(row["IS_WRITEABLE"])
            };
        }
        public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
        {
            // no primary keys on Salesforce objects
        }

        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
        {
            var tableColumn = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);
            if (row["PRIMARY_KEY"] != null && Convert.ToBoolean(row["PRIMARY_KEY"]))
            {
                tableColumn.IsPrimaryKey = true;
            }
            tableColumn.IsExternalId = Convert.ToBoolean(row["EXTERNAL_ID"]);
            tableColumn.Description = row["LABEL"] == null ? null : Convert.ToString(row["LABEL"]);
            tableColumn.IsCalculated = Convert.ToBoolean(row["CALCULATED"]);
            tableColumn.IsFilterable = Convert.ToBoolean(row["FILTERABLE"]);
            tableColumn.IsCreateable = Convert.ToBoolean(row["CREATEABLE"]);
            tableColumn.IsUpdateable = Convert.ToBoolean(row["UPDATEABLE"]);
            return tableColumn;
        }

        // cache the table schemas to improve performance as GetTableSchema call is really
        // expensive with Salesforce
        protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection,
            DatabaseInfo dbInfo, bool isView)
        {
            // add cache entry for the connection string if it does not exist
            lock (_Locker)
            {
                if (!_Cached.ContainsKey(connection.ConnectionString))
                {
                    _Cached[connection.ConnectionString] = new NamedObjectList<Table>();
                    _LastCached[connection.ConnectionString] = new Dictionary<string, DateTime>();
                }

                // check if table schema exists in cache for the given connection string,
                // if it does, use the saved schema
                if (_Cached[connection.ConnectionString].Contains(tableInfo.Name) &&
                    !CacheNeedsUpdate(connection.ConnectionString, (SfConnection)connection, tableInfo.Name))
                {
                    return _Cached[connection.ConnectionString][tableInfo.Name];
                }
                var schema = base.GetTableSchema(tableInfo, connection, dbInfo, isView);
                _Cached[connection.ConnectionString][tableInfo.Name] = schema;
                _LastCached[connection.ConnectionString][tableInfo.Name] = DateTime.Now;
                return schema;
            }
        }

        private bool CacheNeedsUpdate(string connectionString, SfConnection connection, string tableName)
        {
            // if cache refresh interval is set to zero, then schema
            // will be retrieved from cache, and will not be updated unless the driver is released
            // to allow configurable cache time expiration
            if (connection.CacheRefreshInterval == 0)
            {
                return false;
            }
            if (_LastCached.ContainsKey(connectionString) && _LastCached[connectionString].ContainsKey(tableName))
            {
                var lastCached = _LastCached[connectionString][tableName];
                return lastCached.AddSeconds(connection.CacheRefreshInterval) <  DateTime.Now;
            }
            return false;
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            return dateTime.ToUniversalTimeWithMinMaxCheck().ToString("o");
        }

        public override string GetDateString(DateTime dateTime)
        {
            return dateTime.ToUniversalTimeWithMinMaxCheck().ToString("yyyy-MM-dd");
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if(String.IsNullOrWhiteSpace(info.User))
            {
                throw new CPException(Localizable.Messages.UserNameIsNotProvided.Text);
            }
        }
    }

    public class ErrorDetail
    {
        public string Code;
        public string Message;
        public string[] Fields;

        public ErrorDetail()
        { }

        public ErrorDetail(string code, string message, string[] fields)
        {
            Code = code;
            Message = message;
            Fields = fields;
        }
    }

    public class RowResult
    {
        // Action
        public enum DbAction : int
        {
            Insert,
            Update,
            Delete,
        };

        public static readonly RowResult Success = new RowResult();

        public DbAction Action;   // DbAction
        public string ErrorField;

        public List<ErrorDetail> Errors;
        public string Id;   // ID
        public RowStatus Status; // Such as "Success"
    }
}

namespace Selmerel.Salesforce.WebReference
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UnexpectedErrorFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidIdFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidNewPasswordFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidQueryLocatorFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LoginFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ApiQueryFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MalformedSearchFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MalformedQueryFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidSObjectFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidFieldFault))]
    public class ApiFault
    {
        
        private ExceptionCode exceptionCodeField;
        
        private string exceptionMessageField;
        
        private ExtendedErrorDetails[] extendedErrorDetailsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ExceptionCode exceptionCode
        {
            get
            {
                return this.exceptionCodeField;
            }
            set
            {
                this.exceptionCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string exceptionMessage
        {
            get
            {
                return this.exceptionMessageField;
            }
            set
            {
                this.exceptionMessageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("extendedErrorDetails", IsNullable=true, Order=2)]
        public ExtendedErrorDetails[] extendedErrorDetails
        {
            get
            {
                return this.extendedErrorDetailsField;
            }
            set
            {
                this.extendedErrorDetailsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:partner.soap.sforce.com")]
    public class ExtendedErrorDetails
    {
        
        private string extendedErrorCodeField;
        
        private System.Xml.XmlElement[] anyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string extendedErrorCode
        {
            get
            {
                return this.extendedErrorCodeField;
            }
            set
            {
                this.extendedErrorCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Namespace="urn:partner.soap.sforce.com", Order=1)]
        public System.Xml.XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:partner.soap.sforce.com")]
    public class GetUserInfoResult
    {
        
        private bool accessibilityModeField;
        
        private string currencySymbolField;
        
        private int orgAttachmentFileSizeLimitField;
        
        private string orgDefaultCurrencyIsoCodeField;
        
        private string orgDefaultCurrencyLocaleField;
        
        private bool orgDisallowHtmlAttachmentsField;
        
        private bool orgHasPersonAccountsField;
        
        private string organizationIdField;
        
        private bool organizationMultiCurrencyField;
        
        private string organizationNameField;
        
        private string profileIdField;
        
        private string roleIdField;
        
        private int sessionSecondsValidField;
        
        private string userDefaultCurrencyIsoCodeField;
        
        private string userEmailField;
        
        private string userFullNameField;
        
        private string userIdField;
        
        private string userLanguageField;
        
        private string userLocaleField;
        
        private string userNameField;
        
        private string userTimeZoneField;
        
        private string userTypeField;
        
        private string userUiSkinField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool accessibilityMode
        {
            get
            {
                return this.accessibilityModeField;
            }
            set
            {
                this.accessibilityModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string currencySymbol
        {
            get
            {
                return this.currencySymbolField;
            }
            set
            {
                this.currencySymbolField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int orgAttachmentFileSizeLimit
        {
            get
            {
                return this.orgAttachmentFileSizeLimitField;
            }
            set
            {
                this.orgAttachmentFileSizeLimitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string orgDefaultCurrencyIsoCode
        {
            get
            {
                return this.orgDefaultCurrencyIsoCodeField;
            }
            set
            {
                this.orgDefaultCurrencyIsoCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string orgDefaultCurrencyLocale
        {
            get
            {
                return this.orgDefaultCurrencyLocaleField;
            }
            set
            {
                this.orgDefaultCurrencyLocaleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool orgDisallowHtmlAttachments
        {
            get
            {
                return this.orgDisallowHtmlAttachmentsField;
            }
            set
            {
                this.orgDisallowHtmlAttachmentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool orgHasPersonAccounts
        {
            get
            {
                return this.orgHasPersonAccountsField;
            }
            set
            {
                this.orgHasPersonAccountsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string organizationId
        {
            get
            {
                return this.organizationIdField;
            }
            set
            {
                this.organizationIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool organizationMultiCurrency
        {
            get
            {
                return this.organizationMultiCurrencyField;
            }
            set
            {
                this.organizationMultiCurrencyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string organizationName
        {
            get
            {
                return this.organizationNameField;
            }
            set
            {
                this.organizationNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string profileId
        {
            get
            {
                return this.profileIdField;
            }
            set
            {
                this.profileIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public string roleId
        {
            get
            {
                return this.roleIdField;
            }
            set
            {
                this.roleIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public int sessionSecondsValid
        {
            get
            {
                return this.sessionSecondsValidField;
            }
            set
            {
                this.sessionSecondsValidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
        public string userDefaultCurrencyIsoCode
        {
            get
            {
                return this.userDefaultCurrencyIsoCodeField;
            }
            set
            {
                this.userDefaultCurrencyIsoCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string userEmail
        {
            get
            {
                return this.userEmailField;
            }
            set
            {
                this.userEmailField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string userFullName
        {
            get
            {
                return this.userFullNameField;
            }
            set
            {
                this.userFullNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string userId
        {
            get
            {
                return this.userIdField;
            }
            set
            {
                this.userIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string userLanguage
        {
            get
            {
                return this.userLanguageField;
            }
            set
            {
                this.userLanguageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string userLocale
        {
            get
            {
                return this.userLocaleField;
            }
            set
            {
                this.userLocaleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string userName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string userTimeZone
        {
            get
            {
                return this.userTimeZoneField;
            }
            set
            {
                this.userTimeZoneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string userType
        {
            get
            {
                return this.userTypeField;
            }
            set
            {
                this.userTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public string userUiSkin
        {
            get
            {
                return this.userUiSkinField;
            }
            set
            {
                this.userUiSkinField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:partner.soap.sforce.com")]
    public class LoginResult
    {
        
        private string metadataServerUrlField;
        
        private bool passwordExpiredField;
        
        private bool sandboxField;
        
        private string serverUrlField;
        
        private string sessionIdField;
        
        private string userIdField;
        
        private GetUserInfoResult userInfoField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string metadataServerUrl
        {
            get
            {
                return this.metadataServerUrlField;
            }
            set
            {
                this.metadataServerUrlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool passwordExpired
        {
            get
            {
                return this.passwordExpiredField;
            }
            set
            {
                this.passwordExpiredField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool sandbox
        {
            get
            {
                return this.sandboxField;
            }
            set
            {
                this.sandboxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public string serverUrl
        {
            get
            {
                return this.serverUrlField;
            }
            set
            {
                this.serverUrlField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=4)]
        public string sessionId
        {
            get
            {
                return this.sessionIdField;
            }
            set
            {
                this.sessionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=5)]
        public string userId
        {
            get
            {
                return this.userIdField;
            }
            set
            {
                this.userIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public GetUserInfoResult userInfo
        {
            get
            {
                return this.userInfoField;
            }
            set
            {
                this.userInfoField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    public class LoginFault : ApiFault
    {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    public class UnexpectedErrorFault : ApiFault
    {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    public class InvalidIdFault : ApiFault
    {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    public class InvalidNewPasswordFault : ApiFault
    {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    public class InvalidQueryLocatorFault : ApiFault
    {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:fault.partner.soap.sforce.com")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MalformedSearchFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MalformedQueryFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidSObjectFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidFieldFault))]
    public class ApiQueryFault : ApiFault
    {
        
        private int rowField;
        
        private int columnField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int row
        {
            get
            {
                return this.rowField;
            }
            set
            {
                this.rowField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int column
        {
            get
            {
                return this.columnField;
            }
            set
            {
                this.columnField = value;
            }
        }
    }
}
