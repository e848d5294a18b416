/*
 * Writes the hash file that RecordHashFileReader reads: a header, then one entry per key, in
 * Sequence order. WriteKey may receive keys out of order. Keys ahead of the next expected sequence
 * wait in a dictionary, and each in-order key is written together with any waiting keys that
 * follow it. A shared lock guards writes, and the terminating flag stops further output once
 * OnTerminate runs. NullHashWriter keeps the same interface but writes no file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using AG = Selmerel.Core;

namespace Selmerel.Transfer;

internal class RecordHashFileWriter : ProcessorBase
{
    private readonly object _Locker = new();
    /// <summary>
    /// Buffer of keys that arrived before their turn, indexed by Sequence.
    /// </summary>
    private readonly Dictionary<int, RecordHashKey> _SequenceHash = new();
    private readonly int[] KeyIndexes;
    private Stream _Stream;
    private bool _Terminating;
    private BinaryWriter _Writer;

    /// <summary>
    /// Starts at -1 so the first key written must have sequence 0.
    /// </summary>
    private int _LastSequenceWritten = -1;

    public RecordHashFileWriter(ILayout layout, int[] keyFieldIndexes, string filePath = null)
    {
        Layout = layout;
        FilePath = filePath;
        KeyIndexes = keyFieldIndexes;
    }

    public ILayout Layout { get; }

    public string FilePath { get; set; }

    protected override void OnInitialize()
    {
        try
        {
            _Stream = CreateWriteStream(FilePath, Context?.DocumentContext);
            _Writer = new BinaryWriter(_Stream, ArraySerializer.DefaultEncoding);

            WriteFileHeader();
        }
        catch (IOException ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    private void WriteFileHeader()
    {
        lock (_Locker)
        {
            if (_Terminating)
            { 
                return; 
            }

            _Writer.Write(RecordHashFileReader._FileStartTag); // document type
            _Writer.Write(KeyIndexes.Length);

            for (int i = 0; i < KeyIndexes.Length; i++)
            {
                // Key fields are taken by position in the layout, and their name, index and data
                // type are written in the order the reader expects.
                BaseField field = Layout.Fields[KeyIndexes[i]];
                _Writer.Write(field.Name);
                _Writer.Write(field.Index);
                _Writer.Write((int)field.DataType);
            }
        }
    }

    public void WriteKey(RecordHashKey hash)
    {
        lock (_Locker)
        {
            if (_Terminating)
            { 
                return; 
            }

            // Example: with 4 last written, key 7 is buffered. Key 5 is then written, but 6 is not
            // buffered, so the loop stops. When 6 arrives, it is written and buffered 7 follows,
            // leaving 7 as the last written.
            if (_LastSequenceWritten != hash.Sequence - 1)
            {
                // A second key with a sequence already in the buffer makes Dictionary.Add throw.
                _SequenceHash.Add(hash.Sequence, hash);
                return;
            }

            WriteKeyData(hash);
            _LastSequenceWritten = hash.Sequence;

            int sequence = _LastSequenceWritten + 1;

            for (RecordHashKey key = null; _SequenceHash.TryGetValue(sequence, out key); sequence++)
            {
                WriteKeyData(key);
                _LastSequenceWritten = sequence;

                _SequenceHash.Remove(sequence);
            }
        }
    }

    public virtual void WriteKeyData(RecordHashKey hash)
    {
        try
        {
            hash.GetObjectData(_Writer);
            // Sets the counter as well, so subclasses that override this method leave WriteKey to
            // track it.
            _LastSequenceWritten = hash.Sequence;
        }
        catch (IOException e)
        {
            throw new TransferException(e.Message, e);
        }
    }

    protected override void OnTerminate()
    {
        // Close runs while the lock is held. Monitor locks are reentrant, so OnClose taking the
        // same lock on this thread does not block.
        lock (_Locker)
        {
            _Terminating = true;
            Close();
        }
    }

    protected override void OnReset()
    {
        _Writer?.Close();
        _Stream?.Close();
    }

    protected override void OnClose()
    {
        lock (_Locker)
        {
            try
            {
                _Writer?.Close();
                _Stream?.Close();
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }
    }
}

/// <summary>
/// Accepts a path but passes none on. Its empty overrides mean no stream is opened and no bytes are
/// written, while WriteKey still orders the keys.
/// </summary>
internal class NullHashWriter : RecordHashFileWriter
{
    public NullHashWriter(ILayout layout, int[] keyIndexs, string filePath)
        : base(layout, keyIndexs)
    {
    }

    protected override void OnInitialize()
    {
    }

    protected override void OnClose()
    {
    }

    protected override void OnTerminate()
    {
    }

    public override void WriteKeyData(RecordHashKey hash)
    {
    }
}
