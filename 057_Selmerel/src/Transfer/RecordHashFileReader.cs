/*
 * Reads the binary hash file of an earlier incremental run. The file holds a start tag, a key
 * count, then a name, index and data type for each key field, followed by a stream of
 * RecordHashKey entries. Unless previewing, OnInitialize moves the file to a "Temp"-prefixed
 * sibling and reads from there, leaving the original name free for the new file. The header is
 * checked against the current layout before any key is read. Keys are then read in order with a
 * one-key lookahead shared by PeekNextKey and GetNextKey.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using AG = Selmerel.Core;

namespace Selmerel.Transfer;

internal class RecordHashFileReader : ProcessorBase
{
    /// <summary>
    /// Also written by RecordHashFileWriter as the first string of the header, so both sides share
    /// this tag.
    /// </summary>
    internal const string _FileStartTag = "IncrementalHashFile";

    /// <summary>
    /// Holds a key read ahead by PeekNextKey; the next GetNextKey returns it instead of reading the
    /// stream.
    /// </summary>
    private RecordHashKey _PeekedKey;

    private BinaryReader _Reader;

    private Stream _Stream;
    public bool IsPreviewing;

    public int[] KeyIndexes;

    public RecordHashFileReader(string filePath, ILayout layout, int[] keyIndexes, bool isPreviewing = false)
    {
        FilePath = filePath;
        Layout = layout;
        KeyIndexes = keyIndexes;
        IsPreviewing = isPreviewing;
    }

    public ILayout Layout { get; }

    public bool Eof { get; private set; }

    public string FilePath { get; }

    protected override void OnInitialize()
    {
        try
        {
            // Previewing reads the file in place; a real run takes it over by moving it.
            string file = IsPreviewing ? FilePath : GetTempFile();
            _Stream = CreateReadStream(file);
            _Reader = new BinaryReader(_Stream, ArraySerializer.DefaultEncoding);

            ReadFileHeader();
        }
        catch (IOException ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    private string GetTempFile()
    {
        // Here "hash.dat" becomes "Temphash.dat", with no underscore. Any leftover file of that
        // name is deleted first so the move can proceed.
        string tempFile = BuildTempFilePath("Temp");

        if (AG.FilePath.FileExists(tempFile))
            AG.FilePath.DeleteFile(tempFile);

        // we use the Temp file as the source if transaction protection is enabled.
        // Once writing to temp output file is completed, we rename it to final output name
        AG.FilePath.Move(FilePath, tempFile);

        return tempFile;
    }

    /// <summary>
    /// OpenOrCreate means a missing file is created empty and then rejected by the empty check
    /// below. Any failure to open becomes a ReaderException carrying the localized prefix.
    /// </summary>
    internal void ValidateHashFile(string filePath)
    {
        bool isEmpty;

        try
        {
            using Stream stream = CPFileStream.Create(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            isEmpty = stream.Length == 0;
        }
        catch (Exception ex)
        {
            throw new ReaderException(
                Localizable.Messages.ErrorReadingIncrementalReadHashFile.Text + ex.Message, ex);
        }

        if (isEmpty)
        {
            throw new ReaderException(
                string.Format(
                    Localizable.Messages
                        .IncrementalReadFileP0IsEmptyIndicatingThatAPreviousRunDidNotCompleteSuccessfully_IncrementalReadCannotBePerformedUsingThisFile_PleaseResetIncrementalReadFile.Text,
                    filePath));
        }
    }

    private string BuildTempFilePath(string prefix)
    {
        string fileDirectoryPath = FilePath.GetDirectoryName(true);
        var fileName = FilePath.GetFileName();

        fileName = prefix + fileName;

        return AG.FilePath.Combine(fileDirectoryPath, fileName);
    }

    private void ReadFileHeader()
    {
        string fileTag = _Reader.ReadString();

        if (string.IsNullOrEmpty(fileTag) || fileTag != _FileStartTag)
        {
            throw new ReaderException(
                string.Format(Localizable.Messages
                    .FileP0IsNotAValidIncrementalTransferInformationFile.Text, FilePath));
        }

        // The key count must match the layout's key indexes exactly, or the stored hashes would
        // not line up with the current keys.
        int count = _Reader.ReadInt32();

        if (KeyIndexes.Length != count)
            throw new TransferException(
                string.Format(Localizable.Messages
                    .NumberOfKeyFieldsInTheLayoutP0IsDifferentFromLastRunP1_IncrementalRunFileP2CannotBeUsed
                    .Text, KeyIndexes.Length, count, FilePath));

        for (int i = 0; i < count; i++)
        {
            string name = _Reader.ReadString();

            if (!Layout.Fields.Contains(name))
                throw new TransferException(
                    string.Format(Localizable.Messages
                        .KeyFieldP0UsedDuringLastRunNoLongerExistsInTheLayout_IncrementalRunFileP1CannotBeUsed
                        .Text, name, FilePath));

            // The stored field index is read only to advance the reader. Fields are matched by
            // name, so key fields may change position in the layout.
            _ = _Reader.ReadInt32();
            var dataType = (DataType)_Reader.ReadInt32();

            BaseField field = Layout.Fields[name, true]; // slow

            // A key whose type changed since the last run would make the stored hashes
            // incomparable, so the file is rejected.
            if (field.DataType != dataType)
                throw new TransferException(
                    string.Format(Localizable.Messages
                        .DataTypeOfKeyFieldP0HasChangedSinceLastRun_IncrementalRunFileP1CannotBeUsed.Text,
                        field.Name, FilePath));
        }
    }

    protected override void OnClose()
    {
        try
        {
            // The reader is closed before the stream; failures are wrapped as TransferException.
            _Reader?.Close();
            _Stream?.Close();
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    public RecordHashKey GetNextKey()
    {
        if (_PeekedKey != null)
        {
            RecordHashKey key = _PeekedKey;
            _PeekedKey = null;

            return key;
        }

        return ReadKey();
    }

    /// <summary>
    /// Returns null at end of file. Once Eof is set, later calls return null without touching the
    /// stream.
    /// </summary>
    private RecordHashKey ReadKey()
    {
        try
        {
            if (_PeekedKey != null)
            {
                RecordHashKey peekedKey = _PeekedKey;
                _PeekedKey = null;

                return peekedKey;
            }

            if (Eof)
                return null;

            // if we have played with write head (IncrementalHashWriterWithRollback),
            // the position can be at 0 while length is 1 -> Eof
            if (_Stream.Position >= _Stream.Length - 1) // there is a mystery 0-byte at the end
            {
                Eof = true;
                return null;
            }

            // Each RecordHashKey reads one entry from the shared reader, so entries are consumed
            // in file order.
            var key = new RecordHashKey(_Reader);

            return key;
        }
        catch (Exception ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Repeated peeks return the same key until GetNextKey takes it. At end of file each peek
    /// returns null.
    /// </summary>
    public RecordHashKey PeekNextKey()
    {
        if (_PeekedKey == null)
        {
            _PeekedKey = ReadKey();
        }

        return _PeekedKey;
    }
}
