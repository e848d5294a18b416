/*
 * Holds the settings shared by database writers: transactions and isolation level, parallel
 * writing, and bulk-load temp file locations and format. DbInfo is not stored here; it is read
 * from and written to the DbLayoutBase held in Layout, so it follows whatever layout is assigned.
 * The copy constructor copies these settings only from another DbWriterOptionsBase. Verify rejects
 * parallel writes combined with transactions or with fewer than two writers.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [Serializable]
    public class DbWriterOptionsBase : WriterOptions
    {
        private IsolationLevel _IsolationLevel = IsolationLevel.Unspecified;

        [XmlAttribute]
        public bool UseParallelWrites = false;

        public FilePath TempFileForBulkInsertClientPath = null;

        public FilePath TempFileForBulkInsertServerPath = null;

        public BulkLoadDataFormat BulkLoadDataFormat = BulkLoadDataFormat.Default;

        [XmlAttribute]
        public TransactionCommitAction TransactionCommitAction;

        [XmlAttribute]
        public bool UseTransactions;

        /// <summary>
        /// Stored writer count, read back as 1 whenever UseParallelWrites is false.
        /// </summary>
        private int _ParallelWriterCount = 5;

        public DbWriterOptionsBase()
        {
            DbInfo = new DatabaseInfo();
        }

        public DbWriterOptionsBase(WriterOptions source)
             : base(source)
        {
            if (source is DbWriterOptionsBase db)
            {
                Init(db);
            }
        }

        [XmlIgnore]
        public DatabaseInfo DbInfo
        {
            // Layout must be null or a DbLayoutBase; any other layout type makes the cast throw
            // InvalidCastException. A null layout reads as null.
            get => ((DbLayoutBase)Layout)?.DbInfo;
            set
            {
                // Without a layout the assigned value is dropped, so the constructor's new
                // DatabaseInfo is kept only if a layout exists at that point.
                if (Layout != null)
                {
                    ((DbLayoutBase)Layout).DbInfo = value;
                }
            }
        }

        public IsolationLevel IsolationLevel
        {
            get { return _IsolationLevel; }
            set { _IsolationLevel = value; }
        }

        /// <summary>
        /// Copies each base database setting from the source, including a new DatabaseInfo
        /// constructed with the source's DbInfo.
        /// </summary>
        private void Init(DbWriterOptionsBase sourceDb)
        {
            DbInfo = new DatabaseInfo(sourceDb.DbInfo);
            Layout = sourceDb.Layout;
            CheckForNulls = sourceDb.CheckForNulls;
            UseTransactions = sourceDb.UseTransactions;
            IsolationLevel = sourceDb.IsolationLevel;
            TransactionCommitAction = sourceDb.TransactionCommitAction;
            UseParallelWrites = sourceDb.UseParallelWrites;
            ParallelWriterCount = sourceDb.ParallelWriterCount;
            TempFileForBulkInsertClientPath = sourceDb.TempFileForBulkInsertClientPath;
            BulkLoadDataFormat = sourceDb.BulkLoadDataFormat;
            TempFileForBulkInsertServerPath = sourceDb.TempFileForBulkInsertServerPath;
        }

        [XmlAttribute]
        public int ParallelWriterCount
        {
            get
            {
                // Example: UseParallelWrites false with a stored count of 5 reads as 1; turning
                // parallel writes on makes 5 visible again.
                if (!UseParallelWrites)
                {
                    return 1;
                }
                return _ParallelWriterCount;
            }
            set
            {
                _ParallelWriterCount = value;
            }
        }

        /// <summary>
        /// Adds errors only; with parallel writes off no check is made.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (UseParallelWrites)
            {
                if (UseTransactions)
                {
                    var message = Localization.Localizable.Messages.ParallelWritesCannotBeUsedWithTransaction.Text;
                    context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
                }

                // UseParallelWrites is true here, so the stored count is read, and 1 or less
                // fails.
                if (ParallelWriterCount <= 1)
                {
                    var message = Localization.Localizable.Messages.NumberOfParallelWritersMustBeGreaterThanOne.Text;
                    context.Errors.Add(new VerificationMessage(message, "", contextIndex, contextType));
                }
            }
        }

        public int MaxErrorCount { get; set; }
    }
}
