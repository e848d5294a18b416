using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Transfers data from one database table to another database table or a file.
    /// </summary>
    [FlowTemplateName("DataDump")]
    public class WorkflowItemDataDataDump : WorkflowItemDataStartFlowJobBase, IHasDbInfo
    {
        /// <summary>
        /// Both paths start as empty FilePath objects, so the mapping and verification code can use
        /// them without null checks.
        /// </summary>
        public WorkflowItemDataDataDump()
        {
            DestinationDirectory = new FilePath();
            SourceFile = new FilePath();
        }

        /// <summary>
        /// Provides the dump destination path.
        /// </summary>
        [Parameterize(ValueType = ParameterValueType.Directory)]
        public FilePath DestinationDirectory { get; set; }

        /// <summary>
        /// Represents the destination database connection.
        /// </summary>
        [ParameterContainer]
        public DatabaseInfo DestinationDbInfo { get; set; } = new DatabaseInfo();

        /// <summary>
        /// Provides the type of source from which the data needs to be exported.
        /// </summary> 
        [Parameterize]
        public ExportFormatType SourceType { get; set; }

        /// <summary>
        /// Name of the source table mapping.
        /// </summary> 
        public const string STR_SourceTableName = "SourceTableName";

        /// <summary>
        /// Name of the source schema mapping.
        /// </summary> 
        public const string STR_SourceSchemaName = "SourceSchemaName";

        /// <summary>
        /// Name of the source file path mapping.
        /// </summary> 
        public const string STR_SourceFilePath = "SourceFilePath";

        /// <summary>
        /// Name of the destination directory mapping.
        /// </summary> 
        public const string STR_DestinationDirectory = "DestinationDirectory";

        /// <summary>
        /// Name of the destination table mapping.
        /// </summary>
        public const string STR_DestinationTableName = "DestinationTableName";

        /// <summary>
        /// Name of the destination schema mapping.
        /// </summary> 
        public const string STR_DestinationTableSchema = "DestinationSchemaName";

        /// <summary>
        /// Provides the source table information.
        /// </summary>
        public TableInfo SourceTableInfo { get; set; } = new TableInfo();

        /// <summary>
        /// Provides the destination table information.
        /// </summary>
        public TableInfo DestinationTableInfo { get; set; } = new TableInfo();

        /// <summary>
        /// Provides the type of destination at which the data needs to be dumped.
        /// </summary>
        [Parameterize]
        public ExportFormatType DestinationType { get; set; } = ExportFormatType.DelimitedFile;

        /// <summary>
        /// Represents the source file path.
        /// </summary>  
        [Parameterize]
        public FilePath SourceFile { get; set; }

        /// <summary>
        /// Provides the source database connection.
        /// </summary>
        /// <remarks>
        /// This is mapped to either destination or source database connection
        /// depending on the value of SourceType.
        /// </remarks>
        /// <seealso cref="SourceType"/>
        /// <seealso cref="DestinationType"/>
        [ParameterContainer]
        public DatabaseInfo DbInfo
        {
            // With a database source this returns the source connection. For any other source it
            // returns the destination connection, so the same property serves whichever side holds
            // the database.
            get => SourceType == ExportFormatType.DatabaseTable ? _SourceDbInfo : DestinationDbInfo;
            // The setter always writes the source connection, whichever connection the getter
            // would return.
            set => _SourceDbInfo = value;
        }

        private DatabaseInfo _SourceDbInfo = new DatabaseInfo();

        /// <summary>
        /// Both the source file and the destination directory are added so that project tools see
        /// them.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat([SourceFile, DestinationDirectory]);

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            // Each check below adds its own message, so one Verify call can report several
            // problems.
            if (SourceType == ExportFormatType.DatabaseTable && (SourceTableInfo == null || string.IsNullOrWhiteSpace(SourceTableInfo.Name)))
            {
                verifier.AddMessage(name, Messages.SourceTableNameIsNotSpecified.Text);
            }

            // The "is ... or ..." pattern binds before &&, so this check applies to both file
            // source types.
            if (SourceType is ExportFormatType.DelimitedFile or ExportFormatType.FixedLengthFile && 
                (SourceFile == null || string.IsNullOrWhiteSpace(SourceFile.UncPath)))
            {
                verifier.AddMessage(name, Messages.SourceFilePathIsNotSpecified.Text);
            }

            // Both sides are compared through their destination detail strings. When they match,
            // the copy would write back into its own source database, and that is reported.
            if (DestinationType == ExportFormatType.DatabaseTable && SourceType == ExportFormatType.DatabaseTable &&
                DestinationDbInfo.GetDetail() == _SourceDbInfo.GetDetail())
            {
                verifier.AddMessage(name, Messages.DestinationDatabaseIsTheSameAsSourceDatabase.Text);
            }

            if (DestinationType is ExportFormatType.DelimitedFile or ExportFormatType.FixedLengthFile && 
                string.IsNullOrWhiteSpace(DestinationDirectory?.UncPath))
            {
                verifier.AddMessage(name, Messages.DestinationPathMustBeProvided.Text);
            }
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new RunDataDumpDataflowProcessor(context, this);
        }

        /// <summary>
        /// This builds a dataflow style output that includes warnings and errors, not the container
        /// output of the base class.
        /// </summary>
        public override object CreateOutput(ITaskMonitoringInfo info)
        {
            return new DataflowRunOutputCreator(
                isStreamlined: false).CreateDataObject(OutboundMeta, info);
        }

        public override FlowDocument LoadDocument()
        {
            // There is no child file. The document has to be assigned to Document first, or null
            // comes back.
            return Document;
        }

        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> mappedPaths, IFlowRuntimeContext context = null)
        {
            var inboundMappedValues =(IDataObject) mappedValue;
            foreach (var mappedPath in mappedPaths.Keys)
            {
                // Every mapped value is cast to string, so a non-string value throws here. Names
                // not matched by the switch are read but ignored.
                var mappedValueToApply = (string)mappedPath.GetValue(inboundMappedValues);

                switch (mappedPath.MetaElement.Name)
                {
                    case STR_SourceTableName:
                        SourceTableInfo.Name = mappedValueToApply;
                        break;
                    case STR_SourceSchemaName:
                        SourceTableInfo.Schema = mappedValueToApply;
                        break;
                    case STR_DestinationDirectory:
                        DestinationDirectory.SetPath(mappedValueToApply);
                        break;
                    case STR_DestinationTableName:
                        DestinationTableInfo.Name = mappedValueToApply;
                        break;
                    case STR_DestinationTableSchema:
                        DestinationTableInfo.Schema = mappedValueToApply;
                        break;
                    case STR_SourceFilePath:
                        SourceFile.SetPath(mappedValueToApply);
                        break;
                }
            }
        }
    }
}
