using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Reads partitions of a cloud storage document file layout, partitions and reads from temp file.
/// </summary>
/// <typeparam name="TReader">The type of the file reader.</typeparam>
/// <typeparam name="TLayout">The type of layout.</typeparam>
internal abstract class CloudFilePartitionedReader<TReader, TLayout> : FilePartitionedReader<TReader, TLayout>
	where TReader : FileReader
	where TLayout : FileLayout
{
	private string _localFilePath;
	private bool _isLocalCopy;

	/// <summary>
	/// Constructs a new instance of <see cref="CloudFilePartitionedReader{TReader,TLayout}" />.
	/// </summary>
	/// <param name="layout">The layout of the file to read.</param>
	/// <param name="context">The <see cref="IFlowRuntimeContext" /> instance associated with the flow from which this reader is consumed.</param>
	protected CloudFilePartitionedReader(TLayout layout, IFlowRuntimeContext context)
		: base(layout, context)
	{
	}

	/// <summary>
	/// Gets the file path from <see cref="FileReaderOptions.FilePath" />.
	/// </summary>
	/// <returns>A <see cref="FileInfo" /> instance giving file info for the specified file.</returns>
	protected override FileInfo GetFileInfo()
	{
		var filePath = FileOptions.FilePath;
		
		// Local paths are read in place and are marked as not owned, so they are never deleted on
		// completion.
		if (!CloudPath.IsCloudPath(filePath))
		{
			_localFilePath = FileOptions.FilePath;
			_isLocalCopy = false;
			return base.GetFileInfo();
		}
		
		Context?.AddTrace(new TraceItem(Localizable.Messages.DownloadingFileFromRemoteLocation.Text));
		
		// The download happens here because GetFileInfo is called before any partition stream is
		// created, so all partitions read from the same local copy.
		_localFilePath = CloudPath.GetLocalCopy(FileOptions.FilePath, context: Context?.DocumentContext);
		_isLocalCopy = true;
		
		Context?.AddTrace(new TraceItem(Localizable.Messages.FileDownloadCompleted.Text));

		var fileInfo = new FileInfo(_localFilePath);
		return fileInfo;
	}

	/// <summary>
	/// Creates a stream for the specified range.
	/// </summary>
	/// <param name="range">The range of offset values to create a stream for.</param>
	/// <param name="index"></param>
	/// <returns>A <see cref="Stream" /> instance for reading the specified range.</returns>
	protected override Stream CreateStream(OffsetRange range, int index)
	{
		// Reads the local copy rather than FileOptions.FilePath, which may be a cloud path.
		var s      = CPFileStream.CreateRead(_localFilePath, Context.DocumentContext);
		var stream = new PartialReadStream(s, range.Start, range.Size);

		return stream;
	}

	protected override void RaiseCompleted()
	{
		// The base completion runs before the delete, so the temporary file is removed only after
		// completion has been signalled.
		base.RaiseCompleted();
		// Only a downloaded temporary copy is deleted; the caller's own local file is left in
		// place.
		if (_isLocalCopy)
			FilePath.DeleteFile(_localFilePath);
	}
}
