/*
 * Reads records from a text file or stream, with subclasses supplying ReadHeaderRecord, ReadRecord
 * and BuildLayoutFromFile. Open or OpenAsync must run before any read. They create the stream and
 * text reader, apply byte, offset and record skips, then call SetupForHeaderMatchingOptions, which
 * reads the header, fills _FileToLayoutFieldMap by header name or by synonym-based smart matching,
 * and validates it. Reads then go through ReadSerial or, when the parallel option is set, a
 * FileRecordReader. ProcessRecord uses the map to reorder, trim and null values before conversion.
 * OnClose releases the text reader, and the stream only when this instance owns it.
 */
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using ArrayList = System.Collections.ArrayList;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Subclasses decide how a record is split into values; this base decides which values land in
    /// which layout field and what happens to them afterwards.
    /// </summary>
    public abstract class FileReader : BaseReader
    {
        #region Member Variables

        /// <summary>
        /// Counted in StringBuilder characters, not bytes; CheckRecordForLargestSupported rejects
        /// anything longer.
        /// </summary>
        public const int _LargestSupportedRecord = 1000000; //1MB

        private const string QuoteString = "\"";
        private readonly string _SuppliedFilePath;
        /// <summary>
        /// Indexed by layout field position, and each value is the file column that feeds that
        /// field, or -1 when no column does. Init sets the identity map, e.g. [0,1,2] for three
        /// fields. Header matching then rewrites it: file headers "B,A" against layout fields A,B,C
        /// give [1,0,-1].
        /// </summary>
        protected int[] _FileToLayoutFieldMap;
        /// <summary>
        /// When true, Open may create the stream from FilePath, and OnClose or a failed record skip
        /// closes the stream.
        /// </summary>
        private bool _OwnsStream;
        /// <summary>
        /// Built only for the regular-expression filter type with a non-empty pattern; while null,
        /// every record passes that filter.
        /// </summary>
        private Regex _PreparseRegularExpression;
        private FileRecordReader _RecordReader;
        /// <summary>
        /// Set only when Open creates the stream itself. Otherwise it stays 0, and PercentComplete
        /// reports 0.
        /// </summary>
        private long _StreamLength;
        /// <summary>
        /// When set, it is used in place of Context.DocumentContext for creating the read stream.
        /// </summary>
        internal IFileContext FileContext;
        /// <summary>
        /// Maps header text to the layout fields that carry it. The key comparer follows
        /// CaseInsensitiveHeaderMatch, and BuildHeaderDictionary rejects any key that maps to more
        /// than one field.
        /// </summary>
        private Dictionary<string, List<FileField>> HeaderDict;

        #endregion Member Variables

        /// <summary>
        /// Called only by smart matching, and only when some layout field found no header of the
        /// same name. It must describe the file's own columns; a result with zero fields raises an
        /// error.
        /// </summary>
        protected abstract ILayout BuildLayoutFromFile();

        /// <summary>
        /// Must set HeaderRecord. It is called only when FirstRowContainsHeaders is set and
        /// HeaderRecord is still null.
        /// </summary>
        protected abstract void ReadHeaderRecord();

        /// <summary>
        /// Returns the next record, or null at the end; ReadFromFile calls it only while the reader
        /// is open.
        /// </summary>
        protected abstract Record ReadRecord();

        #region Accessors & C'Tors

        public string FileDescriptionForTrace { get; set; }

        /// <summary>
        /// The path is resolved through the context's parameters, falling back to the raw UNC path
        /// when there is no context or the resolution yields null. A non-zero StartOffset later
        /// makes Open seek there and skip no records.
        /// </summary>
        protected FileReader(FileLayout layout, IFlowRuntimeContext context, long startOffset = 0, long endOffset = 0)
            : 
            
            base(layout, context)
        {
            Context = context;
            
            _SuppliedFilePath = context?.ResolveParameters(layout.ReaderOptions.FilePathResolved.UncPath)
                                ?? layout.ReaderOptions.FilePathResolved.UncPath;
            Init(layout);
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        /// <summary>
        /// There is no layout and no path, so FilePath falls back to Options.FilePathResolved, and
        /// the stream is not owned.
        /// </summary>
        protected FileReader(FileReaderOptions options)
        {
            _Options = options;
            _OwnsStream = false;
        }

        /// <summary>
        /// Init runs before the path is resolved because both need the layout's options.
        /// CheckPathForNull tests the unresolved path and throws only when the layout's FilePath is
        /// blank too.
        /// </summary>
        protected FileReader(FileLayout layout, string filePath, IFlowRuntimeContext context = null)
        {
            Context = context;
            Init(layout);
            _SuppliedFilePath = context?.ResolveParameters(filePath)
                                ?? filePath;
            CheckPathForNull(filePath);
        }

        /// <summary>
        /// No layout is used, so Init is skipped and the filter expression is built directly from
        /// the supplied options. Ownership is true, so Open opens FilePath itself.
        /// </summary>
        protected FileReader(string filePath, FileReaderOptions options)
        {
            _OwnsStream = true;
            _Options = options;
            _SuppliedFilePath = filePath;
            CreateRegularExpression();
            CheckPathForNull(filePath);
        }

        /// <summary>
        /// Init sets ownership to true, so the caller's ownsStream flag has to be assigned after it
        /// to take effect.
        /// </summary>
        protected FileReader(FileLayout layout, Stream stream, bool ownsStream = false)
            : base(layout, null)
        {
            Init(layout);
            Stream = stream;
            Init(layout);
            _OwnsStream = ownsStream;
        }

        /// <summary>
        /// Because StreamReader is already set, Open skips stream creation, offsets and byte and
        /// record skipping, and goes straight to header setup.
        /// </summary>
        protected FileReader(FileLayout layout, TextReader reader)
            : base(layout, null)
        {
            _OwnsStream = false;
            StreamReader = reader;
            Init(layout);
        }

        /// <summary>
        /// A non-zero value makes CreateReader seek the stream there and Open call
        /// MoveToRecordStart, and it disables SkipFirstNRecords.
        /// </summary>
        public long StartOffset { get; set; }
        public long EndOffset { get; set; }

        /// <summary>
        /// Hides the base Layout with a FileLayout-typed view of the same _Layout field.
        /// </summary>
        public new FileLayout Layout
        {
            get => (FileLayout) _Layout;
            set => _Layout = value;
        }

        /// <summary>
        /// Multiplying before dividing keeps integer precision: a position of 250 in a length of
        /// 1000 gives 25.
        /// </summary>
        public override int PercentComplete
        {
            get
            {
                if (_StreamLength > 0)
                    return (int) (Stream.Position*100/_StreamLength);
                return 0;
            }
        }

        public FileReaderOptions Options
        {
            get => (FileReaderOptions) _Options;
            set => _Options = value;
        }

        /// <summary>
        /// Stored on Options, so any other holder of the same options object sees the change.
        /// </summary>
        public bool IsParallelReader
        {
            get => Options.UseParallelReader;
            set => Options.UseParallelReader = value;
        }

        protected Stream Stream { get; private set; }

        /// <summary>
        /// When this is non-null at Open, all stream setup is skipped.
        /// </summary>
        public TextReader StreamReader { get; private set; }

        /// <summary>
        /// A supplied path wins over the options path. When the path both starts and ends with a
        /// double quote, every quote in it is removed, e.g. "\"/data/a b.txt\"" becomes /data/a
        /// b.txt.
        /// </summary>
        public string FilePath
        {
            get
            {
                var path = _SuppliedFilePath ?? Options.FilePathResolved.UncPath;
                return path.StartsWith(QuoteString) && path.EndsWith(QuoteString) ? path.Replace(QuoteString, "") : path;
            }
        }

        public virtual Record HeaderRecord { get; set; }

        #endregion Accessors & C'Tors

        #region Startup and Initialization

        /// <summary>
        /// Sets ownership to true, takes Options from the layout's reader options, and builds an
        /// identity field map. The filter expression is created last because it reads those
        /// Options.
        /// </summary>
        private void Init(FileLayout layout)
        {
            _OwnsStream = true;
            Layout = layout;

            Options = layout.ReaderOptions;

            _FileToLayoutFieldMap = new int[layout.Fields.Count];

            for (var i = 0; i < _FileToLayoutFieldMap.Length; i++)
                _FileToLayoutFieldMap[i] = i;

            CreateRegularExpression();
        }

        /// <summary>
        /// An invalid pattern becomes a ReaderException that names the pattern and keeps the
        /// original exception as its inner exception.
        /// </summary>
        private void CreateRegularExpression()
        {
            if (Options.PreparserFilterType != PreparseFilterType.ProcessIfMatchesRegularExpression)
                return;

            if (string.IsNullOrEmpty(Options.PreparserFilterRegularExpression))
                return;

            try
            {
                _PreparseRegularExpression = new Regex(Options.PreparserFilterRegularExpression);
            }
            catch (ArgumentException ex)
            {
                throw new ReaderException(
                    string.Format(Localizable.Messages.RegularExpressionP0ForRawTextFilterIsInvalid.Text,
                                  Options.PreparserFilterRegularExpression), ex);
            }
        }

        /// <summary>
        /// Seeking to StartOffset here overrides any SkipFirstNBytes position that Open set just
        /// before. A named encoding is resolved with Encoding.GetEncoding, and failures from lookup
        /// or reader creation are wrapped with the encoding name. Both branches use a
        /// 1048576-character buffer.
        /// </summary>
        private void CreateReader(Stream stream)
        {
            if (StartOffset != 0)
                stream.Position = StartOffset;

            if (!string.IsNullOrEmpty(Options.Encoding))
            {
                try
                {
                    var encoding = Encoding.GetEncoding(Options.Encoding);

                    StreamReader = CPStreamReader.Create(stream, encoding, true, 1048576);
                }
                catch (Exception ex)
                {
                    throw new ReaderException(string.Format(Localizable.Messages.InvalidEncodingP0.Text, Options.Encoding),
                                              ex);
                }
            }
            else
            {
                //auto detect encoding if no encoding is specified
                StreamReader = CPStreamReader.Create(stream, Encoding.Default, true, 1048576);
            }
        }

        /// <summary>
        /// Throws only when both the given path and the layout's ReaderOptions.FilePath are null,
        /// empty or whitespace.
        /// </summary>
        public void CheckPathForNull(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                if (string.IsNullOrWhiteSpace(Layout?.ReaderOptions?.FilePath))
                {
                    throw new ReaderException(Localizable.Messages.PleaseProvideSourceFilePath.Text);
                }
            }
        }

        #endregion Startup and Initialization

        /// <summary>
        /// Decides from the raw record text whether the record passes the preparse filter; any
        /// filter type not listed lets every record through.
        /// </summary>
        internal bool IsPreparseValid(string recordText)
        {
            switch (Options.PreparserFilterType)
            {
                case PreparseFilterType.ProcessOnlyRecordsBeginWithValues:
                    return RecordBeginsWith(recordText, Options.ProcessOnlyRecordsStartingWith);

                case PreparseFilterType.ProcessIfMatchesRegularExpression:
                    return MatchesRegularExpression(recordText);

                default:
                    return true;
            }
        }

        private bool MatchesRegularExpression(string recordText)
        {
            if (_PreparseRegularExpression == null)
                return true;

            return _PreparseRegularExpression.IsMatch(recordText);
        }

        /// <summary>
        /// Case-sensitive ordinal prefix test, and an empty prefix accepts everything. The length
        /// guard keeps Substring from throwing: "HDR12" with "HDR" is true, while "HD" with "HDR"
        /// is false.
        /// </summary>
        private bool RecordBeginsWith(string recordText, string begin)
        {
            if (string.IsNullOrEmpty(begin))
                return true;

            if (recordText.Length < begin.Length)
                return false;

            return recordText.Substring(0, begin.Length) == begin;
        }

        protected void CheckRecordForLargestSupported(StringBuilder record)
        {
            if (record.Length > _LargestSupportedRecord)
            {
                throw new ReaderException(string.Format(
                                              Localizable.Messages
                                                         .RecordTooLarge_MaximumRecordCannotExceedP0_didYouSpecifyCorrectEncodingDelimitersAndTextQualifier.Text,
                                              _LargestSupportedRecord));
            }
        }


        /// <summary>
        /// The order matters: the stream is positioned, the text reader is created, the start is
        /// aligned, the trace is written, and records are skipped. Only then is the reader marked
        /// open and the header handled.
        /// </summary>
        public override void Open()
        {
            // Created before anything else so header matching respects the case option;
            // BuildHeaderDictionary later rebuilds it with the same comparer.
            HeaderDict = CreateHeaderDict();


            if (StreamReader == null)
            {
                try
                {
                    // The length is captured from the raw stream before it is wrapped in the
                    // 65535-byte buffer, for PercentComplete.
                    if (_OwnsStream && Stream == null)
                    {
                        Stream = CreateReadStream(FilePath, FileContext ?? Context?.DocumentContext);
                        _StreamLength = Stream.Length;
                        Stream = new BufferedStream(Stream, 65535);
                    }

                    // Sets Position directly, so this needs a seekable stream.
                    if (Options.SkipFirstNBytes != 0)
                        Stream.Position = Options.SkipFirstNBytes;

                    CreateReader(Stream);

                    // A hook that lets subclasses adjust the reader after a non-zero start offset;
                    // the base does nothing.
                    if (StartOffset != 0)
                        MoveToRecordStart();

                    AddTraceEntry();

                    // Record skipping applies only to a reader starting at offset 0. If the file
                    // holds fewer lines than requested, the reader is closed and Open returns with
                    // _IsOpen still false, so later reads return null instead of records.
                    if (StartOffset == 0 && Options.SkipFirstNRecords > 0)
                    {
                        if (!SkipRecords())
                        {
                            StreamReader?.Close();
                            if (_OwnsStream)
                                Stream?.Close();
                            return; //file doesn't have requested number of records to skip.
                        }
                    }
                }
                catch (FileNotFoundException)
                {
                    // File-not-found and CPException errors pass through unwrapped. Any other
                    // failure becomes a ReaderException naming the action, the path and the
                    // original message.
                    throw;
                }
                catch (CPException ex)
                {
                    throw ex;
                }

                catch (Exception ex)
                {
                    throw new ReaderException(string.Format(Localizable.Messages.ErrorOpeningFileP012.Text,
                                                            Context?.Action.Name, FilePath, ex.Message), ex);
                }
            }

            // Must be set before header setup: subclasses reading the header through ReadFromFile
            // would otherwise get null.
            _IsOpen = true;

            SetupForHeaderMatchingOptions();

            // Started only after header setup, so header reading is finished before parallel
            // reading begins.
            if (IsParallelReader)
                InitializeParallelRecordReading();
        }

        /// <summary>
        /// Mirrors Open step for step, except that the stream is created with
        /// CreateReadStreamAsync; any change to one should be made to the other.
        /// </summary>
        public override async Task OpenAsync()
        {
            HeaderDict = CreateHeaderDict();


            if (StreamReader == null)
            {
                try
                {
                    if (_OwnsStream && Stream == null)
                    {
                        Stream = await CreateReadStreamAsync(FilePath, FileContext ?? Context?.DocumentContext);
                        _StreamLength = Stream.Length;

                        Stream = new BufferedStream(Stream, 65535);
                    }

                    if (Options.SkipFirstNBytes != 0)
                        Stream.Position = Options.SkipFirstNBytes;

                    CreateReader(Stream);

                    if (StartOffset != 0)
                        MoveToRecordStart();

                    AddTraceEntry();

                    if (StartOffset == 0 && Options.SkipFirstNRecords > 0)
                    {
                        if (!SkipRecords())
                        {
                            StreamReader?.Close();
                            if (_OwnsStream)
                                Stream?.Close();
                            return;
                        }
                    }
                }
                catch (FileNotFoundException) { throw; }
                catch (CPException ex) { throw ex; }
                catch (Exception ex) { throw new ReaderException(string.Format(Localizable.Messages.ErrorOpeningFileP012.Text, Context?.Action.Name, FilePath, ex.Message), ex); }
            }

            _IsOpen = true;
            SetupForHeaderMatchingOptions();

            if (IsParallelReader)
                InitializeParallelRecordReading();
        }

        protected virtual void MoveToRecordStart()
        {
        }

        private void AddTraceEntry()
        {
            Context?.AddTrace(
                string.Format(Localizable.Messages.SourceP0.Text,
                              Selmerel.Core.FilePath.ToClientTrace(Context?.Host, FilePath)), TraceSeverity.Info);
        }

        /// <summary>
        /// Reads lines through ReadLine and stops early when one comes back null. With
        /// SkipFirstNRecords = 2 and a one-line file, the second read returns null, so the result
        /// is false. A file with exactly N lines returns true. The base ReadLine always returns
        /// null, so a subclass that does not override it fails any requested skip.
        /// </summary>
        private bool SkipRecords()
        {
            var rec = string.Empty;

            for (var i = 0; rec != null && i < Options.SkipFirstNRecords; i++)
                rec = ReadLine();

            return rec != null;
        }

        /// <summary>
        /// The handler is attached before Start so that errors from the worker reach
        /// RaiseUnhandledException.
        /// </summary>
        protected void InitializeParallelRecordReading()
        {
            _RecordReader = new FileRecordReader(this, Context);
            _RecordReader.UnhandledException += _RecordReader_UnhandledException;
            _RecordReader.Initialize();
            _RecordReader.Start();
        }

        private void _RecordReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        #region HEADER RECORD LOGIC

        /// <summary>
        /// Does nothing unless FirstRowContainsHeaders is set. UseFieldHeaders maps columns by name
        /// and the smart mode may fall back to synonyms. In every case ValidateHeader then checks
        /// the header against the layout.
        /// </summary>
        protected void SetupForHeaderMatchingOptions()
        {
            if (Options.FirstRowContainsHeaders)
            {
                if (HeaderRecord == null)
                {
                    ReadHeaderRecord();
                }

                if (Layout != null && HeaderRecord != null)
                {
                    if (Options.ColumnMatching == ColumnMatching.UseFieldHeaders)
                    {
                        BuildFileToLayoutMap(HeaderRecord.RecordValues);
                    }
                    else if (Options.ColumnMatching == ColumnMatching.UseSmartMapWithSynonymDictionary)
                    {
                        BuildSmartMatch();
                    }

                    ValidateHeader();
                }
            }
        }

        /// <summary>
        /// Exact header matching is tried first. Synonym matching runs only when at least one
        /// layout field is left at -1, and it then replaces the whole map.
        /// </summary>
        private void BuildSmartMatch()
        {
            BuildFileToLayoutMap(HeaderRecord.RecordValues);

            if (!_FileToLayoutFieldMap.Any(item => item == -1))
            {
                return;
            }

            var fileLayout = BuildLayoutFromFile();
            
            if (fileLayout.Fields.Count == 0)
                throw new ReaderException(Localizable.Messages.FileContainsNoData.Text);

            var response = RunMatchFinder(fileLayout);

            SetFileToLayoutMatch(response);
        }

        /// <summary>
        /// Resets every entry to -1, then points each matched layout field (the target) at its file
        /// column (the source). Each MetaElement's Tag carries the FileField it was built from.
        /// </summary>
        private void SetFileToLayoutMatch(MatchResponse response)
        {
            _FileToLayoutFieldMap.SetAll(-1);

            foreach (var item in response.Items)
            {
                var sourceField = (FileField) ((MetaElement) item.Source).Tag;
                var targetField = (FileField) ((MetaElement) item.Target).Tag;

                _FileToLayoutFieldMap[targetField.Index] = sourceField.Index;
            }
        }

        /// <summary>
        /// Needs a synonym dictionary and compatible data types. The &amp;&amp; and || split the
        /// test into two independent failures: fewer matches than layout fields without
        /// MissingFieldsOK, or fewer than file fields without IgnoreExtraFields. For example, 5
        /// layout fields, 6 file fields and 5 matches pass only with IgnoreExtraFields.
        /// </summary>
        private MatchResponse RunMatchFinder(ILayout fileLayout)
        {
            var dictionary = Context.DocumentContext.SynonymDictionary;
            
            if (dictionary is null)
                throw new ReaderException(Localizable.Messages.ASynonymDictionaryIsRequiredForSynonymBasedAutoMap.Text);

            var sourceMetaElements = fileLayout.Fields.Cast<FileField>().Select(item => new MetaElement(item.Header, item.DataType)
            { Tag = item }).ToArray();

            var targetMetaElements = Layout.Fields.Cast<FileField>().Select(item => new MetaElement(item.Header, item.DataType)
            { Tag = item }).ToArray();

            var matchFinder = new MatchFinder(dictionary, MatchFinderDataTypeOption.DataTypeMustBeCompatible);

            var request = new MatchRequest
            {
                Sources = sourceMetaElements,
                Targets = targetMetaElements
            };
            var response = matchFinder.FindMatches(request);
                
            AddFieldsMatchedTrace(response.Items);

            if (response.Items.Count < targetMetaElements.Length && !Options.MissingFieldsOK || response.Items.Count < sourceMetaElements.Length && !Options.IgnoreExtraFields)
            {
                AddMatchErrorTraceEntries(response.Items);
                throw new ReaderException(Localizable.Messages.SmartMatchWasUnableToMapAllFields_SeePreviousTraceMessages.Text);
            }

            return response;
        }

        /// <summary>
        /// Writes one trace line per layout header that no match targets. DistinctBy collapses
        /// repeated headers so that ToDictionary does not throw on a duplicate key.
        /// </summary>
        private void AddMatchErrorTraceEntries(List<MatchResponseItem> items)
        {
            var targetDict = Layout.Fields.Cast<FileField>()
                                   .DistinctBy(item => item.Header)
                                   .ToDictionary(item => item.Header, item => item);

            foreach (var field in targetDict.Where(dictItem =>
                                                       !items.Select(match => match.Target.Name)
                                                             .Contains(dictItem.Key)))
            {
                Context?.TraceWriter.WriteJobTrace(TraceEvent.ReaderLog, string
                    .Format(Localizable.Messages.SmartMatchWasUnableToMatchFileFieldP0_PleaseUpdateYourSynonymDictionary.Text,
                            field.Key));
            }
        }

        /// <summary>
        /// One trace entry per match, giving both names, the stage and the match strength.
        /// </summary>
        private void AddFieldsMatchedTrace(List<MatchResponseItem> items)
        {
            foreach (var item in items)
            {
                Context?.TraceWriter.WriteActionTraceSql(TraceEvent.ReaderInfo, Name, null, string
                        .Format(Localizable.Strings
                                .FileFieldP0WasMappedToLayoutFieldP1WithMatchStrengthOfP3AtStageP2InTheMatchingProcess, item.Source.Name
                                ,item.Target.Name, item.Stage, item.MatchStrength));
            }
        }

        /// <summary>
        /// Rebuilds the header lookup, resets the map to -1, then assigns each non-empty header
        /// column to its layout field. Unknown headers are ignored, and when two columns share a
        /// header the later one wins. Header ["Id","","Name"] against layout [Name, Id] gives
        /// [2,0].
        /// </summary>
        protected void BuildFileToLayoutMap(ArrayList headerRecord)
        {
            BuildHeaderDictionary();

            _FileToLayoutFieldMap.SetAll(-1);

            for (var i = 0; i < headerRecord.Count; i++)
            {
                var key = (string) headerRecord[i];
                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                List<FileField> fields;
                if (HeaderDict.TryGetValue(key, out fields))
                {
                    var @field = fields[0];
                    _FileToLayoutFieldMap[@field.Index] = i;
                }
            }
        }

        /// <summary>
        /// An empty header lookup whose key comparison follows the case-insensitive option.
        /// </summary>
        private Dictionary<string, List<FileField>> CreateHeaderDict()
        {
            return new Dictionary<string, List<FileField>>(Options.CaseInsensitiveHeaderMatch
                                                               ? JaldaLinContext.Comparers
                                                                       .CaseInsensitiveComparer
                                                               : JaldaLinContext.Comparers.CaseSensitiveComparer);
        }

        /// <summary>
        /// Registers every header of every layout field, then throws a TransferException listing
        /// the field names for any header text shared by more than one field. Under the
        /// case-insensitive comparer, "ID" on one field and "id" on another collide.
        /// </summary>
        private void BuildHeaderDictionary()
        {
            HeaderDict = CreateHeaderDict();

            foreach (FileField @field in Layout.Fields)
            {
                foreach (var header in @field.Headers)
                {
                    AddToHeaderDict(@field, header);
                }
            }

            foreach (var pair in HeaderDict)
            {
                if (pair.Value.Count > 1)
                {
                    var fieldNames = pair.Value.Select(item => item.Name)
                                         .ToDelimitedString(",");
                    throw new TransferException(
                        string.Format(Localizable.Messages
                                                 .HeaderP0MatchesMultipleFieldsP1_PleaseCheckHeaderAndAlternateHeadersForDuplication.Text,
                                      pair.Key, fieldNames));
                }
            }
        }

        /// <summary>
        /// Blank headers are skipped. The Contains check stops a field whose own headers repeat
        /// from being listed twice and so triggering the duplicate error.
        /// </summary>
        private void AddToHeaderDict(FileField @field, string header)
        {
            if (string.IsNullOrWhiteSpace(header))
            {
                return;
            }

            List<FileField> list;
            if (!HeaderDict.TryGetValue(header, out list))
            {
                list = new List<FileField>();
                HeaderDict[header] = list;
            }
            if (!list.Contains(@field))
            {
                list.Add(@field);
            }
        }


        /// <summary>
        /// Returns the first column whose trimmed text equals the field's Header, with case
        /// handling set by the option, or -1 when none matches.
        /// </summary>
        protected int GetFieldIndexInFileHeader(BaseField @field, ArrayList headerRecord)
        {
            for (var i = 0; i < headerRecord.Count; i++)
            {
                var item = (string) headerRecord[i];
                if (AreEqual(item, @field.Header, Options.CaseInsensitiveHeaderMatch))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Rebuilds the values in layout order, so afterwards the count always equals the map
        /// length. With map [1,0,-1] and values ["a","b"], the result is ["b","a",null]. Unmapped
        /// file columns are dropped, and positions beyond the record's length become null.
        /// </summary>
        protected void ResequenceRecordFields(ArrayList record)
        {
            var resequencedRecord = new object[_FileToLayoutFieldMap.Length];

            for (var i = 0; i < _FileToLayoutFieldMap.Length; i++)
            {
                if (_FileToLayoutFieldMap[i] >= 0 && record.Count > _FileToLayoutFieldMap[i])
                {
                    resequencedRecord[i] = record[_FileToLayoutFieldMap[i]];
                }
            }

            record.Clear();
            record.AddRange(resequencedRecord);
        }

        /// <summary>
        /// Row 0 appends each trimmed value as a new column. Later rows join onto the existing
        /// column with a space, so "Unit" in row 0 and "Price" in row 1 at column 0 give "Unit
        /// Price". A null value is treated as an empty string.
        /// </summary>
        protected void SetHeaderFieldValue(int headerRow, int column, object value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            if (headerRow == 0 || HeaderRecord.RecordValues.Count <= column)
            {
                HeaderRecord.RecordValues.Add(Convert.ToString(value)
                                                     .Trim());
            }
            else
            {
                if (HeaderRecord.RecordValues.Count > column)
                {
                    var strColumn = Convert.ToString(HeaderRecord.RecordValues[column]);
                    HeaderRecord.RecordValues[column] = strColumn + " " + Convert.ToString(value)
                                                                                 .Trim();
                }
                else
                {
                    HeaderRecord.RecordValues.Add(value);
                }
            }
        }

        #endregion HEADER RECORD LOGIC

        #region Implementation of Reader Interface

        /// <summary>
        /// Used by SkipRecords; subclasses that support record skipping override it.
        /// </summary>
        internal virtual string ReadLine()
        {
            return null;
        }

        internal Record ReadFromFile()
        {
            if (!_IsOpen)
            {
                return null;
            }

            return ReadRecord();
        }

        /// <summary>
        /// Takes records from the background record reader; returns null if that reader was never
        /// set up.
        /// </summary>
        protected RecordObject ReadParallel()
        {
            return _RecordReader?.GetNextRecord();
        }

        /// <summary>
        /// A closed reader yields null here, whereas ReadSerial throws.
        /// </summary>
        protected override RecordObject ReadNextRecord()
        {
            if (!_IsOpen)
            {
                return null;
            }

            if (!IsParallelReader)
            {
                return ReadSerial();
            }

            return ReadParallel();
        }

        /// <summary>
        /// With SkipNullRecords, reading continues while every field is null. The test runs after
        /// ProcessRecord, so values emptied by TreatEmptyStringAsNull count as null. Reaching the
        /// end during that loop returns null.
        /// </summary>
        internal RecordObject ReadSerial()
        {
            if (!_IsOpen)
            {
                throw new ReaderException(Localizable.Messages.AttemptToReadFromUnopenedReader_ReaderMustBeOpenedFirst.Text);
            }

            var record = ReadFromFile();
            if (record == null)
            {
                return null;
            }

            ProcessRecord(record);
            if (Options.SkipNullRecords)
            {
                while (record.IsEveryFieldNull)
                {
                    record = ReadFromFile();

                    if (record == null)
                        break;

                    ProcessRecord(record);
                }

                if (record == null)
                {
                    return null;
                }
            }

            return record;
        }

        internal virtual void ParseRecord(Record record)
        {
        }

        /// <summary>
        /// Parsing always runs. Reordering, trimming and nulling run only with a layout, and they
        /// must come before CommitRecordValues and ConvertRecord so that conversion sees the final
        /// values.
        /// </summary>
        internal void ProcessRecord(Record record)
        {
            ParseRecord(record);
            if (Layout != null && record != null)
            {
                PerformPostReadProcessing(record);
                record.CommitRecordValues();
                ConvertRecord(record);
            }
        }

        /// <summary>
        /// Header-based modes reorder values into layout order. Sequence mode with
        /// IgnoreExtraFields drops values beyond the record's meta element count. Trimming runs
        /// before the empty check, so "  " becomes null when both options are on.
        /// </summary>
        private void PerformPostReadProcessing(Record record)
        {
            if (Options.ColumnMatching == ColumnMatching.UseFieldHeaders ||
                Options.ColumnMatching == ColumnMatching.UseSmartMapWithSynonymDictionary)
            {
                ResequenceRecordFields(record.RecordValues);
            }

            if (Options.IgnoreExtraFields && Options.ColumnMatching == ColumnMatching.UseFieldSequence)
            {
                for (var i = record.RecordValues.Count - 1; i >= record.Meta.Elements.Count; i--)
                    record.RecordValues.RemoveAt(i);
            }

            for (var i = 0; i < record.RecordValues.Count; i++)
            {
                var value = record.RecordValues[i];
                if (Options.TrimStrings)
                {
                    if (value is string @string)
                    {
                        value = @string.Trim();
                        record.RecordValues[i] = value;
                    }
                }

                if (Options.TreatEmptyStringAsNull)
                {
                    if (value is string @string)
                    {
                        if (@string.Length == 0)
                        {
                            record.RecordValues[i] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A hook for subclasses; the base treats no character as binary.
        /// </summary>
        protected virtual bool IsBinary(int c)
        {
            return false;
        }

        /// <summary>
        /// Returns early unless open, so repeated calls do nothing. The parallel reader is closed
        /// first, then the text reader, then the stream, and the stream only when owned.
        /// </summary>
        protected override void OnClose()
        {
            if (!_IsOpen)
            {
                return;
            }

            _IsOpen = false;
            _RecordReader?.Close();

            StreamReader?.Close();
            StreamReader?.Dispose();

            if (_OwnsStream)
            {
                Stream?.Close();
            }
        }

        /// <summary>
        /// Closes the reader through the base Close before the base termination runs.
        /// </summary>
        protected override void OnTerminate()
        {
            base.Close();
            base.OnTerminate();
        }

        #endregion Implementation of Reader Interface

        #region Delimited header-specific methods

        /// <summary>
        /// Under UseFieldHeaders the header values are reordered by the same map as data records,
        /// so each header position lines up with its layout field. Under sequence mode with
        /// IgnoreExtraFields, surplus header columns are cut first so the count checks that follow
        /// pass.
        /// </summary>
        public virtual void ValidateHeader()
        {
            if (HeaderRecord == null)
            {
                return;
            }

            if (Layout != null && Options.ColumnMatching == ColumnMatching.UseFieldHeaders)
            {
                BuildFileToLayoutMap(HeaderRecord.RecordValues);
                ResequenceRecordFields(HeaderRecord.RecordValues);
            }

            if (Layout != null && Options.IgnoreExtraFields && Options.ColumnMatching == ColumnMatching.UseFieldSequence)
            {
                for (var i = HeaderRecord.RecordValues.Count - 1; i >= Layout.Fields.Count; i--)
                    HeaderRecord.RecordValues.RemoveAt(i);
            }

            RuntimeOptionsValidations();
        }
        
        /// <summary>
        /// Sequence mode needs exactly as many header columns as layout fields; otherwise more
        /// header columns than fields fail unless IgnoreExtraFields is set. Under UseFieldHeaders,
        /// each layout field records the header text at its reordered position, which is null when
        /// that field had no matching column.
        /// </summary>
        private void RuntimeOptionsValidations()
        {
            if (Options.ColumnMatching == ColumnMatching.UseFieldSequence &&
                HeaderRecord.RecordValues.Count != Layout.Fields.Count)
            {
                throw new ReaderException(string.Format(
                                              Localizable.Messages
                                                         .SourceFileHeaderRecordHasP0FieldsWhileRecordLayoutHasP1Fields.Text,
                                              HeaderRecord.RecordValues.Count, Layout.Fields.Count));
            }

            if (!Options.IgnoreExtraFields && HeaderRecord.RecordValues.Count > Layout.Fields.Count)
            {
                throw new ReaderException(string.Format(
                                              Localizable.Messages
                                                         .TheSourceFileHasMoreFieldsP0ThanTheSourceLayoutP1_SelectIgnoreExtraFieldsInReaderOptionsToSuppressThisMessage.Text,
                                              HeaderRecord.RecordValues.Count, Layout.Fields.Count));
            }

            if (Options.FirstRowContainsHeaders)
            {
                if (Options.ColumnMatching == ColumnMatching.UseFieldSequence)
                {
                    for (var i = 0; i < HeaderRecord.RecordValues.Count; i++)
                    {
                        // Positional header comparison follows the case-insensitive option, and
                        // surrounding spaces are trimmed.
                        if (!AreEqual(Layout.Fields[i].Header, (string) HeaderRecord.RecordValues[i], Options.CaseInsensitiveHeaderMatch))
                        {
                            throw new ReaderException(string.Format(
                                                          Localizable.Messages
                                                                     .ColumnHeaderP0InColumnP1DoesNotMatchWithLayoutHeaderP2.Text,
                                                          HeaderRecord.RecordValues[i], i, Layout.Fields[i].Name));
                        }
                    }
                }
                else if (Options.ColumnMatching == ColumnMatching.UseFieldHeaders)
                {
                    for (var i = 0; i < HeaderRecord.RecordValues.Count; i++)
                    {
                        if (i < Layout.Fields.Count)
                            Layout.Fields[i].HeaderInCurrentFile = (string) HeaderRecord.RecordValues[i];
                    }
                }
            }
        }
        

        #endregion Delimited header-specific methods

        /// <summary>
        /// Two nulls are equal and a single null never matches; otherwise both sides are trimmed
        /// before comparing.
        /// </summary>
        private bool AreEqual(string str1, string str2, bool caseInsensitive)
        {
            if (str1 == null && str2 == null)
            {
                return true;
            }

            if (str1 == null || str2 == null)
            {
                return false;
            }

            if (caseInsensitive)
            {
                return string.Equals(str1.Trim(), str2.Trim(),
                                     JaldaLinContext.Comparers.CaseInsensitiveStringComparison);
            }

            return str1.Trim() == str2.Trim();
        }

        /// <summary>
        /// Takes the name part of the quote-stripped FilePath, e.g. /data/in.csv gives in.csv.
        /// </summary>
        [Function("Returns name of the source file.")]
        [Category("Action Specific")]
        public virtual string GetFileName()
        {
            return Path.GetFileName(FilePath);
        }

        [Function("Returns full path of of the source file.")]
        [Category("Action Specific")]
        public virtual string GetFilePath()
        {
            return FilePath;
        }
    }
}
