/*
 * Builds a layout for fixed-width files whose field boundaries come from configured start
 * positions. The constructor checks that the positions strictly increase. Build opens a
 * non-parallel FixedReader, lets the base class sample records through it, and then sets the
 * record length from the longest record read, stretching the last field to reach it. GetNewField,
 * GetHeader and ReadNextRecord all use that open reader, so they work only during Build.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.UiSupport;

public class FixedLayoutBuilder : FileLayoutBuilder
{
    private FixedReader _Reader;
    private List<int> _StartPositions;

    public FixedLayoutBuilder(string filePath, FixedReaderOptions options) : base(options)
    {
        _StartPositions = options.FieldStartMarkers;
        // The path stored in the options wins; filePath is used only when the options have none.
        options.FilePathResolved.SetPath(string.IsNullOrEmpty(options.FilePath) ? filePath : options.FilePath, true);
        ValidateStartPositions(options.FieldStartMarkers);
    }

    private FixedReaderOptions ReaderOptions => _ReaderOptions as FixedReaderOptions;

    public string RecordDelimiter => ReaderOptions.RecordDelimiter;

    public long RecordLength => ReaderOptions.RecordLength;

    /// <summary>
    /// Each position must be greater than the previous one, and the first must be at least 0. For
    /// example, [0, 5, 12] passes, while [0, 10, 10] throws for index 2.
    /// </summary>
    private void ValidateStartPositions(List<int> startPositions)
    {
        _StartPositions = startPositions;
        var previous = -1;
        for (var index = 0; index < _StartPositions.Count; index++)
        {
            if (_StartPositions[index] <= previous)
                throw new LayoutBuilderException(string.Format(
                        Localizable.Messages.StartPositionForFieldP0IsLessThanOrEqualToStartPositionForPreviousField
                            .Text,
                        index));
            previous = _StartPositions[index];
        }
    }

    protected override RecordObject ReadNextRecord()
    {
        var record = _Reader.Read();
        return record;
    }

    public override ILayout Build(IFlowContext context)
    {
        try
        {
            _ResolvedFilePath = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
            ReaderOptions.FieldStartMarkers = _StartPositions;
            // Sampling reads sequentially, and the finally block sets parallel reading back to
            // true.
            ReaderOptions.UseParallelReader = false;
            _Reader                         = new FixedReader(FilePath, ReaderOptions) 
                                              {
                                                  FileContext = context?.DocumentContext
                                              };
            _Reader.IsParallelReader        = false;
            _Reader.Open();
            var layout = (FixedLayout) base.Build(context);
            // For example, with a longest record of 80 and the last field starting at 60, the last
            // field's length becomes 20; a negative result is clamped to 0.
            layout.RecordLength = _Reader.LargestRecordRead;
            if (layout.Fields.Count > 0 && layout.RecordLength != 0)
            {
                var last = (FixedLayoutField) layout.Fields[layout.Fields.Count - 1];
                last.Length = Math.Max(0, layout.RecordLength - last.StartPosition);
            }

            return layout;
        }
        catch (ReaderException e)
        {
            throw new LayoutBuilderException(e.Message, e);
        }
        finally
        {
            // The reader is closed even when sampling throws.
            if (_Reader != null && _Reader.IsOpen)
                _Reader.Close();
            ReaderOptions.UseParallelReader = true;
        }
    }

    protected override ILayout GetNewLayout()
    {
        return new FixedLayout
        {
            ReaderOptions = new FixedReaderOptions(this.ReaderOptions),
            WriterOptions =
            {
                FilePathResolved        = new FilePath(this.FilePath, true),
                Encoding                = Encoding,
                RecordDelimiter         = RecordDelimiter,
                FirstRowContainsHeaders = FirstRowHeader, 
                RecordLength            = RecordLength
            }
        };
    }

    protected override BaseField GetNewField(int index)
    {
        // The index must fall within the start markers, and the length is taken from the open
        // reader's Positions.
        return new FixedLayoutField
        {
            Index         = index,
            StartPosition = _StartPositions[index],
            Length        = _Reader.Positions[index].Length,
            DataType      = DataType.Unknown
        };
    }

    protected override Record GetHeader()
    {
        return _Reader.HeaderRecord;
    }
}
