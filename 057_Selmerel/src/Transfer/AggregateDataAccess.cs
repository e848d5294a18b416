/*
 * Reads and writes the binary file that keeps aggregate records between runs. The writer first
 * stores an XML description of the layout's fields and then each record's values. The reader reads
 * that header back, rejects the file when it differs from the current layout, and then returns
 * records one by one until the end of the stream. Terminating the writer also deletes its file.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

internal class AggregateRecordReader
	: ProcessorBase
{
	private readonly AggregateMapperLayout AggregateLayout;
	private readonly string FilePath;

	private BinaryReader BinaryReader;
	private long Length;
	private Stream Stream;

	public AggregateRecordReader(string filePath, AggregateMapperLayout layout, IFlowRuntimeContext context)
	{
		Context = context;
		AggregateLayout = layout;
		FilePath = filePath;
	}

	public bool IsEof { get; private set; }

	protected override void OnInitialize()
	{
		try
		{
			Stream = CreateReadStream(FilePath, Context?.DocumentContext);
			BinaryReader = new BinaryReader(Stream, ArraySerializer.DefaultEncoding);
			Length = Stream.Length;

			// The header is checked right after opening, so the stream is positioned at the first
			// record when ReadRecord runs. A mismatch stops initialization with a
			// TransferException, so values written for another layout are never read.
			VerifyFieldInfos();
		}
		catch (IOException ioException)
		{
			throw new ReaderException(string.Format(Localizable.Messages.ErrorOpeningSerializedDataFile_P0.Text,
				ioException.Message), ioException);
		}
	}

	private void VerifyFieldInfos()
	{
		var serFieldInfos = ArraySerializer.ReadValue(BinaryReader);
		var layoutFieldInfos = AggregateFieldInfo.GetFieldInfoXml(AggregateLayout);

		if (JaldaLinContext.Comparers.CaseSensitiveComparer.Compare(serFieldInfos, layoutFieldInfos) == 0)
			return;

		throw new TransferException(Localizable.Messages
			.AggregateLayoutHasChangedSinceIncrementalAggregateFileWasCreated_ThisFileCanNoLongerBeUsed_PleaseResetTheFile
			.Text);
	}

	public AggregateRecord? ReadRecord()
	{
		if (IsEof)
			return null;

		// The end is latched once the position reaches Length - 1 or more, so later calls return
		// null without touching the stream.
		if (BinaryReader.BaseStream.Position >= Length - 1)
		{
			IsEof = true;
			return null;
		}

		return new AggregateRecord(AggregateLayout, BinaryReader, Context);
	}

	protected override void OnClose()
	{
		BinaryReader?.Close();
		Stream?.Close();

		base.OnClose();
	}

	protected override void OnTerminate()
	{
		base.Close();
		base.OnTerminate();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
			base.Close();

		base.Dispose(disposing);
	}
}

public class AggregateFieldInfo
{
	private string Condition;
	public  DataType DataType;
	private AggregateMapFunctionType Function;
	private string Name;

	public static string GetFieldInfoXml(AggregateMapperLayout layout)
	{
		// Cast throws if any layout field is not an AggregateMapperField. The list follows the
		// layout's field order, so reordering fields also changes the header text that the reader
		// compares.
		var fieldInfos = layout.Fields.Cast<AggregateMapperField>().Select(item => new AggregateFieldInfo
		{
			Name = item.Name,
			DataType = item.DataType,
			Function = item.AggregateFunction,
			Condition = item.Expression
		}).ToList();

		return XmlConverter.ClassObjectToXml(fieldInfos);
	}
}

internal class AggregateRecordWriter
	: ProcessorBase
{
	private readonly string FilePath;
	private readonly AggregateMapperLayout Layout;

	private Stream Stream;
	private BinaryWriter Writer;

	public AggregateRecordWriter(AggregateMapperLayout layout, string filePath)
	{
		Layout = layout;
		FilePath = filePath;
	}

	protected override void OnInitialize()
	{
		try
		{
			// FileMode.Create overwrites any existing file, and FileShare.None blocks other
			// handles while the 1 MiB-buffered stream is open.
			Stream = CPFileStream.Create(FilePath, FileMode.Create, FileAccess.Write, FileShare.None,
				1048576);
			Writer = new BinaryWriter(Stream, ArraySerializer.DefaultEncoding);
			// The header must be written before any record, because the reader compares it first.
			ArraySerializer.WriteValue(Writer, AggregateFieldInfo.GetFieldInfoXml(Layout));
		}
		catch (Exception exc)
		{
			throw new TransferException(exc.Message, exc);
		}
	}

	protected override void OnClose()
	{
		try
		{
			Writer?.Close();
			Stream?.Close();
		}
		catch (Exception exc)
		{
			throw new TransferException(exc.Message, exc);
		}
	}

	protected override void OnTerminate()
	{
		try
		{
			base.Close();

			// Terminating discards the partly written file. Errors while closing or deleting are
			// swallowed, so this method never throws.
			if (Selmerel.Core.FilePath.FileExists(FilePath))
				Selmerel.Core.FilePath.DeleteFile(FilePath);
		}
		catch (Exception)
		{
		}
	}

	public void WriteRecord(AggregateRecord record) => record.Write(Writer);
}
