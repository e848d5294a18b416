/*
 * Stores per-user defaults in the client's user context under string tags: last-used connections,
 * import and export paths, delimiter, encoding and quote settings. Plain string settings are read
 * with Retrieve and written with DepositDefault. Object settings go through RetrieveAndDeserialize
 * and SerializeAndDeposit. Most connection setters work on a new DatabaseInfo and blank its table
 * fields with RemoveTableInfo before storing it, and the copy-table, import and export setters
 * also add it to the ConnectionMru list. RetrieveRecentDataSources reads that list back by parsing
 * each entry's XML description into a DataSource and filtering by provider.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.BaseControls.Common
{
    public class DefaultManager
    {
        /// <summary>
        /// Tags naming the MRU lists, passed as mruTag to the MruManager and AddMruInstance; the
        /// FTP and web savers both write to CloudConnectionMru.
        /// </summary>
        public static string ConnectionMru = "ConnectionMru";
        public static string CloudConnectionMru = "WebConnectInfo";
        public static string VirtualModelCacheConnectionMru = "VirtualModelCacheConnectionMru";
        public static string VMConnectionMru = "VMConnectInfo";

        /// <summary>
        /// Keys for single stored settings; the import and export connection keys get the provider
        /// type prepended when used.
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
        /// Resolved from the client on every access, not cached.
        /// </summary>
        private static UserContext UserContext => JaldaLinContext.Client.UserContext;

        public static DatabaseInfo LastWindowConnection
        {
            // The as cast gives null instead of throwing when the stored object is not a
            // DatabaseInfo.
            get { return UserContext.RetrieveAndDeserialize(_LastWindowConnection, typeof(DatabaseInfo)) as DatabaseInfo; }
            // Unlike LastCopyTableConnection, stores value as given, with its table fields, and
            // does not add it to any MRU list.
            set { UserContext.SerializeAndDeposit(_LastWindowConnection, value); }
        }

        public static DatabaseInfo LastCopyTableConnection
        {
            get { return UserContext.RetrieveAndDeserialize(_LastCopyTableConnection, typeof(DatabaseInfo)) as DatabaseInfo; }
            set
            {
                // A new DatabaseInfo is built from value, and RemoveTableInfo then blanks the
                // table fields on that instance before it is stored.
                var info = new DatabaseInfo(value);
                RemoveTableInfo(info);

                UserContext.SerializeAndDeposit(_LastCopyTableConnection, info);
                // The DatabaseInfo overload wraps info in a DataSource and blanks its table fields
                // again on a further copy.
                SaveDataSourceToMru(ConnectionMru, info);
            }
        }

        /// <summary>
        /// The string settings below pair Retrieve with DepositDefault under their own key, with no
        /// parsing or validation.
        /// </summary>
        public static string LastExportPath
        {
            get { return UserContext.Retrieve(_LastExportPath); }
            set { UserContext.DepositDefault(_LastExportPath, value); }
        }

        public static string LastImportPath
        {
            get { return UserContext.Retrieve(_LastImportPath); }
            set { UserContext.DepositDefault(_LastImportPath, value); }
        }

        public static string FieldDelimiterSource
        {
            get { return UserContext.Retrieve(_FieldDelimiterSource); }
            set { UserContext.DepositDefault(_FieldDelimiterSource, value); }
        }

        public static string FieldDelimiterDestination
        {
            get { return UserContext.Retrieve(_FieldDelimiterDestination); }
            set { UserContext.DepositDefault(_FieldDelimiterDestination, value); }
        }

        public static string RecordDelimiterSource
        {
            get { return UserContext.Retrieve(_RecordDelimiterSource); }
            set { UserContext.DepositDefault(_RecordDelimiterSource, value); }
        }

        public static string RecordDelimiterDestination
        {
            get { return UserContext.Retrieve(_RecordDelimiterDestination); }
            set { UserContext.DepositDefault(_RecordDelimiterDestination, value); }
        }

        public static string EncodingSource
        {
            get { return UserContext.Retrieve(_EncodingSource); }
            set { UserContext.DepositDefault(_EncodingSource, value); }
        }

        public static string EncodingSourceCobol
        {
            get { return UserContext.Retrieve(_EncodingSourceCobol); }
            set { UserContext.DepositDefault(_EncodingSourceCobol, value); }
        }

        public static string EncodingDestination
        {
            get { return UserContext.Retrieve(_EncodingDestination); }
            set { UserContext.DepositDefault(_EncodingDestination, value); }
        }

        public static string EncodingDestinationXml
        {
            get { return UserContext.Retrieve(_EncodingDestinationXml); }
            set { UserContext.DepositDefault(_EncodingDestinationXml, value); }
        }

        public static string FormatDocument
        {
            get { return UserContext.Retrieve(_FormatDocument); }
            set { UserContext.DepositDefault(_FormatDocument, value); }
        }

        public static char QuoteCharSource
        {
            get
            {
                var value = UserContext.Retrieve(_QuoteCharSource);
                // Null or empty falls back to a double quote; only the first stored character is
                // used, so a stored "ab" reads as 'a'.
                return !string.IsNullOrEmpty(value) ? value[0] : '"';
            }
            // Stored as a one-character string through interpolation, e.g. the char ; becomes ";".
            set { UserContext.DepositDefault(_QuoteCharSource, $"{value}"); }
        }

        public static char QuoteCharDestination
        {
            get
            {
                var value = UserContext.Retrieve(_QuoteCharDestination);
                // Same fallback rule as QuoteCharSource, kept under its own key.
                return !string.IsNullOrEmpty(value) ? value[0] : '"';
            }
            set { UserContext.DepositDefault(_QuoteCharDestination, $"{value}"); }
        }

        /// <summary>
        /// Changes the given instance in place: name and schema are cleared on both TableInfo and
        /// the flat fields, and CreateNewTable is set to true, so a stored connection carries no
        /// table choice.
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
            // The key is the string form of providerType followed by the suffix, e.g. a provider
            // formatting as X reads key XLastImportConnection.
            var dbTag = $"{providerType}{_LastImportConnection}";
            return UserContext.RetrieveAndDeserialize(dbTag, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        public static void SetLastImportConnection(DatabaseInfo value)
        {
            // Built from value.DataProvider, so it matches the key GetLastImportConnection builds
            // for the same provider.
            var dbTag = $"{value.DataProvider}{_LastImportConnection}";
            SetLastConnection(value, dbTag);
        }

        public static DatabaseInfo GetLastExportConnection(DataProviderType providerType)
        {
            var dbTag = $"{providerType}{_LastExportConnection}";
            return UserContext.RetrieveAndDeserialize(dbTag, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        public static void SetLastExportConnection(DatabaseInfo value)
        {
            var dbTag = $"{value.DataProvider}{_LastExportConnection}";
            SetLastConnection(value, dbTag);
        }

        /// <summary>
        /// Shared by the import and export setters: build a new DatabaseInfo, blank table fields,
        /// store it under tag, then add it to ConnectionMru.
        /// </summary>
        private static void SetLastConnection(DatabaseInfo value, string tag)
        {
            var dbInfo = new DatabaseInfo(value);
            RemoveTableInfo(dbInfo);

            UserContext.SerializeAndDeposit(tag, dbInfo);
            SaveDataSourceToMru(ConnectionMru, dbInfo);
        }

        public static DatabaseInfo GetDefaultDbInfo(string tag)
        {
            return UserContext.RetrieveAndDeserialize(tag, typeof(DatabaseInfo)) as DatabaseInfo;
        }

        /// <summary>
        /// Unlike SetLastConnection, adds nothing to an MRU list; returns the stripped copy so the
        /// caller holds what was stored.
        /// </summary>
        public static DatabaseInfo SetDefaultDbInfo(string tag, DatabaseInfo value)
        {
            var dbInfo = new DatabaseInfo(value);
            RemoveTableInfo(dbInfo);

            UserContext.SerializeAndDeposit(tag, dbInfo);
            return dbInfo;
        }

        public static DatabaseInfo SetDefaultDbInfo(DatabaseInfo value)
        {
            // ConnectionMru serves here as a settings key, the same string that names the MRU
            // list.
            return SetDefaultDbInfo(ConnectionMru, value);
        }

        public static string GetDefault(string tag)
        {
            // A null or empty tag returns an empty string without reading the store.
            return !string.IsNullOrEmpty(tag) ? UserContext.Retrieve(tag) : string.Empty;
        }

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
            // A null or empty tag is ignored and nothing is stored.
            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            UserContext.DepositDefault(tag, value);
        }

        public static IEnumerable<MruItem> GetFileMruList(string mruTag)
        {
            // Reads the same MruManager that RetrieveRecentDataSources parses, with no
            // deserialization.
            return JaldaLinContext.Client.UserContext.Personalizer.MruManager.GetListForDisplay(mruTag);
        }

        public static List<DataSource> RetrieveRecentDataSources(List<DataProviderType> providerTypes)
        {
            return RetrieveRecentDataSources(ConnectionMru, providerTypes);
        }

        /// <summary>
        /// Each MRU entry's Description is expected to hold a DataSource in XML, the form
        /// SaveDataSourceToMru writes.
        /// </summary>
        public static List<DataSource> RetrieveRecentDataSources(string mruTag, List<DataProviderType> providerTypes)
        {
            // Without a tag there is nothing to look up, so an empty list comes back.
            if (string.IsNullOrEmpty(mruTag))
            {
                return new List<DataSource>();
            }

            var manager = JaldaLinContext.Client.UserContext.Personalizer.MruManager;
            var dataSources = new List<DataSource>();

            foreach (var mruItem in manager.GetListForDisplay(mruTag))
            {
                // An entry whose conversion raises CPException is skipped and the rest are still
                // returned; other exceptions propagate.
                try
                {
                    var dataSource = (DataSource)XmlConverter.XmlToClassObject(mruItem.Description, typeof(DataSource));

                    // A null or empty provider list means no filter; given a list holding only A,
                    // just entries whose DataProvider is A are kept.
                    if (providerTypes == null || providerTypes.Count == 0 || providerTypes.Contains(dataSource.DatabaseInfo.DataProvider))
                    {
                        dataSources.Add(dataSource);
                    }
                }
                catch (CPException) { }
            }

            return dataSources;
        }

        public static void SaveFTPSourceToMru(FtpConnectInfo ftpInfo)
        {
            // The entry's display text is the info's ToString and its description is the object's
            // XML.
            JaldaLinContext.UserContext.AddMruInstance(CloudConnectionMru, ftpInfo.ToString(), XmlConverter.ClassObjectToXml(ftpInfo));
        }

        public static void SaveWebSourceToMru(WebConnectInfo webInfo)
        {
            JaldaLinContext.UserContext.AddMruInstance(CloudConnectionMru, webInfo.ToString(), XmlConverter.ClassObjectToXml(webInfo));
        }

        public static void SaveDataSourceToMru(DatabaseInfo dbInfo)
        {
            SaveDataSourceToMru(ConnectionMru, new DataSource(dbInfo));
        }

        public static void SaveDataSourceToMru(string mruTag, DatabaseInfo dbInfo)
        {
            SaveDataSourceToMru(mruTag, new DataSource(dbInfo));
        }

        /// <summary>
        /// Only dataSource.DatabaseInfo is used; it is copied into a new DataSource, and table
        /// fields are blanked on the copy before storing.
        /// </summary>
        public static void SaveDataSourceToMru(string mruTag, DataSource dataSource)
        {
            var info = new DatabaseInfo(dataSource.DatabaseInfo);
            var dsInfo = new DataSource(info);

            RemoveTableInfo(info);
            JaldaLinContext.Client.UserContext.AddMruInstance(mruTag, dsInfo.ToString(), XmlConverter.ClassObjectToXml(dsInfo));
        }

        public static void SaveVMSourceToMru(VMConnectInfo connectInfo)
        {
            // VM connections go to their own list, VMConnectionMru.
            JaldaLinContext.UserContext.AddMruInstance(VMConnectionMru, connectInfo.ToString(), XmlConverter.ClassObjectToXml(connectInfo));
        }
    }
}
