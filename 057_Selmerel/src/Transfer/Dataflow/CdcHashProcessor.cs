/*
 * Classifies each incoming record as an insert, an update, an unchanged skip or a delete by
 * merging the ordered input against the ordered keys of a hash file saved on an earlier run, and
 * writes a fresh hash file as it goes. OnInitialize opens a reader only when that file exists and
 * no full load is requested. It always opens a writer, a no-op one while previewing. ProcessRecord
 * walks both sequences in step using the key comparer, EndOfInput turns leftover saved keys into
 * deletes, and OnClose or OnTerminate finish the writer. The merge is correct only if the input
 * and the saved file share the comparer's key order.
 */
using System;

using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    internal class CdcHashProcessor : WriteStrategyProcessorBase
    {
        /// <summary>
        /// Compares a saved key with an incoming record over the key field indexes, honouring the
        /// case sensitivity setting.
        /// </summary>
        private readonly KeyComparer _Comparer;
        private readonly DataflowItemDataCdcHash Cdc;
        /// <summary>
        /// Stays null when there is no saved hash file or a full load is requested, which makes
        /// every record an insert.
        /// </summary>
        private RecordHashFileReader _HashReader;
        private RecordHashFileWriter _HashWriter;

        /// <summary>
        /// Positions of the key fields, resolved once and reused for new hash keys, the comparer
        /// and delete records.
        /// </summary>
        private readonly int[] keyIndexes;

        public CdcHashProcessor(IFlowRuntimeContext context, DataflowItemDataCdcHash cdc) 
            : base(context, cdc)
        {
            Cdc = cdc;
            Context = context;
            keyIndexes = Cdc.GetKeyFieldIndexes();
            _Comparer = KeyComparer.Create(keyIndexes, Cdc.IsCaseSensitive, null, -1);
        }

        private string HashFilePath => Cdc.FilePath;


        protected override void ProcessRecord(RecordObject record)
        {
            int result = 0;
            // The loop repeats only while the saved key sorts before the record, since such a key
            // has no match in the input and is released as a delete before the next saved key is
            // tried. Example: with saved keys 1, 3 and 5, incoming 3 releases a delete for 1 and
            // then matches 3. Incoming 4 then peeks 5, compares greater and becomes an insert,
            // leaving 5 for later.
            do
            {
                // Fetch the next saved hash key
                // We use this to compare against the incoming record
                var hashKey = _HashReader?.PeekNextKey();

                // A null peek releases the record as an insert with its freshly computed hash and
                // consumes nothing from the reader.
                if (hashKey is null)
                {
                    // No reader, no hash file; everything is to be read as inserts
                    Release(record, WriteStrategyAction.Insert, new RecordHashKey(record, keyIndexes, -1) { Hash = Record.ComputeHash(record) });

                    // record is handled, done
                    return;
                }

                // The rethrown TransferException keeps the inner message and exception, and its
                // text points to fields or types changed since the file was saved.
                try
                {
                    // Key comparison
                    result = _Comparer.Compare(hashKey, record);
                }
                catch (Exception ex)
                {
                    throw new TransferException(string.Format(Localizable.Messages.ErrorDuringComparisonOfIncomingDataWithTheSavedDataSet_DataFieldsOrTypesMayHaveChangedAfterTheSavedDataSetWasCreated_P0.Text, ex.Message), ex);
                }

                if (result == 0) // Key found in both incoming data and cache
                {
                    // Identical hash is skipped, different hash is an UPDATE
                    var hash = Record.ComputeHash(record);

                    // Only now is the peeked key consumed, and the returned key carries the saved
                    // hash to compare against.
                    hashKey = _HashReader.GetNextKey();

                    var action = Record.HashesEqual(hashKey.Hash, hash) ? WriteStrategyAction.SkipIdentical : WriteStrategyAction.Update;

                    // The saved key object is reused with the new hash, so the new hash file
                    // records the current content.
                    hashKey.Hash = hash;

                    Release(record, action, hashKey);
                }
                else if (result < 0) // Key found in dest but not in incoming data, DELETE
                {
                    // The consumed key is not written to the new hash file, so a deleted key drops
                    // out of the next run's saved set.
                    BuildAndReleaseDeleteRecord(_HashReader.GetNextKey());
                }
                else // Key found in incoming data but not in dest, INSERT
                {
                    // The peeked saved key stays unconsumed and is compared again with the next
                    // incoming record.
                    var hash = new RecordHashKey(record, keyIndexes, -1) { Hash = Record.ComputeHash(record) };
                    Release(record, WriteStrategyAction.Insert, hash);
                }
            } while (result < 0);
        }

        /// <summary>
        /// Writes the key and hash to the new hash file before tagging and forwarding the record,
        /// so every insert, update and skip is remembered for the next run.
        /// </summary>
        private void Release(RecordObject record, WriteStrategyAction action, RecordHashKey key)
        {
            _HashWriter.WriteKeyData(key);

            record.WriteStrategyAction = action;

            base.Release(record);
        }
        
        /// <summary>
        /// Builds a record on the saved layout with only the key fields filled, copying the saved
        /// key values in the same order as keyIndexes; other fields keep whatever a new Record
        /// holds.
        /// </summary>
        private void BuildAndReleaseDeleteRecord(RecordHashKey hash)
        {
            // Build and release a delete record
            var outRecord = new Record(Cdc.Layout);
            int i = 0;
            foreach (int keyIndex in keyIndexes)
            {
                outRecord[keyIndex] = hash.KeyValues[i++];
            }

            outRecord.WriteStrategyAction = WriteStrategyAction.Delete;
            // Uses the inherited one-argument Release, so no key goes into the new hash file for a
            // delete.
            Release(outRecord);
        }

        protected override void OnInitialize()
        {
            try
            {
                // Initialize existing hash reader
                if (FilePath.FileExists(HashFilePath, Context?.DocumentContext) && !Cdc.PerformFullLoad)
                {
                    _HashReader = new RecordHashFileReader(HashFilePath, Cdc.Layout, Cdc.GetKeyFieldIndexes(), Context.IsPreviewing)
                    {
                        Context = Context
                    };

                    _HashReader.UnhandledException += (_, info) => RaiseUnhandledException(info);

                    _HashReader.ValidateHashFile(HashFilePath);

                    _HashReader.Initialize();
                }

                // Initialize hash writer
                if (Context.IsPreviewing)
                {
                    _HashWriter = new NullHashWriter(Cdc.Layout, keyIndexes, HashFilePath)
                    {
                        Context = Context
                    };
                }
                else
                {
                    _HashWriter = new RecordHashFileWriterWithRollback(Cdc.Layout, keyIndexes, HashFilePath)
                    {
                        Context = Context
                    };
                }
                _HashWriter.UnhandledException += (_, info) => RaiseUnhandledException(info);

                _HashWriter.Initialize();
            }
            catch (Exception ex)
            {
                // Any setup failure, including one from the writer, is rethrown as a
                // ReaderException with the same message.
                throw new ReaderException(ex.Message, ex);
            }
        }

        protected override void OnReset()
        {
            // Reset closes the reader but only resets the writer; the reader is not reopened here.
            _HashReader?.Close();

            _HashWriter?.Reset();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // Read from old hash file, rows that are not in input, send as deletes
            while (_HashReader?.GetNextKey() is { } key)
            {
                BuildAndReleaseDeleteRecord(key);
            }

            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        protected override void OnClose()
        {
            // Errors while closing are reported as unhandled exceptions instead of being thrown,
            // so base.OnClose still runs.
            try
            {
                _HashReader?.Close();
                _HashWriter?.Close();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            base.OnClose();
        }

        protected override void OnTerminate()
        {
            try
            {
                _HashReader?.Close();
                // On termination the writer is terminated rather than closed.
                _HashWriter?.Terminate();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            base.OnTerminate();
        }
    }
}
