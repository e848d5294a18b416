/*
 * Holds the settings for writing records into a database table and checks them before a run: the
 * destination table, whether to create or truncate it, the insert method with its batch sizes, key
 * fields, and bulk-load and SQLLoader details. The copy constructor first lets the base classes
 * copy their share. It then copies the table settings only when the source is of this same type.
 * Verify runs the base checks, then the table checks, then the insert-option checks, all adding to
 * the same context's error list. CreateNewTable is stored on DbInfo rather than in this class.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
namespace Selmerel.Transfer
{
    public class DbWriterOptionsWithTable : DbWriterOptionsBase
    {
        [XmlAttribute]
        public BulkCopyErrorAction BulkCopyErrorAction;

        [XmlAttribute]
        public bool PreserveSystemGeneratedIds;

        [XmlAttribute]
        public int BulkInsertBatchSize = 10000;

        [XmlAttribute]
        public InsertOptions InsertOptions { get; set; } = InsertOptions.BulkInsert;
        /// <summary>
        /// Key field names; a copy gets its own new list filled from the source's, so editing one
        /// instance's keys leaves the other's untouched.
        /// </summary>
        public List<string> KeyFields = new();

        public int SQLLoaderBatchSize { get; set; } = 300000;

        public DbWriterOptionsWithTable()
        {
            // Only the parameterless constructor creates an empty TableInfo; the copy constructor
            // sets it only from a source of this type.
            TableInfo = new();
        }

        public DbWriterOptionsWithTable(WriterOptions sourceDb) : base(sourceDb)
        {
            // A source of any other type keeps only what the base constructors copied, and every
            // field below keeps its initializer.
            if (sourceDb is not DbWriterOptionsWithTable value)
            {
                return;
            }

            // Assigning CreateNewTable writes through to DbInfo, so the value is dropped if DbInfo
            // is null at this point.
            CreateNewTable = value.CreateNewTable;
            // A new TableInfo is built from the source's, so the two options do not hold the same
            // TableInfo instance.
            TableInfo = new TableInfo(value.TableInfo);
            TruncateTable = value.TruncateTable;
            BulkCopyOptions = value.BulkCopyOptions;
            PreserveSystemGeneratedIds = value.PreserveSystemGeneratedIds;
            BulkCopyErrorAction = value.BulkCopyErrorAction;
            BulkInsertBatchSize = value.BulkInsertBatchSize;
            InsertOptions = value.InsertOptions;

            KeyFields = new List<string>();

            CheckDuplicateKeyValues = sourceDb.CheckDuplicateKeyValues;
            CheckFieldLengths = value.CheckFieldLengths;
            DisableIndexesDuringLoad = value.DisableIndexesDuringLoad;
            SQLLoaderBatchSize = value.SQLLoaderBatchSize;
            LogSQLLoaderErrors = value.LogSQLLoaderErrors;
            SQLLoaderLogFilePath = value.SQLLoaderLogFilePath;
            DirectLoad = value.DirectLoad;
            BulkLoadFileEncoding = value.BulkLoadFileEncoding;
            foreach (var key in value.KeyFields)
            {
                KeyFields.Add(key);
            }
        }

        public TableInfo? TableInfo { get; set; }

        public bool TruncateTable { get; set; }

        [XmlIgnore]
        public virtual bool CreateNewTable
        {
            get
            {
                // Reads false when DbInfo is null, and the setter then does nothing; XmlIgnore
                // keeps it out of the serialized options because the value lives on DbInfo.
                return DbInfo?.CreateNewTable == true;
            }

            set
            {
                if (DbInfo != null)
                {
                    DbInfo.CreateNewTable = value;
                }
            }
        }

        public bool DisableIndexesDuringLoad { get; set; }

        public int BulkCopyOptions { get; set; }

        [XmlAttribute]
        public string? BulkLoadFileEncoding { get; set; }

        // Kept for backward-compat deserialization of old saved projects
        public string? TempFileEncoding
        {
            get => null;
            set
            {
                // A legacy value is applied only when BulkLoadFileEncoding is still empty. A newer
                // BulkLoadFileEncoding read from the same project therefore wins whichever
                // attribute is read first.
                if (!string.IsNullOrWhiteSpace(value) && string.IsNullOrWhiteSpace(BulkLoadFileEncoding))
                    BulkLoadFileEncoding = ConvertLegacyTempFileEncoding(value);
            }
        }

        /// <summary>
        /// This follows XmlSerializer's ShouldSerialize pattern: returning false means
        /// TempFileEncoding is read from old projects but never written back.
        /// </summary>
        public bool ShouldSerializeTempFileEncoding() => false;

        /// <summary>
        /// Maps the legacy names to encoding names, e.g. "Latin9" becomes "iso-8859-15"; any value
        /// not listed passes through unchanged.
        /// </summary>
        private static string ConvertLegacyTempFileEncoding(string legacyValue) => legacyValue switch
        {
            "ASCII" => "us-ascii",
            "Latin9" => "iso-8859-15",
            "Utf8" => "utf-8",
            _ => legacyValue
        };

        [XmlAttribute]
        public bool RunGenerateStatistics { get; set; }

        public bool UseConstraintBasedWrite { get; set; }

        [XmlAttribute]
        public bool CheckFieldLengths { get; set; }

        [XmlAttribute]
        public bool LogSQLLoaderErrors { get; set; }

        public FilePath? SQLLoaderLogFilePath { get; set; }

        public bool DirectLoad { get; set; }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);
            VerifyTable(context, contextIndex, contextType);
            VerifyInsertOptions(context, contextIndex, contextType);
        }

        private void VerifyTable(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // TableInfo may be null when the copy constructor was given a source of another type;
            // a null TableInfo is treated as a missing table name.
            if (string.IsNullOrEmpty(TableInfo?.Name))
            {
                string message = Localizable.Messages.PleaseSpecifyDestinationTableName.Text;

                context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
            }

            // With CreateNewTable set and no table name, this adds a second error on top of the
            // one above, so an empty name yields two messages.
            if (CreateNewTable)
            {
                if (string.IsNullOrEmpty(TableInfo?.Name))
                {
                    string message = Localizable.Messages.WhenCreateReplaceTableIsSelectedTableNameMustBeProvided.Text;
                    context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
                }
            }
        }

        protected void VerifyInsertOptions(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            IDbProvider provider = null;

            try
            {
                // A DbProviderException from GetProvider becomes a verification error and ends the
                // insert-option checks; other exceptions propagate.
                provider = DbInfo.GetProvider();
            }
            catch (DbProviderException ex)
            {
                context.Errors.Add(new VerificationMessage(ex.Message, string.Empty, contextIndex, contextType));
                return;
            }

            // Verification changes the setting itself: an ODBC provider forces BulkInsert, so the
            // bulk-insert checks below then apply to it.
            if (provider.ProviderType == DataProviderType.ODBC)
            {
                InsertOptions = InsertOptions.BulkInsert;
            }

            if (InsertOptions == InsertOptions.BulkInsert)
            {
                // Example: a batch size of 1 is rejected and 2 is accepted.
                if (BulkInsertBatchSize <= 1)
                {
                    string message = Localizable.Messages.BulkInsertBatchSizeMustBeGreaterThan1.Text;
                    context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }

                if (!provider.SupportsBulkInsert)
                {
                    string message = Localizable.Messages.BulkInsertIsNotSupportedForThisDataProvider.Text;
                    context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                }
            }

            if (InsertOptions == InsertOptions.SQLLoader)
            {
                // The SQLLoader path is checked only when a current server URI is set. A null
                // current server or a null connect-properties result gives a null path and so the
                // same error.
                if (!string.IsNullOrEmpty(JaldaLinContext.Client.Servers.CurrentServerUri))
                {
                    string sqlLoaderPath = JaldaLinContext.Client.Servers.Current?.LoadServerConnectPropertiesGeneral()
                    ?.SQLLoaderPath.UncPath;

                    if (string.IsNullOrEmpty(sqlLoaderPath))
                    {
                        string message = Localizable.Messages.OracleSQLLoaderPathMissing.Text;
                        context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                    }
                }

                if (LogSQLLoaderErrors)
                {

                    // Logging SQLLoader errors requires a log file path; a null FilePath and one
                    // with an empty UncPath are treated alike.
                    if (SQLLoaderLogFilePath == null || string.IsNullOrEmpty(SQLLoaderLogFilePath.UncPath))
                    {
                        string message = Localizable.Messages.OracleSQLLoaderLogPathMissing.Text;
                        context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
                    }
                }
            }
        }
    }
}
