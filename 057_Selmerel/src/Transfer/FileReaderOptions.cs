/*
 * Holds the settings for reading records from a file: the path, header handling, column matching,
 * value formats, encoding, record skipping and a pre-parse text filter. Most settings are public
 * fields or properties marked as XML attributes, and FilePath exposes the path inside
 * FilePathResolved as a string. Verify runs the base checks first and then checks the path, which
 * may be local, on the network or in the cloud through the document's file connections. It then
 * applies the header and record-range rules and the pre-parse filter. Every problem is added to
 * the context's error list instead of being thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    [Serializable]
    public class FileReaderOptions : ReaderOptions
    {
        public bool DeleteFileWhenDone;

        [XmlAttribute]
        public bool IgnoreLastRow;

        [XmlAttribute]
        public bool MakeAllFieldsAsStringInBuildLayout;

        [XmlAttribute]
        public bool MissingFieldsOK;

        [XmlAttribute]
        public PreparseFilterType PreparserFilterType;

        [XmlAttribute]
        public int SkipFirstNRecords;
        [XmlAttribute]
        public string BooleanFormatToUse = string.Empty;

        [XmlAttribute]
        public bool CaseInsensitiveHeaderMatch = true;

        /// <summary>
        /// UseFieldSequence is the starting value, but Clear switches it to UseFieldHeaders.
        /// </summary>
        [XmlAttribute]
        public ColumnMatching ColumnMatching = ColumnMatching.UseFieldSequence;

        [XmlAttribute]
        public string DateFormatToUse = string.Empty;

        /// <summary>
        /// Stored as the encoding's web name; the default is UTF-8's, "utf-8".
        /// </summary>
        [XmlAttribute]
        public string Encoding = System.Text.Encoding.UTF8.WebName;

        [XmlAttribute]
        public int HeaderRowCount = 1;

        /// <summary>
        /// True at construction, but false after Clear.
        /// </summary>
        [XmlAttribute]
        public bool IgnoreExtraFields = true;

        [XmlAttribute]
        public string IntegerFormatToUse = string.Empty;

        /// <summary>
        /// 5000 at construction, but Clear sets it to 50.
        /// </summary>
        [XmlAttribute]
        public int NumberOfRecordsToReadForLayoutBuilding = 5000;

        public string PreparserFilterRegularExpression = string.Empty;

        [XmlAttribute]
        public string RealFormatToUse = string.Empty;

        [XmlAttribute]
        public bool SkipNullRecords = true;

        [XmlAttribute]
        public bool TreatEmptyStringAsNull = true;

        [XmlAttribute]
        public bool TrimStrings = true;

        [XmlAttribute]
        public bool UseParallelReader = true;

        public FilePath FilePathResolved { get; set; } = new FilePath();

        public bool UseParallelStream = true;
        /// <summary>
        /// Backing field for FirstRowContainsHeaders. It starts true while
        /// TreatAsIfFirstRowContainsHeaders starts false, so the two differ until the setter runs.
        /// </summary>
        private bool _firstRowContainsHeaders = true;

        public FileReaderOptions(){}

        public FileReaderOptions(ReaderOptions source)
            : base(source)
        {
            // Settings are copied only from another FileReaderOptions; settings not listed, such
            // as NumberOfRecordsToReadForLayoutBuilding, TrimStrings, UseParallelReader,
            // PartitionFile and NullValueString, keep their defaults.
            if (source is not FileReaderOptions opts)
            {
                return;
            }
            // The FilePath object is assigned rather than rebuilt, so both option objects share
            // it, and a later FilePath change on one shows in the other.
            FilePathResolved = opts.FilePathResolved;
            ColumnMatching = opts.ColumnMatching;
            // This goes through the setter, so TreatAsIfFirstRowContainsHeaders also takes the
            // source's header flag rather than its own value.
            FirstRowContainsHeaders = opts.FirstRowContainsHeaders;
            CaseInsensitiveHeaderMatch = opts.CaseInsensitiveHeaderMatch;
            IgnoreExtraFields = opts.IgnoreExtraFields;
            MissingFieldsOK = opts.MissingFieldsOK;
            IgnoreLastRow = opts.IgnoreLastRow;
            DateFormatToUse = opts.DateFormatToUse;
            BooleanFormatToUse = opts.BooleanFormatToUse;
            RealFormatToUse = opts.RealFormatToUse;
            IntegerFormatToUse = opts.IntegerFormatToUse;
            SkipNullRecords = opts.SkipNullRecords;
            Encoding = opts.Encoding;
            SkipFirstNRecords = opts.SkipFirstNRecords;
            HeaderRowCount = opts.HeaderRowCount;
            ProcessOnlyRecordsStartingWith = opts.ProcessOnlyRecordsStartingWith;
            PreparserFilterType = opts.PreparserFilterType;
            PreparserFilterRegularExpression = opts.PreparserFilterRegularExpression;
            TreatEmptyStringAsNull = opts.TreatEmptyStringAsNull;
            DeleteFileWhenDone = opts.DeleteFileWhenDone;
            UseParallelStream = opts.UseParallelStream;
        }

        [XmlAttribute]
        public bool FirstRowContainsHeaders
        {
            get => _firstRowContainsHeaders;
            set
            {
                // This also overwrites TreatAsIfFirstRowContainsHeaders; set that property
                // afterwards if the two must differ.
                _firstRowContainsHeaders = value;
                TreatAsIfFirstRowContainsHeaders = value;
            }
        }

        public FilePath HierarchyDefinitionPath { get; set; } = new FilePath();

        [XmlAttribute]
        public bool TreatAsIfFirstRowContainsHeaders { get; set; }

        [XmlAttribute]
        public string FilePath
        {
            // Reads and writes the path inside FilePathResolved, so replacing FilePathResolved
            // changes what this returns.
            get => FilePathResolved.Path;
            set => FilePathResolved.Path = value;
        }

        [XmlAttribute]
        public string NullValueString { get; set; }

        [XmlAttribute] 
        public bool PartitionFile { get; set; }

        [XmlAttribute] 
        public int PartitionCount { get; set; } = 1;

        [XmlAttribute]
        public bool UseMemoryMappedFile { get; set; } = false;

        public int SkipFirstNBytes { get; set; }

        public string ProcessOnlyRecordsStartingWith { get; set; } = string.Empty;

        public override void Clear()
        {
            base.Clear();

            // Some reset values differ from the field initializers: headers-based column matching,
            // IgnoreExtraFields false and 50 layout records. Settings not named here, such as
            // SkipFirstNRecords and TrimStrings, keep their current values.
            FilePathResolved = new FilePath();
            ColumnMatching = ColumnMatching.UseFieldHeaders;
            FirstRowContainsHeaders = true;
            CaseInsensitiveHeaderMatch = true;
            IgnoreExtraFields = false;
            MissingFieldsOK = false;
            IgnoreLastRow = false;
            DateFormatToUse = string.Empty;
            BooleanFormatToUse = string.Empty;
            RealFormatToUse = string.Empty;
            IntegerFormatToUse = string.Empty;
            SkipNullRecords = true;
            NumberOfRecordsToReadForLayoutBuilding = 50;
            Encoding = System.Text.Encoding.UTF8.WebName;
            ProcessOnlyRecordsStartingWith = string.Empty;
            PreparserFilterType = PreparseFilterType.ProcessAll;
            HeaderRowCount = 1;
            TreatEmptyStringAsNull = true;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            VerifyPath(context, contextIndex, contextType);

            // Matching missing fields needs header names, so MissingFieldsOK is reported when the
            // first row holds no headers.
            if (MissingFieldsOK && !FirstRowContainsHeaders)
            {
                context.Errors.Add(
                    new VerificationMessage(Messages.MissingFieldsOKCanBeSetOnlyIfTheFirstRowContainsHeaders.Text,
                        "",
                        contextIndex,
                        contextType));

            }

            // Equal start and end records pass; only a start beyond the end is reported.
            if (StartRecord > EndRecord)
            {
                context.Errors.Add(
                    new VerificationMessage(
                        Messages.TheStartRecordCannotBeGreaterThanTheEndRecordInTheRecordRangeOptions.Text,
                        "",
                        contextIndex,
                        contextType));
            }

            VerifyPreparseFilterOptions(context, contextIndex, contextType);
        }

        public void VerifyPath(VerificationContext context, int contextIndex, object contextType)
        {
            VerifyFilePath(context, contextIndex, contextType);
            VerifyCloudPath(context, contextIndex, contextType);
        }

        private void VerifyFilePath(VerificationContext context, int contextIndex, object contextType)
        {
		    // Transformation actions and email paths skip the existence check.
		    if (IsTransformation(context))
		    {
		        return;
		    }
			if (EmailPath.IsEmailPath(FilePath))
		    {
		        return;
		    }
            // A path counts as missing when it is empty, or when it is not a cloud path and no
            // local or network file is found; cloud paths are left to VerifyCloudPath.
            var pathIsMissing = FilePath == string.Empty ||
                                (!CloudPath.IsCloudPath(FilePath) && !File.Exists(FilePath) && !ExistsOnNetwork(FilePath));

            if (pathIsMissing)
            {
                var model =
                    new VerificationMessage(
                        string.Format(Messages.InvalidPathOrFileDoesNotExistP0.Text, FilePath));
                context.Errors.Add(model);
            }
        }

        private void VerifyCloudPath(VerificationContext context, int contextIndex, object contextType)
        {
            if (IsTransformation(context))
            {
                return;
            }

            var layoutVerificationContext = context as LayoutVerificationContext;

            // Runs only with a layout verification context, which carries the document's file
            // connections, and only for cloud paths.
            if (layoutVerificationContext == null || !CloudPath.IsCloudPath(FilePath))
            {
                return;
            }

            var uniformPath = new UriPath(FilePath);
            // The connection key is the text before the first backslash of the rebuilt path, so
            // nodes joined as conn\data\a.csv give conn.
            var cloudPath = uniformPath.Nodes.ToDelimitedPath(CloudConstants.BackSlashString).Split('\\')[0];
            var connectionExists = layoutVerificationContext.DocumentContext.FileConnectionInfos.ContainsKey(cloudPath);
 
            if (!connectionExists)
            {
                var model =
                    new VerificationMessage(
                        string.Format(Messages.ConnectionIsNotFoundP0.Text, cloudPath));
                context.Errors.Add(model);
                // Without a connection the file lookup cannot run, so the method stops here.
                return;
            }

            if (!CloudPath.FileExists(FilePath, layoutVerificationContext.DocumentContext))
            {
                var model = new VerificationMessage(string.Format(Messages.InvalidPathOrFileDoesNotExistP0.Text, FilePath));
                context.Errors.Add(model);
            }
        }

        // Important: Documents transformation execution will fail if we do not allow verification of the main file path
        // Thus disregarding the path verification 
        private bool IsTransformation(VerificationContext context)
        {
            // True only for a layout context whose item supports action roles and currently has
            // the Transformation role.
            if (context is LayoutVerificationContext layoutContext &&
                layoutContext.ItemData is ISupportsActionRoleChange action)
            {
                return action.ActionRole == FlowActionRole.Transformation;
            }

            return false;
        }

        private bool ExistsOnNetwork(string FilePath)
        {
            try
            {
                // Returns true only when the file exists and CPFileStream opens it for reading;
                // any exception while checking or opening gives false.
                if (!File.Exists(FilePath))
                {
                    return false;
                }
                using var stream = CPFileStream.CreateRead(FilePath);
                return stream != null;
            }
            catch
            {
                return false;
            }
        }

        private void VerifyPreparseFilterOptions(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Filter types other than the two handled below add no errors.
            if (PreparserFilterType == PreparseFilterType.ProcessAll)
            {
                return;
            }

            if (PreparserFilterType == PreparseFilterType.ProcessOnlyRecordsBeginWithValues)
            {
                // A value made only of whitespace counts as missing.
                if (string.IsNullOrEmpty(ProcessOnlyRecordsStartingWith) || string.IsNullOrEmpty(ProcessOnlyRecordsStartingWith.Trim()))
                {
                    context.Errors.Add(
                        new VerificationMessage(
                            Messages.ForProcessRecordOnlyIfItBeginsWithOptionYouMustProvideTheValue.Text,
                            string.Empty,
                            contextIndex,
                            contextType));
                    return;
                }
            }
            else if (PreparserFilterType == PreparseFilterType.ProcessIfMatchesRegularExpression)
            {
                // A blank expression is reported, and VerifyRegularExpression still runs; it skips
                // blank input, so only one error is raised.
                if (string.IsNullOrEmpty(PreparserFilterRegularExpression) ||
                    string.IsNullOrEmpty(PreparserFilterRegularExpression.Trim()))
                {
                    context.Errors.Add(
                        new VerificationMessage(Messages.ForProcessRecordOnlyIfMatchesRegularExpressionYouMustProvideTheValue.Text,
                            string.Empty,
                            contextIndex,
                            contextType));
                }
                VerifyRegularExpression(context, contextIndex, contextType);
            }
        }

        private  void VerifyRegularExpression(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            if (string.IsNullOrEmpty(PreparserFilterRegularExpression) ||
                string.IsNullOrEmpty(PreparserFilterRegularExpression.Trim()))
            {
                return;
            }

            try
            {
                // The pattern is compiled only to test it. An invalid pattern throws from the
                // Regex constructor, and the exception text and details are put into the message.
                var rex = new System.Text.RegularExpressions.Regex(PreparserFilterRegularExpression);
            }
            catch (Exception ex)
            {
                context.Errors.Add(
                    new VerificationMessage(
                        string.Format(Messages.RawTextFilterRegularExpressionP0IsInvalid_P1.Text, PreparserFilterRegularExpression, ex.Message),
                        string.Empty,
                        contextIndex,
                        contextType)
                    {
                        ErrorInfo = new ErrorInfo(ex)
                    });
            }
        }
    }
}
