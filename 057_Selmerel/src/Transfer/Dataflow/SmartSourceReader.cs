/*
 * Reads records from a source file whose fields are matched automatically to the item's output
 * layout. Open builds the source-to-output field map, including any override-file expressions, and
 * optionally writes audit CSV files. It then checks for unmapped output fields and only afterwards
 * opens the inner file reader. ReadNextRecord either relabels each source record with the output
 * layout, when source and output match field for field, or rebuilds it through the map processor
 * and the override processor. For tree layouts it also wraps the result under the root object.
 * Close, Terminate and Dispose are forwarded to the inner reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class SmartSourceReader : BaseReader
    {
        private DataflowItemDataSmartDocumentSource _itemData;
        private string _filePath;
        private IReader _reader;
        /// <summary>
        /// This stays null when no override file is configured. Every later use checks for null and
        /// treats that case as having no overrides.
        /// </summary>
        private MatchingOverrideProcessor matchingOverrideProcessor;
        private IMapProcessor _mapProcessor;

        private Dictionary<string, Mapper> _SourceToOutputMap;
        /// <summary>
        /// This is true only when every map entry maps a field to the same-named field, every
        /// output field has an entry, and the source field names equal the output names in the same
        /// order. In that case ReadNextRecord skips mapping entirely.
        /// </summary>
        private bool _AreAllFieldsMapped;

        private SmartMatchContext? MatchContext => _itemData.SmartMatchOptions;

        public SmartSourceReader(DataflowItemDataSmartDocumentSource itemData, IFlowRuntimeContext context, string filePath)
            : base(itemData.Layout, context)
        {
            _itemData = itemData;
            _filePath = filePath;
        }

        public override void Open()
        {
            var fileLayout = GetFileLayout();
            fileLayout.Name = "Source";

            // The order is required: the audit writer and the unmapped-field check both read
            // _SourceToOutputMap and matchingOverrideProcessor, which are set here. The reader is
            // created last so records are only read once mapping is ready.
            BuildSourceToOutputMap(fileLayout);
            WriteAuditTrailFiles(fileLayout);
            ProcessRemainingFieldActions();
            CreateReader(fileLayout);
        }

        private BaseLayout GetFileLayout()
        {
            var readerOptions = _itemData.FileReaderOptions;
            return FileLayoutBuilderFactory.CreateLayout(_filePath, readerOptions, Context);
        }

        private void InitializeOverrideFile(BaseLayout fileLayout)
        {
            // This is the same path check the override processor makes. Returning here leaves
            // matchingOverrideProcessor null, so ApplyOverrides stops early.
            if (string.IsNullOrWhiteSpace(_itemData.MatchingOverrideFile.OverrideFilePath.UncPath))
            {
                return;
            }
            
            matchingOverrideProcessor = new MatchingOverrideProcessor(fileLayout, _itemData, Context);
            matchingOverrideProcessor.UnhandledException += (_, args) => RaiseUnhandledException(args);
            matchingOverrideProcessor.Initialize();
        }

        private void WriteAuditTrailFiles(BaseLayout fileLayout)
        {
            // No audit files are written while previewing. A null Context counts as not
            // previewing.
            if (Context?.IsPreviewing ?? false)
            {
                return;
            }
            
            if (!string.IsNullOrWhiteSpace(_itemData.WriteSourceFileLayoutToFile.UncPath))
            {
                WriteInputLayoutToDelimitedFile(fileLayout, _itemData.WriteSourceFileLayoutToFile.UncPath);
            }

            if (!string.IsNullOrWhiteSpace(_itemData.WriteFieldMapsToFile.UncPath))
            {
                WriteMapsToDelimitedFile(_itemData.WriteFieldMapsToFile.UncPath);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // The inner reader exists only after Open has reached CreateReader, hence the
                // null-conditional.
                _reader?.Dispose();
            }
        }    

        protected override void OnClose()
        {
            base.OnClose();
            _reader?.Close();
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            _reader?.Terminate();
        }

        #region Private Methods

        /// <summary>
        /// Create a reader for processing records from the source file
        /// </summary>
        private void CreateReader(BaseLayout fileLayout)
        {
            _reader = ReaderFactory.CreateReader(fileLayout, Context);
            _reader.UnhandledException += (_, args) => RaiseUnhandledException(args);
            _reader.Initialize();
        }

        private bool AreAllMapsIdentical()
        {
            // The comparison is by name. For example, with output fields A and B and a map holding
            // only A→A, every entry is identical but the count is 1 rather than 2, so the result
            // is false.
            return _SourceToOutputMap.Values.All(item => item.Target == item.Source)
                   && _SourceToOutputMap.Count == _itemData.Layout.Fields.Count;
        }
        /// <summary>
        /// Build the map between fields from source and output fields
        /// </summary>
        private void BuildSourceToOutputMap(BaseLayout fileLayout)
        {
            var interpreter = new NetInterpreter(fileLayout);
            var processor = new SmartMatchProcessor(_itemData.SmartMatchOptions, interpreter, Context);
            var response = processor.Match(fileLayout, _itemData.Layout);

            // An empty match result aborts Open before any reader or audit file is created.
            if (response.Mappers.Length < 1)
                throw new TransferException(Localizable.Messages.SmartMatchWasUnableToMapAllFields.Text);

            // DistinctBy keeps the first mapper for each target. This lets ToDictionary, which
            // throws on duplicate keys, succeed when the matcher returns several mappers for one
            // output field.
            _SourceToOutputMap = response.Mappers
                .DistinctBy(item => item.Target)
                .ToDictionary(item => item.Target, item => item);

            // Overrides go into the map before the identity check and before the map processor is
            // built, so both see the override entries.
            ApplyOverrides(fileLayout, _SourceToOutputMap);

            // SequenceEqual is order-sensitive: the same names in a different order disable the
            // pass-through path.
            _AreAllFieldsMapped = AreAllMapsIdentical()
                                  && fileLayout.Fields.GetNames().SequenceEqual(_itemData.Layout.Fields.GetNames());
            _mapProcessor = BuildMapProcessor(fileLayout, _SourceToOutputMap.Values);
            _mapProcessor.UnhandledException += (_, args) => RaiseUnhandledException(args);
            _mapProcessor.Initialize();
        }

        private void ApplyOverrides(BaseLayout fileLayout, IDictionary<string, Mapper> mapDictionary)
        {
            InitializeOverrideFile(fileLayout);
            if (matchingOverrideProcessor == null) return;

            var overrideExpressionsMap = matchingOverrideProcessor.OverrideExpressions;
            // An override entry replaces any matcher entry with the same key, or adds a new one.
            // Its step is labelled "Override" in the field-map CSV.
            overrideExpressionsMap.ForEach(item =>
                mapDictionary[item.Key] = new Mapper(item.Value.Text, item.Key, "Override"));

            var filePath = _itemData.MatchingOverrideFile.OverrideFilePath.UncPath;
            Context.AddFilePathTrace(filePath, "Override File", skip: false);
        }

        /// <summary>
        /// See if there are any remaining actions to take on the output fields
        /// that are not mapped to any field in the source file
        /// </summary>
        private void ProcessRemainingFieldActions()
        {
            // Only the last dot-separated segment of each map key is compared with the output
            // field name. For example, the key "Orders.Amount" counts as mapping the field
            // "Amount".
            var unmappedFieldNames = _itemData.Layout.Fields.Cast<BaseField>()
                .Where(item => !_SourceToOutputMap.Keys.Any(key => key.Split('.').Last() == item.Name)
                            && (matchingOverrideProcessor == null || !matchingOverrideProcessor.IsFieldOverridden(item.Name)))
                .Select(item => item.Name).ToArray();

            if (unmappedFieldNames.Length == 0)
                return;

            // WarnAndIgnore traces the list and lets Open continue, and ThrowError aborts Open.
            // Any other enum value throws ArgumentOutOfRangeException.
            switch (_itemData.UnmappedOutputFieldAction)
            {
                case UnmappedOutputFieldAction.WarnAndIgnore:
                    Context.AddTrace($"The following fields in the layout are not mapped to any field in the source file: {string.Join(", ", unmappedFieldNames)}", TraceSeverity.Warning);
                    break;
                case UnmappedOutputFieldAction.ThrowError:
                    throw new TransferException($"The following fields in the layout are not mapped to any field in the source file: {string.Join(", ", unmappedFieldNames)}");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override RecordObject ReadNextRecord()
        {
            var recordObject = _reader.Process();
            // A null record from the inner reader signals the end of input and is passed straight
            // through.
            if (recordObject is null)
            {
                return null;
            }

            if (_AreAllFieldsMapped)
            {
                // On the pass-through path the source record itself is returned with its meta
                // switched to the output layout, and no new record is built.
                recordObject.SetMetaUnsafe(_itemData.Layout);
                return recordObject;
            }

            return BuildOutputRecord(recordObject);
        }

        /// <summary>
        /// Create output record where all the fields exist perfectly
        /// mapped to the record returned by mapping process.
        /// </summary>
        private RecordObject BuildOutputRecord(RecordObject record)
        {
            var outputRecordList = new RecordList();
            // The map processor appends into the list, and its first entry is taken as the single
            // output record.
            _mapProcessor.Process(record, outputRecordList, null);

            var recordObject = outputRecordList[0];
            // Overrides run after mapping and receive the raw source record as Input. Their values
            // therefore overwrite mapped values for the same field.
            matchingOverrideProcessor?.ProcessRecord(record, recordObject);

            if (_itemData.Layout.IsTree() && !_itemData.IsTransformation)
            {
                return BuildTreeRecord(recordObject);
            }
            return recordObject;
        }

        /// <summary>
        /// For tree layouts, the top-level object is the root object. We need to
        /// create a new RecordObject with the root object as the top-level object.
        /// </summary>
        private RecordObject BuildTreeRecord(RecordObject record)
        {
            var currentObject = new CDataObject(_itemData.Layout);
            
            // The record is wrapped only when its meta differs from the root object's meta.
            // Otherwise it is already a root record and is returned unchanged.
            if (currentObject.TopObject.Meta != record.Meta)
            {
                currentObject.SetReferenced(record, 0);
                return new RecordObject(currentObject);
            }
            
            return record;
        }

        /// <summary>
        /// Write the source to output field mapping into a CSV file
        /// </summary>
        private void WriteMapsToDelimitedFile(string filePath)
        {
            // For example, "C:\out\maps.csv" with ProcessId 42 becomes "C:\out\maps_42.csv", so
            // each run writes to its own file.
            filePath = AddJobIdToFilePath(filePath);
            var builder = new StringBuilder();

            var header = new[] { "Output Field", "File Field", "Matching Step" };
            builder.AppendLine(header.ToDelimitedString(","));
            
            // There is one row per dictionary entry, so a target that had duplicates appears only
            // once, with the mapper kept by DistinctBy or an override.
            _SourceToOutputMap.Values.ForEach(mapper => builder.AppendLine(new[]
            {
                mapper.Target, mapper.Source, mapper.Step
            }.ToDelimitedString(",")));

            // File.WriteAllText creates the file or overwrites an existing one. It does not create
            // a missing directory.
            File.WriteAllText(filePath, builder.ToString());
            Context.AddFilePathTrace(filePath, "Field Mappings", skip: false);
        }

        /// <summary>
        /// Append the process id of the current run to the file name.
        /// </summary>
        private string AddJobIdToFilePath(string filePath)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            var extension = Path.GetExtension(filePath);
        
            // The process id goes between the file name and its extension. With no extension, it
            // is simply appended to the name.
            return Path.Combine(Path.GetDirectoryName(filePath), $"{fileNameWithoutExtension}_{Context.ProcessId}{extension}");
        }

        /// <summary>
        /// Write the input layout field names in a CSV file
        /// </summary>
        private void WriteInputLayoutToDelimitedFile(BaseLayout inputLayout, string filePath)
        {
            filePath = AddJobIdToFilePath(filePath);
            var builder = new StringBuilder();

            var header = new[] { "Name", "Header", "DataType" };
            builder.AppendLine(header.ToDelimitedString(","));

            // Fields are written in layout order, one CSV row each, after the header.
            foreach (BaseField field in inputLayout.Fields)
            {
                builder.AppendLine(new[] { field.Name, field.Header, field.DataType.ToString() }.ToDelimitedString(","));
            }
                
            File.WriteAllText(filePath, builder.ToString());
            Context.AddFilePathTrace(filePath, "Input Layout", skip: false);
        }

        /// <summary>
        /// Create and initialize map processor to be used for building an output
        /// record from input record
        /// </summary>
        private TreeMapProcessor BuildMapProcessor(BaseLayout fileLayout, IEnumerable<Mapper> mappers)
        {
            var mapper = new TreeMapper(fileLayout, _itemData.Layout, mappers);
            // Cast throws if any mapping set is not a RecordMappingSet. Field mappers of other
            // kinds pass through the switch unchanged.
            foreach (var fieldMapper in mapper.MappingSets.Cast<RecordMappingSet>()
                         .SelectMany(mappingSet => mappingSet.FieldMappers))
            {
                switch (fieldMapper)
                {
                    case DirectMapperBase directMapperBase:
                        // Each direct mapper gets a one-element SourcePaths array holding its
                        // single SourcePath.
                        directMapperBase.SourcePaths = new []{ directMapperBase.SourcePath };
                        break;
                    case ExpressionMapper expressionMapper:
                        // Each expression mapper gets its own interpreter built over the source
                        // file layout, separate from the one used for matching.
                        expressionMapper.Initialize(new NetInterpreter(fileLayout));
                        break;
                }
            }
            
            var mapProcessor = new TreeMapProcessor(mapper);
            return mapProcessor;
        }

        #endregion
    }
}
