using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Base class for partitioned readers that read files in multiple partitions.
/// </summary>
/// <typeparam name="TReader">The type of the file reader.</typeparam>
/// <typeparam name="TLayout">The type of the file layout.</typeparam>
internal abstract class FilePartitionedReader<TReader, TLayout> : BasePartitionedReader<TReader, TLayout>
	where TReader : FileReader
	where TLayout : FileLayout
{
	/// <summary>
	/// Lead bytes of multi-byte UTF-8 sequences have their top two bits set, so masking with this
	/// value identifies the start of a multi-byte character.
	/// </summary>
	private const byte unicodeStart = 0xc0;
	private const byte UnicodeStart3 = 0xE0;
	private const byte UnicodeStart4 = 0xF0;
	/// <summary>
	/// Bytes with the top bit clear are single-byte characters; bytes matching 10xxxxxx are
	/// continuation bytes and are never a valid starting point.
	/// </summary>
	private const byte asciiChar = 0x80; // represents ascii, or the end of a unicode char.

	private long FileLength;

	/// <summary>
	/// Constructs a file partitioned reader.
	/// </summary>
	/// <param name="layout">The layout of the file to read.</param>
	/// <param name="context">The <see cref="IFlowRuntimeContext"/> instance associated with the flow from which this reader is consumed.</param>
	protected FilePartitionedReader(TLayout layout, IFlowRuntimeContext context)
		: base(layout, context, layout.ReaderOptions.PartitionCount)
	{
	}

	/// <summary>
	/// Reader options for the layout used in the current data operation.
	/// </summary>
	protected FileReaderOptions FileOptions => FileLayout.ReaderOptions;

	/// <summary>
	/// Creates a <typeparamref name="TReader"/> for the specified one.
	/// </summary>
	/// <param name="layout">The file layout to use for the reader.</param>
	/// <param name="context">The <see cref="IFlowRuntimeContext"/> instance associated with the flow from which this reader is consumed.</param>
	/// <param name="stream">The stream to read from.</param>
	/// <returns>The created file reader.</returns>
	protected abstract TReader CreateReader(TLayout layout, IFlowRuntimeContext context, Stream stream);

	/// <summary>
	/// Gets offset positions by splitting the file into equally sized partitions and aligning
	/// them to record boundaries.
	/// </summary>
	/// <returns>The byte offset positions at which to partition for reading.</returns>
	private long[] GetOffsets()
	{
		var partitionCount = FileOptions.PartitionCount;
		var filePath = FileOptions.FilePath;

		var offsets = new List<long>();
		var fileInfo = GetFileInfo();
		var fileLength   = fileInfo.Length;
		// Stored for GetOffsetRanges, which uses it to size the last partition; GetOffsets must
		// run before the ranges are built.
		FileLength = fileLength;
		// Integer division, for example 10485760 bytes over 4 partitions gives 2621440 per
		// partition, with any remainder going to the last partition.
		var partitionSize = fileLength / partitionCount;

		// partition reading is inaccurate for very small files, so we check if the file length is less than 1 MB and
		// read it in a single partition
		if (fileLength < 1024 * 1024)
		{
			partitionCount = 1;
			partitionSize = fileLength;
			Context?.AddTrace(Localizable.Messages.FileIsTooSmallToPartition_PartitionIsSupportedForFiles1MBOrLarger_DefaultedToSinglePartition.Text);
			offsets.Add(0);
		}
		else
		{
			// Raw offsets are equally spaced, for example 0, 2621440, 5242880 and 7864320. They
			// usually fall mid-record and are moved forward afterwards.
			for (int index = 0; index < partitionCount; index++)
			{
				offsets.Add(index * partitionSize);
			}
		}

		var offsetArray = offsets.ToArray();

		using var rs = CPFileStream.CreateRead(filePath, Context?.DocumentContext);
		// Alignment can drop offsets that find no later record start, so the returned array may be
		// shorter than partitionCount.
		offsetArray = AlignOffsetsToRecordBoundaries(rs, fileLength, offsetArray);

		return offsetArray;
	}

	/// <summary>
	/// Gets the file info from <see cref="FileReaderOptions.FilePath"/>.
	/// </summary>
	/// <returns>A <see cref="FileInfo"/> instance giving file info for the specified file.</returns>
	protected virtual FileInfo GetFileInfo()
	{
		var filePath = FileOptions.FilePath;
		return new FileInfo(filePath);
	}

	/// <summary>
	/// Adjusts offset such that each partition starts at the beginning of a record. While the Delimited readers
	/// already align the actual reads back in the readers, doing it here to extract the offsets ensures
	/// the partitions are evenly balanced according to logical data and not physical.
	/// </summary>
	/// <param name="stream">A <see cref="Stream"/> to read and adjust the offsets for.</param>
	/// <param name="length">The length of the underlying stream.</param>
	/// <param name="offsets">An array of <see cref="long"/>s representing offset values for each partition.</param>
	/// <returns>An array of <see cref="long"/>s representing aligned offset values for each partition.</returns>
	private long[] AlignOffsetsToRecordBoundaries(Stream stream, long length, long[] offsets)
	{
		var layout = Layout as DelimitedLayout;

		// FixedWidthReader requires RecordDelimiter, but does not read them as actual delimiters, only to
		// determine the spurious string that surrounds the actual data with the total record length.
		// Therefore, when consumed in this class, we treat is as any other delimited (which can also contain
		// record delimiters instead of field delimiters) and adjust offsets accordingly.
		string? delimiter = layout is not null ? layout.ReaderOptions.RecordDelimiter : ((FixedLayout)Layout).ReaderOptions.RecordDelimiter;

		// Returns the position just past the first record delimiter at or after the offset, so the
		// partition begins on a new record. Returns -1 when the end of the stream is reached
		// first.
		long FindRecordStart(long offset)
		{
			var boundary = FindCharBoundary(offset);
			if (boundary < 0)
			{
				return -1;
			}

			int b;
			// Only the first two delimiter characters are compared, each against a single byte, so
			// multi-byte delimiters beyond two characters are matched by their prefix.
			while ((b = stream.ReadByte()) != -1)
			{
				if (b == delimiter[0]) //record delimiter or start of a delimiter that is longer than 1 char
				{
					if (delimiter.Length == 1)
						return stream.Position;

					var second = stream.ReadByte(); //read the second byte of delimiter
					if (second == delimiter[1])
						return stream.Position;

					if (second == -1)
						return -1;
				}
				else if (delimiter == "\r\n" && b == '\n')
				{
					// for windows style delimiters
					return stream.Position;
				}
			}

			return -1;
		}

		// look for the start of a character in case the stream is in the middle of a unicode character by
		// going byte-by-byte from the specified offset
		long FindCharBoundary(long offset)
		{
			// Moves the shared stream, so each call discards any position left by a previous
			// search.
			stream.Position = offset;
			int currentByte;
			while ((currentByte = stream.ReadByte()) != -1)
			{
				var b = (byte)currentByte;
				if ((b & unicodeStart) == unicodeStart)
				{
					// if we encountered the start of an unicode char, go back to unread the current byte
					return stream.Position - 1;
				}

				if ((b & asciiChar) == 0)
				{
					// this is an ascii character
					return stream.Position - 1;
				}
			}

			return -1;
		}

		// The first partition starts at the beginning of the file, where the header is, so it
		// needs no alignment.
		List<long> newOffsets = new(){ offsets[0] }; // we always use the first offset
		for (var index = 1; index < offsets.Length; index++)
		{
			var start = offsets[index];

			var endPosition = FindRecordStart(start);
			// An offset with no record start after it is dropped rather than producing an empty or
			// partial partition.
			if (endPosition != -1)
				newOffsets.Add(endPosition);
		}

		return newOffsets.ToArray();
	}

	/// <summary>
	/// Gets offset ranges - both start AND size of the range - for each partition.
	/// </summary>
	/// <returns>The offset ranges for each partition.</returns>
	private OffsetRange[] GetOffsetRanges()
	{
		var offsets = GetOffsets();
		var offsetList = new List<OffsetRange>();

		for (var index = 0; index < offsets.Length; index++)
		{
			// The first partition is forced to start at byte 0 regardless of the stored offset.
			var start = index == 0 ? 0 : offsets[index];
			// Each partition ends where the next one starts, so ranges are contiguous and do not
			// overlap. The last one ends at FileLength.
			var end = index == offsets.Length - 1
				? FileLength
				: offsets[index + 1];

			offsetList.Add(new OffsetRange
			{
				Start = start,
				Size = end - start
			});
		}

		return offsetList.ToArray();
	}

	/// <summary>
	/// Constructs and initializes the actual <see cref="FileReader"/>s used for the underlying reads
	/// with partitioned blocks.
	/// </summary>
	/// <returns>An array of file readers to use for partitioned reads of the underlying file.</returns>
	protected override TReader[] CreateAndInitializeReaders()
	{
		var offsets = GetOffsetRanges();
		var readers = new TReader[offsets.Length];

		Record headerRecord = null;

		for (int index = 0; index < offsets.Length; index++)
		{
			var offset = offsets[index];
			var stream = CreateStream(offset, index);

			var reader = readers[index] = CreateReader(FileLayout, Context, stream);
			// Subscribed before Initialize so that errors raised during initialization are
			// forwarded too.
			reader.UnhandledException += (_, info) => RaiseUnhandledException(info);

			// Only the first partition contains the header, so it is read there and then handed to
			// every later reader before its Initialize. This order requires index 0 to be
			// initialized first.
			if (index == 0)
			{
				reader.Initialize();
				headerRecord = reader.HeaderRecord;
			}
			else
			{
				reader.HeaderRecord = headerRecord;
				reader.Initialize();
			}
		}

		return readers;
	}

	/// <summary>
	/// Creates a stream for the specified range.
	/// </summary>
	/// <param name="range">The range of offset values to create a stream for.</param>
	/// <param name="index">The index of the stream</param>
	/// <returns>A <see cref="Stream"/> instance for reading the specified range.</returns>
	protected virtual Stream CreateStream(OffsetRange range, int index)
	{
		// Each partition opens its own stream, so readers can run in parallel without sharing a
		// stream position.
		var inputStream = CPFileStream.CreateRead(FileOptions.FilePath, Context.DocumentContext);

		return new PartialReadStream(inputStream, range.Start, range.Size);
	}

	/// <summary>
	/// Closes this component.
	/// </summary>
	protected override void OnClose()
	{
		base.OnClose();
	}

	/// <summary>
	/// Releases any resources allocated for this component.
	/// </summary>
	protected override void OnTerminate()
	{
		base.OnTerminate();
	}

	/// <summary>
	/// Releases managed and unmanaged resources used by
	/// this <see cref="FilePartitionedReader{TReader,TLayout}"/>.
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
	}

	// data type holding a start and size value for a single partition
	protected class OffsetRange
	{
		/// <summary>
		/// Byte length of the partition, measured from Start to the start of the next partition.
		/// </summary>
		public long Size;
		public long Start;
	}
}
