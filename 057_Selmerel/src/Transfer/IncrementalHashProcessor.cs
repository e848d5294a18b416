/*
 * Gives each record a write action by comparing its hash with the hash from the last run, and
 * writes the hash of each record not marked for deletion to a new hash file. Initialize picks an
 * input path and a "Temp_" output path beside the hash file. The input path is the hash file
 * itself when transactions are used, and a "Renamed_" sibling otherwise. Close swaps the finished
 * temp file in for the hash file. Terminate deletes the temp output, and without transactions also
 * the input, so after Terminate, Close does nothing.
 */
using System.IO;
using Selmerel.Core;
using AG = Selmerel.Core;

namespace Selmerel.Transfer;

internal class IncrementalHashProcessor
{
    private readonly string _HashFilePath;
    private readonly bool UsesTransactions;
    private RecordHashFileWriter _HashWriter;
    private string _InputFilePath;
    private string _OutputTempFilePath;
    /// <summary>
    /// Set only by Terminate; once set, Close and a second Terminate return at once.
    /// </summary>
    private bool _Terminating;

    public IncrementalHashProcessor(BaseLayout layout, string hashFilePath, bool usesTransaction)
    {
        Layout = layout;
        _HashFilePath = hashFilePath;
        UsesTransactions = usesTransaction;
    }

    public BaseLayout Layout { get; set; }

    public void Initialize()
    {
        // at present we can not eliminate shadow cloning effect because, file lock must be released to perform delete.
        // For buffered reader we can load file into the memory however it is very limited and only provides part of the scenario
        _InputFilePath = GetFilePath();
        _OutputTempFilePath = BuildOutputTempFilePath("Temp_");
        // The cast requires Layout to be a DbLayout. Its IncrementalTransferIndexes choose which
        // fields the writer stores as keys.
        _HashWriter = new RecordHashFileWriter(Layout, ((DbLayout)Layout).ReaderOptions.IncrementalTransferIndexes, _OutputTempFilePath);
        
        _HashWriter.Initialize();
    }

    private string GetFilePath()
    {
        string tempOrSourceFile = UsesTransactions ? _HashFilePath : BuildOutputTempFilePath("Renamed_");

        return tempOrSourceFile;
    }

    public void Close()
    {
        // A terminated run must not replace the hash file with a partial one.
        if (_Terminating)
            return;
        
        try
        {
            _HashWriter.Close();
            
            // The old hash file is removed first so the temp file can take its name.
            if (_HashFilePath.FileExists())
                _HashFilePath.DeleteFile();
            FilePath.Move(_OutputTempFilePath, _HashFilePath);
        }
        catch (IOException ex)
        {
            throw new TransferException(ex.Message, ex);
        }
    }

    public void Terminate()
    {
        if (_Terminating)
            return;
        
        _Terminating = true;

        try
        {
            // The writer may be null if Initialize never ran. Any failure during cleanup is
            // swallowed so termination completes.
            _HashWriter?.Terminate();
            
            if (_OutputTempFilePath.FileExists())
                _OutputTempFilePath.DeleteFile();
            
            if (!UsesTransactions && _InputFilePath.FileExists())
                _InputFilePath.DeleteFile();
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Adds a prefix to the hash file's name in the same directory, so "hash.dat" with "Temp_"
    /// becomes "Temp_hash.dat".
    /// </summary>
    private string BuildOutputTempFilePath(string prefix)
    {
        string fileDirectoryPath = _HashFilePath.GetDirectoryName(true);
        var fileName = _HashFilePath.GetFileName();

        fileName = prefix + fileName;

        return AG.FilePath.Combine(fileDirectoryPath, fileName);
    }

    /// <summary>
    /// Records already marked Insert, and records still Unknown, both get their hash written
    /// through SetRecordAction. Records with any other action are left alone and get no hash entry.
    /// </summary>
    internal void Process(Record record)
    {
        if (record.WriteStrategyAction == WriteStrategyAction.Insert)
        {
            SetRecordAction(record, WriteStrategyAction.Insert);

            return;
        }

        if (record.WriteStrategyAction == WriteStrategyAction.Unknown)
        {
            // Equal hashes mean the row is unchanged since the last run, so it is skipped rather
            // than updated.
            if (record.HashEquals(record._PriorHash))
                SetRecordAction(record, WriteStrategyAction.SkipIdentical);
            else
                SetRecordAction(record, WriteStrategyAction.Update);
        }
    }

    /// <summary>
    /// Resolves a still-Unknown action itself by comparing the record's hash with _PriorHash. It
    /// then writes the hash for every action except Delete, so deleted rows drop out of the next
    /// run's file.
    /// </summary>
    private void SetRecordAction(Record record, WriteStrategyAction incrementalReadAction)
    {
        if (record.WriteStrategyAction == WriteStrategyAction.Unknown)
        {
            if (record.HashEquals(record._PriorHash))
            {
                record.WriteStrategyAction = WriteStrategyAction.SkipIdentical;
            }
            else
            {
                record.WriteStrategyAction = WriteStrategyAction.Update;
            }
        }

        if (record.WriteStrategyAction != WriteStrategyAction.Delete)
        {
            // The current hash is copied into the key object so the next run compares against this
            // run's value.
            record._HashForProcessor.Hash = record.Hash;
            _HashWriter.WriteKey(record._HashForProcessor);
        }
    }
}
