/*
 * Maps each source value through a lookup list; when no usable entry exists, the value goes to
 * unmapped-value handling. The item-data class holds the lookup file settings: path, type, sheet,
 * delimiters, encoding and column index. CreateProcessor builds an AiMatchProcessor, which reads
 * those settings through its typed Transformation property. The static builders turn the settings
 * into Excel or delimited source item data with a built layout. GetDelimitedRecords reads one
 * column from a delimited layout, and ComputeReaderOptionsHash feeds the same reader settings into
 * one hash.
 */
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer;

internal class AiMatchProcessor : CodeLookupProcessor
{
    public AiMatchProcessor(DataflowRuntimeContext context, DataflowItemDataAiMatch itemData) : base(
        context, itemData)
    {
        Transformation = itemData;
    }

    /// <summary>
    /// Hides the base property with a typed view. The getter casts, so base.Transformation must
    /// hold a DataflowItemDataAiMatch, which the constructor sets.
    /// </summary>
    protected new DataflowItemDataAiMatch Transformation
    {
        get => (DataflowItemDataAiMatch)base.Transformation;
        set => base.Transformation = value;
    }

    public override object Process(RecordObject mapped)
    {
        var codeValue = GetSourceValue(mapped);
        // sourceValue keeps the value from before any upper-casing, so the unmapped branch passes
        // the text with its source casing. A null source returns null without a lookup.
        object sourceValue;
        if ((sourceValue = codeValue) == null)
            return null;
        // Example: with IsCaseSensitive false, "abc" is looked up as "ABC"; with it true, as
        // "abc". Non-null values become strings either way.
        codeValue = !Transformation.IsCaseSensitive ? codeValue.ToString().ToUpper() : codeValue.ToString();
        var output = Transformation.LookupList.GetOurValue(codeValue, out var entryFound);


        if (IsValueFoundInLookupList(output, entryFound))
            return output;
        else {
            // The unmapped result is an object shaped by OutboundMeta. HandleUnmappedValue
            // receives the original source text, and its result is stored at index 0.
            var returnValue = new SlimDataObject(Transformation.OutboundMeta);
            output = HandleUnmappedValue([sourceValue.ToString()], returnValue);
            returnValue.SetValue(0, output);
            return returnValue;
        }
        
    }

    private bool IsValueFoundInLookupList(object output, bool entryFound)
    {
        // A hit needs both entryFound and a non-blank output, so an entry whose mapped value is
        // empty or whitespace counts as not found.
        return output is not null && !string.IsNullOrWhiteSpace(output.ToString()) && entryFound;
    }
}

/// <summary>
/// Provides data for dataflow items in AI matching scenarios.
/// </summary>
[FlowTemplateName("AiLookup")]

