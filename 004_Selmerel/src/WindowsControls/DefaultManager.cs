/*
 * Keeps per-user defaults (connections, file paths, delimiters, encodings, quote characters and
 * recent-item lists) in the user context under fixed string tags. Plain strings go through
 * Retrieve and DepositDefault, while DatabaseInfo and FilePath objects go through
 * SerializeAndDeposit and RetrieveAndDeserialize. The connection setters build a new DatabaseInfo
 * from the given one, clear its table fields with RemoveTableInfo, store that instance, and most
 * also add it to the ConnectionMru list as XML. RetrieveRecentDataSources reads that list back,
 * turns each XML entry into a DataSource and filters by provider type.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
    public class DefaultManager
    {
        /// <summary>
        /// Storage keys in the user context. The import and export connection tags are also
        /// prefixed with a provider type, so each provider gets its own entry.
        /// </summary>
        private const string _LastWindowConnection = "LastQueryWindowConnection";
        private const string _LastCopyTableConnection = "LastCopyTableConnection";
        private const string _LastImportConnection = "LastImportConnection";
        private const string _LastExportConnection = "LastExportConnection";
        private const string _LastExportPath = "LastExportPath";
        private const string _LastImportPath = "LastImportPath";
        private const string _FileMru = "QueryFileMru";
        private const string _FieldDelimiterSource = "_FieldDelimiterSource";
        private const string _FieldDelimiterDestination = "_FieldDelimiterDestination";
        private const string _RecordDelimiterSource = "_RecordDelimiterSource";
        private const string _RecordDelimiterDestination = "_RecordDelimiterDestination";
        private const string _EncodingSource = "_EncodingSource";
        private const string _EncodingSourceCobol = "_EncodingSourceCobol";
        private const string _EncodingDestination = "_EncodingDestination";
        private const string _EncodingDestinationXml = "_EncodingDestinationXml";
        private const string _FormatDocument = "_FormatDocument";
        private const string _QuoteCharSource = "_QuoteCharSource";
        private const string _QuoteCharDestination = "_QuoteCharDestination";

        /// <summary>
        /// Being an expression-bodied property, it reads JaldaLinContext.UserContext again on every
        /// access rather than keeping one captured instance.
        /// </summary>
        private static UserContext UserContext => JaldaLinContext.UserContext;

        /// <summary>
        /// Tags naming recent-item lists. ConnectionMru is also the default tag for the overloads
        /// below that take no tag.
        /// </summary>
        public static string ConnectionMru = "ConnectionMru";
        public static string CloudConnectionMru = "WebConnectInfo";
        public static string VirtualModelCacheConnectionMru = "VirtualModelCacheConnectionMru";

        public static DatabaseInfo LastWindowConnection
        {
            // The `as` cast gives null when the stored object is not a DatabaseInfo.
            get => UserContext.RetrieveAndDeserialize(_LastWindowConnection, typeof(DatabaseInfo)) as DatabaseInfo;
            // Unlike LastCopyTableConnection, this stores value as given: it builds no new
            // instance, clears no table fields and does not touch the recent list.
            set => UserContext.SerializeAndDeposit(_LastWindowConnection, value);
        }

        public static DatabaseInfo LastCopyTableConnection
        {
            get => UserContext.RetrieveAndDeserialize(_LastCopyTableConnection, typeof(DatabaseInfo)) as DatabaseInfo;
            set
            {
                // RemoveTableInfo is applied to this new instance, not to value itself.
                var copyOfDatabaseInfo = new DatabaseInfo(value);
                RemoveTableInfo(copyOfDatabaseInfo);
                UserContext.SerializeAndDeposit(_LastCopyTableConnection, copyOfDatabaseInfo);
                // SaveDataSourceToMru builds its own DatabaseInfo and clears its table fields
                // again before adding it to the list.
                SaveDataSourceToMru(ConnectionMru, copyOfDatabaseInfo);
            }
        }

        public static string LastExportPath
        {
            get => UserContext.Retrieve(_LastExportPath);
            // A string default; the getter reads it back with Retrieve under the same tag.
            set => UserContext.DepositDefault(_LastExportPath, value);
        }

        public static string LastImportPath
        {
            get => UserContext.Retrieve(_LastImportPath);
            set => UserContext.DepositDefault(_LastImportPath, value);
        }

        public static string FieldDelimiterSource
        {
            get => UserContext.Retrieve(_FieldDelimiterSource);
            set => UserContext.DepositDefault(_FieldDelimiterSource, value);
        }

        public static string FieldDelimiterDestination
        {
            get => UserContext.Retrieve(_FieldDelimiterDestination);
            set => UserContext.DepositDefault(_FieldDelimiterDestination, value);
        }

        public static string RecordDelimiterSource
        {
            get => UserContext.Retrieve(_RecordDelimiterSource);
            set => UserContext.DepositDefault(_RecordDelimiterSource, value);
        }

        public static string RecordDelimiterDestination
        {
            get => UserContext.Retrieve(_RecordDelimiterDestination);
            set => UserContext.DepositDefault(_RecordDelimiterDestination, value);
        }

        public static string EncodingSource
        {
            get => UserContext.Retrieve(_EncodingSource);
            set => UserContext.DepositDefault(_EncodingSource, value);
        }

        public static string EncodingSourceCobol
        {
            get => UserContext.Retrieve(_EncodingSourceCobol);
            set => UserContext.DepositDefault(_EncodingSourceCobol, value);
        }

        public static string EncodingDestination
        {
            get => UserContext.Retrieve(_EncodingDestination);
            set => UserContext.DepositDefault(_EncodingDestination, value);
        }

        public static string EncodingDestinationXml
        {
            get => UserContext.Retrieve(_EncodingDestinationXml);
            set => UserContext.DepositDefault(_EncodingDestinationXml, value);
        }

        public static string FormatDocument
        {
            get => UserContext.Retrieve(_FormatDocument);
            set => UserContext.DepositDefault(_FormatDocument, value);
        }

        public static char QuoteCharSource
        {
            get
            {
                // Only the first character of the stored string is used. For example, a stored "'"
                // yields '\'', and a null or empty value falls back to '"'.
                var quoteCharSource = UserContext.Retrieve(_QuoteCharSource);
                if (!string.IsNullOrEmpty(quoteCharSource))
                {
                    return quoteCharSource[0];
                }
                return '"';
            }
            // The character is stored as a one-character string, which the getter reads back at
            // index 0.
            set => UserContext.DepositDefault(_QuoteCharSource, value.ToString());
        }

        public static char QuoteCharDestination
        {
            get
            {
                var quoteCharDestination = UserContext.Retrieve(_QuoteCharDestination);
                if (!string.IsNullOrEmpty(quoteCharDestination))
                {
                    return quoteCharDestination[0];
                }
                return '"';
            }
            set => UserContext.DepositDefault(_QuoteCharDestination, value.ToString());
        }

        /// <summary>
        /// Clears the table name and schema both in TableInfo and in the top-level properties, and
        /// sets CreateNewTable to true, so a saved connection carries no table choice. It changes
        /// its argument in place and dereferences TableInfo, so TableInfo must not be null. Callers
        /// pass instances they built themselves.
        /// </summary>
        private static void RemoveTableInfo(DatabaseInfo dbInfo)
        {
            dbInfo.TableInfo.Name = string.Empty;
            dbInfo.TableInfo.Schema = string.Empty;
            dbInfo.CreateNewTable = true;
            dbInfo.TableSchema = string.Empty;
            dbInfo.TableName = string.Empty;
        }

        public static DatabaseInfo GetLastImportConnection(DataProviderType providerType)
        {
            // The key is the provider type's string form followed by the constant. For example, a
            // provider named X reads "XLastImportConnection".
            var tagOfImportConnection = $"{providerType}{_LastImportConnection}";
            return UserContext.RetrieveAndDeserialize(tagOfImportConnection, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        public static void SetLastImportConnection(DatabaseInfo value)
        {
            // Builds the key from value.DataProvider the same way the getter does. A set followed
            // by a get with that provider type therefore uses the same entry.
            var tagOfImportConnection = $"{value.DataProvider}{_LastImportConnection}";
            SetLastConnection(value, tagOfImportConnection);
        }

        public static DatabaseInfo GetLastExportConnection(DataProviderType providerType)
        {
            var tagOfExportConnection = $"{providerType}{_LastExportConnection}";
            return UserContext.RetrieveAndDeserialize(tagOfExportConnection, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        public static void SetLastExportConnection(DatabaseInfo value)
        {
            var tagOfExportConnection = $"{value.DataProvider}{_LastExportConnection}";
            SetLastConnection(value, tagOfExportConnection);
        }

        /// <summary>
        /// Shared by the import and export setters. It builds a new DatabaseInfo, clears its table
        /// fields, stores it under tag, and then records it in ConnectionMru.
        /// </summary>
        private static void SetLastConnection(DatabaseInfo value, string tag)
        {
            var copyOfDatabaseInfo = new DatabaseInfo(value);
            RemoveTableInfo(copyOfDatabaseInfo);
            UserContext.SerializeAndDeposit(tag, copyOfDatabaseInfo);
            SaveDataSourceToMru(ConnectionMru, copyOfDatabaseInfo);
        }

        public static DatabaseInfo GetDefaultDbInfo(string tag)
        {
            return UserContext.RetrieveAndDeserialize(tag, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        /// <summary>
        /// Stores the instance with its table fields cleared, like SetLastConnection, but adds
        /// nothing to the recent list. It returns the stored instance so the caller can keep using
        /// it.
        /// </summary>
        public static DatabaseInfo SetDefaultDbInfo(string tag, DatabaseInfo value)
        {
            var copyOfDatabaseInfo = new DatabaseInfo(value);
            RemoveTableInfo(copyOfDatabaseInfo);
            UserContext.SerializeAndDeposit(tag, copyOfDatabaseInfo);

            return copyOfDatabaseInfo;
        }

        /// <summary>
        /// Uses the ConnectionMru string as the storage key for this single DatabaseInfo.
        /// </summary>
        public static DatabaseInfo SetDefaultDbInfo(DatabaseInfo value)
        {
            return SetDefaultDbInfo(ConnectionMru, value);
        }


        public static string GetDefault(string tag)
        {
            // A null or empty tag returns string.Empty without reading the context.
            if (!string.IsNullOrEmpty(tag))
            {
                return UserContext.Retrieve(tag);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Pairs with RetrieveDefaultFilePath, which must be given the same tag to read the object
        /// back.
        /// </summary>
        public static void DepositeDefaultFilePath(string tag, FilePath filePath)
        {
            UserContext.SerializeAndDeposit(tag, filePath);
        }

        public static FilePath RetrieveDefaultFilePath(string tag)
        {
            return UserContext.RetrieveAndDeserialize(tag, typeof(FilePath)) as FilePath;
        }

        public static void SetDefault(string tag, string value)
        {
            // A null or empty tag is ignored, so nothing is stored.
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }
            UserContext.DepositDefault(tag, value);
        }

        public static IEnumerable<MruItem> GetFileMruList(string mruTag)
        {
            // Returns the raw list entries without the XML parsing and provider filter that
            // RetrieveRecentDataSources applies.
            return JaldaLinContext.UserContext.Personalizer.MruManager.GetListForDisplay(mruTag);
        }

        public static List<DataSource> RetrieveRecentDataSources(List<DataProviderType> providerTypes)
        {
            return RetrieveRecentDataSources(ConnectionMru, providerTypes);
        }

        /// <summary>
        /// Results keep the order that GetListForDisplay returns.
        /// </summary>
        public static List<DataSource> RetrieveRecentDataSources(string mruTag, List<DataProviderType> providerTypes)
        {
            if (string.IsNullOrEmpty(mruTag))
            {
                return new List<DataSource>();
            }

            var mruManager = JaldaLinContext.UserContext.Personalizer.MruManager;
            var dataProviders = new List<DataSource>();
            foreach (var fileMruItem in mruManager.GetListForDisplay(mruTag))
            {
                try
                {
                    // Each entry's Description holds the XML written by SaveDataSourceToMru.
                    var dataProvider = (DataSource)XmlConverter.XmlToClassObject(fileMruItem.Description, typeof(DataSource));
                    // A null or empty providerTypes list means no filter, so every entry that
                    // parses is kept.
                    if (providerTypes == null || providerTypes.Count == 0 || providerTypes.Contains(dataProvider.DatabaseInfo.DataProvider))
                    {
                        dataProviders.Add(dataProvider);
                    }
                }
                catch (CPException) { }
            }

            return dataProviders;
        }

        public static void SaveDataSourceToMru(DatabaseInfo dbInfo)
        {
            SaveDataSourceToMru(ConnectionMru,new DataSource(dbInfo));
        }

        public static void SaveDataSourceToMru(string mruTag, DatabaseInfo dbInfo)
        {
            SaveDataSourceToMru(mruTag, new DataSource(dbInfo));
        }

        public static void SaveDataSourceToMru(string mruTag, DataSource dataSource)
        {
            // The new DataSource is built around a new DatabaseInfo rather than around
            // dataSource.DatabaseInfo, and RemoveTableInfo edits that new DatabaseInfo.
            var copyOfDatabaseInfo = new DatabaseInfo(dataSource.DatabaseInfo);
            var copyOfDataSource = new DataSource(copyOfDatabaseInfo);
            RemoveTableInfo(copyOfDatabaseInfo);            

            // The display text is the DataSource's ToString() and the description is its XML,
            // which RetrieveRecentDataSources parses back.
            JaldaLinContext.UserContext.AddMruInstance(mruTag, copyOfDataSource.ToString(), XmlConverter.ClassObjectToXml(copyOfDataSource));
        }

    }
}
