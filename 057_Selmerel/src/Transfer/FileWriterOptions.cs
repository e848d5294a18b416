/*
 * Defines WriterOptions, the root of the writer settings, and FileWriterOptions, which adds what
 * file destinations need. WriterOptions holds the data quality filter rules and the null-handling
 * flags, copies some of them from another instance and verifies the filter rules. Its XmlInclude
 * list lets XmlSerializer read and write the listed derived types through a WriterOptions
 * reference. FileWriterOptions extends the copy and checks that a destination path is given and,
 * for cloud paths, that its connection exists. The Clear and Verify overrides call the base first,
 * so resets and checks add up down the class hierarchy.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.DataTransfer.Models;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The base options for all file based destinations.
    /// </summary>
    [XmlInclude(typeof(DelimitedWriterOptions))]
    [XmlInclude(typeof(ParquetWriterOptions))]
    [XmlInclude(typeof(AvroWriterOptions))]
    [XmlInclude(typeof(DbWriterOptionsBase))]
    [XmlInclude(typeof(DbWriterOptions))]
    [XmlInclude(typeof(ExcelWriterOptions))]
    [XmlInclude(typeof(JsonWriterOptions))]
    [XmlInclude(typeof(FixedWriterOptions))]
    [XmlInclude(typeof(NullWriterOptions))]
    [Serializable]
    public class WriterOptions : IWriterOptions, IVerifiable
    {
        public DataQualityRuleList FilterRules { get; } = new DataQualityRuleList();

        public bool CheckDuplicateKeyValues;

        /// <summary>
        /// Defaults to true, so null checking is on unless it is turned off.
        /// </summary>
        private bool _CheckForNulls = true;

        public WriterOptions()
        {
        }

        public WriterOptions(WriterOptions source)
        {
            // A null source leaves every setting at its default.
            if (source == null)
            {
                return;
            }

            // The filter rules are rebuilt as a new list from the source's rather than shared.
            // CheckForNulls, DoNotProcessRecordsWithErrors and Layout are not carried over.
            FilterRules = new DataQualityRuleList(source.FilterRules);
            CheckDuplicateKeyValues = source.CheckDuplicateKeyValues;
            WriteNullNumericValuesAsZeros = source.WriteNullNumericValuesAsZeros;
            WriteNullStringAsEmptyString = source.WriteNullStringAsEmptyString;
        }

        public bool CheckForNulls
        {
            get => _CheckForNulls;
            set => _CheckForNulls = value;
        }

        public bool WriteNullStringAsEmptyString { get; set; }

        public bool WriteNullNumericValuesAsZeros { get; set; }

        public bool DoNotProcessRecordsWithErrors { get; set; }

        [XmlIgnore]
        public BaseLayout Layout;

        internal virtual void Clear()
        {
            FilterRules.Clear();
        }

        public virtual void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Filter rules are verified under the destination record context type, whatever
            // contextType the caller passed.
            FilterRules.Verify(context, contextIndex, ContextType.DestinationRecord);
        }
    }

    /// <summary>
    /// Options shared by file destinations that have a header, trace entries and a record count for layout building.
    /// </summary>
    [Serializable]
    public class FileWriterOptions : FileWriterOptionsBase
    {
        public static string EmptyQuotedText = "\"\"";

        [XmlAttribute]
        public string NullText = string.Empty;

        [XmlAttribute]
        public int NumberOfRecordsToReadForLayoutBuilding = 5000;

        public FileWriterOptions()
        {
        }

        public FileWriterOptions(WriterOptions source) : base(source)
        {
            if (source is not FileWriterOptions fileSource)
            {
                return;
            }

            // FirstRowContainsHeaders and WriteTraceEntries are declared on FileWriterOptionsBase
            // but copied here, so they carry over only when the source is a FileWriterOptions.
            FirstRowContainsHeaders = fileSource.FirstRowContainsHeaders;
            NumberOfRecordsToReadForLayoutBuilding = fileSource.NumberOfRecordsToReadForLayoutBuilding;
            WriteTraceEntries = fileSource.WriteTraceEntries;
            WriteBeforeClose = fileSource.WriteBeforeClose;
            WriteAfterOpen = fileSource.WriteAfterOpen;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // The check reads the resolved path, so a FilePath that resolves to an empty UNC path
            // fails it.
            if (string.IsNullOrEmpty(FilePathResolved.UncPath))
            {
                string message = Localizable.Messages.DestinationFilePathMustBeProvided.Text;
                context.Errors.Add(new VerificationMessage(message, string.Empty, contextIndex, contextType));
            }

            VerifyCloudPath(context, contextIndex, contextType);
        }

        private void VerifyCloudPath(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            var layoutContext = context as LayoutVerificationContext;

            // The connection check runs only during layout verification, whose context holds the
            // document's file connections, and only for cloud paths.
            if (layoutContext == null || !CloudPath.IsCloudPath(FilePath))
            {
                return;
            }

            var uriPath = new UriPath(FilePathResolved.UncPath);
            // The connection name is the first segment of the resolved path's nodes, joined with
            // backslashes and then split on the first backslash.
            string connectionName = uriPath.Nodes.ToDelimitedPath(CloudConstants.BackSlashString, 0, '\0', 0, false).Split('\\')[0];

            if (!layoutContext.DocumentContext.FileConnectionInfos.ContainsKey(connectionName))
            {
                // Unlike the other errors here, this message carries no context index or type.
                var message = new VerificationMessage(string.Format(Localizable.Messages.ConnectionIsNotFoundP0.Text, connectionName));
                context.Errors.Add(message);
            }
        }

        /// <summary>
        /// Clears the path, append mode and header flag and turns sequence preservation back on.
        /// Note that headers end up false here, although their initializer is true.
        /// </summary>
        internal override void Clear()
        {
            base.Clear();
            FilePathResolved = new FilePath();
            Append = false;
            FirstRowContainsHeaders = false;
            MaintainOriginalSequenceForWriting = true;
        }
    }
}