public class DataflowItemDataAiMatch : DataflowItemDataCodeLookupMap, INeedsSourcePaths, INeedsDestinationPaths,
    ISupportsEditFile, IHasLookUpFileType
{
    public byte[] StartHashCode;

    private LookupFileType _LookupFileType;
    public  bool           IsResultsGridAllowedToRefresh { get; set; } = false;
    /// <summary>
    /// Column position read by GetDelimitedRecords from each record; it is also part of
    /// ComputeReaderOptionsHash.
    /// </summary>
    public  int            LookupElementIndex;

    public bool RefreshLookupOptions { get; set; } = false;

    public string FilePath
    {
        // Returns LookupFile.Path, while Verify and the builders use LookupFile.UncPath.
        get => LookupFile.Path;
    }

    public LookupFileType LookupFileType
    {
        get => _LookupFileType;

        // Every path through the setter leaves the field equal to value; the Unknown and equality
        // checks only decide whether to return early.
        set
        {
            if (_LookupFileType == LookupFileType.Unknown)
            {
                _LookupFileType = value;
                return;
            }

            if (value == _LookupFileType)
                return;

            _LookupFileType = value;
        }
    }

    public string Sheet { get; set; }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new AiMatchProcessor(context, this);
    }

    public FilePath LookupFile { get; set; } = new();

    public bool FirstRowContainsHeader { get; set; } = true;

    /// <summary>
    /// Serialized as an XML attribute rather than an element; the default is CRLF.
    /// </summary>
    [XmlAttribute]
    public string RecordDelimiter { get; set; } = "\r\n";

    public string FieldDelimiter { get; set; } = ",";

    public string Encoding { get; set; } = System.Text.Encoding.UTF8.WebName;  // encoding must always be initialized

    internal string[] SourceElements { get; set; } = Array.Empty<string>();  // convenient for storing source paths
    internal string[] TargetElements { get; set; } = Array.Empty<string>();  // convenient for storing target paths

    public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
    {
        // isPreviewing is not used here. Each call replaces SourceElements with the paths' string
        // forms.
        SourceElements = paths.Select(item => item.ToString()).ToArray();
    }

    public void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
    {
        TargetElements = paths.Select(item => item.ToString()).ToArray();
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // Base checks run first. A blank UNC path and an Unknown file type each add their own
        // message, so both can be reported together.
        base.Verify(name, verifier);

        if (string.IsNullOrWhiteSpace(LookupFile.UncPath))
            verifier.AddMessage(name, Localization.Localizable.Messages.LookupFilePathMustBeSpecified.Text);

        if(LookupFileType is LookupFileType.Unknown)
            verifier.AddMessage(name, Localization.Localizable.Messages.LookupFileTypeMustBeSpecified.Text);

    }

    public static DataflowItemDataSourceExcel BuildExcelLookupItemData(DataflowItemDataAiMatch itemDataAiMatch,
        DataflowRuntimeContext context)
    {
        // Fails early with ReaderException when the UNC path is blank; otherwise it builds the
        // layout for the configured sheet and attaches it to a new ExcelSource item data.
        if (string.IsNullOrWhiteSpace(itemDataAiMatch.LookupFile.UncPath))
        {
            throw new ReaderException(Localization.Localizable.Messages.PleaseProvideLookupFilePath.Text);
        }

        var excelReaderOptions = new ExcelReaderOptions
        {
            FilePath                 = itemDataAiMatch.LookupFile.UncPath,
            Sheet                    = itemDataAiMatch.Sheet,
            FirstRowContainsHeaders = itemDataAiMatch.FirstRowContainsHeader,
        };

        var layoutBuilder = new ExcelSingleSheetLayoutBuilder(excelReaderOptions.FilePath, excelReaderOptions);
        var layout        = (ExcelLayout)layoutBuilder.Build(context);
        var itemData = (DataflowItemDataSourceExcel)ItemDataManager.CreateItemData("ExcelSource");
        itemData.Layout = layout;
        return itemData;
    }

    public static DataflowItemDataSourceDelimited BuildDelimitedLookupItemData(
        DataflowItemDataAiMatch itemDataAiMatch, DataflowRuntimeContext context)
    {
        // Unlike the Excel builder, this one does not check the path itself; the header, delimiter
        // and encoding settings go straight into the reader options used to build the layout.
        var readerOptions = new DelimitedReaderOptions
        {
            FilePath                 = itemDataAiMatch.LookupFile.UncPath,
            FirstRowContainsHeaders = itemDataAiMatch.FirstRowContainsHeader,
            RecordDelimiter          = itemDataAiMatch.RecordDelimiter,
            FieldDelimiter           = itemDataAiMatch.FieldDelimiter,
            Encoding                 = itemDataAiMatch.Encoding
        };

        var layoutBuilder = new DelimitedLayoutBuilder(readerOptions);
        var layout        = (DelimitedLayout)layoutBuilder.Build(context: context);
        var itemData = (DataflowItemDataSourceDelimited)ItemDataManager.CreateItemData("DelimitedSource");
        itemData.Layout = layout;
        return itemData;
    }

    public static IEnumerable<string?> GetDelimitedRecords(DataflowItemDataAiMatch dataflowItemDataAiMatch,
        DelimitedLayout delimitedLayout)
    {
        // Reads the whole file eagerly into a list. The reader is disposed when the method
        // returns.
        var returnList = new List<string?>();

        using var reader = new DelimitedReader(delimitedLayout);

        reader.Options.UseParallelReader = false; // reading single file here, parallel reading not advisable

        reader.Open();

        while (true)
        {
            // Read returns null at end of input, which ends the loop.
            var record = reader.Read();

            if (record is null)
                break;

            var returnValue = record.GetValue(dataflowItemDataAiMatch.LookupElementIndex);

            if (returnValue is not null)
                returnList.Add(returnValue.ToString());
            // returnValue may be null in the middle of the file, continue loading other values
        }

        return returnList;
    }

    // Function to compute a hash for the given readerOptions
    public byte[] ComputeReaderOptionsHash()
    {
        // The list holds every setting that shapes either builder's reader options, plus the
        // column index, in a fixed order, so changing any of them changes the input to
        // Common.ComputeHash.
        List<object> args =
        [
            LookupFile.UncPath,
            FirstRowContainsHeader,
            FieldDelimiter,
            RecordDelimiter,
            Sheet,
            Encoding,
            LookupElementIndex
        ];

        return Common.ComputeHash(args);
    }
}
