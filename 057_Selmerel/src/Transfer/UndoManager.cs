/*
 * Keeps undo and redo history for an observed document without holding transactions in memory.
 * Each UndoTransaction serializes its transaction as XML into a temporary file when it is built
 * and keeps only the byte range and a description. DocumentModified pushes a new entry and clears
 * the redo stack. Undo and Redo move entries between the two stacks and replay them through the
 * document's ApplyChanges after reading them back from the file. Entries lie end to end in the
 * file, each starting where the current undo top ends, and the file is cut right after each new
 * write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class UndoManager : DisposableBase, IDocumentObserver
    {
        #region Private members

        private readonly string _UndoManagerStorageFilePath;
        /// <summary>
        /// Type handed to the XML deserializer when entries are read back; it must derive from
        /// DocumentTransactionBase for RetrieveTransaction's cast to succeed.
        /// </summary>
        private readonly Type _TransactionType;
        private readonly Stack<UndoTransaction> _RedoStack = new();
        private readonly Stack<UndoTransaction> _UndoStack = new();
        private FileStream _UndoStream;

        public event EventHandler<EventArgs> UndoRedoStackChanged;

        public ObservedDocument Document { get; }

        /// <summary>
        /// Newest undo entry, or null when there is nothing to undo.
        /// </summary>
        internal UndoTransaction Top => _UndoStack.Count > 0 ? _UndoStack.Peek() : null;

        #endregion

        #region Ctor

        public UndoManager(ObservedDocument document, Type transactionType)
        {
            Document = document;

            // The file is only named here; it is created on first access to UndoStream.
            _UndoManagerStorageFilePath = TempFileManager.GetTempFileName(nameof(UndoManager));
            _TransactionType = transactionType;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Cleanup failures are swallowed, and the finally block still runs base.Dispose.
                _UndoStream?.Close();

                if (FilePath.FileExists(_UndoManagerStorageFilePath))
                {
                    FilePath.DeleteFile(_UndoManagerStorageFilePath);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion
        #region Public members

        public bool IsProcessingUndo
        {
            get;
            private set;
        }

        public bool IsObserving { get; private set; } = true;

        private FileStream UndoStream
        {
            get
            {
                if (_UndoStream != null)
                {
                    return _UndoStream;
                }

                // Opened once and kept open until disposal; FileShare.Read lets other handles read
                // the file but not write it meanwhile.
                FilePath.CreateDirectory(FilePath.GetDirectoryName(_UndoManagerStorageFilePath, true));

                return _UndoStream = (FileStream)CPFileStream.Create(_UndoManagerStorageFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            }
        }

        /// <summary>
        /// A new entry starts where the current undo top ends; for example, a top ending at 400
        /// places the next entry at offset 400. With an empty undo stack, writing starts at 0.
        /// </summary>
        private long NextItemPosition => _UndoStack.Count > 0 ? _UndoStack.Peek().EndOffset : 0;

        #endregion

        #region Public methods

        public string[] UndoItems => GetItemDescriptions(_UndoStack);

        public string[] RedoItems => GetItemDescriptions(_RedoStack);

        public bool CanUndo => this._UndoStack.Count > 0;

        public bool CanRedo => this._RedoStack.Count > 0;

        /// <summary>
        /// Undoes up to commandCount entries, doing nothing in iterations after the stack empties.
        /// The change event fires once, after the last iteration, and not at all when commandCount
        /// is zero or less. Both flags are restored even if an undo throws.
        /// </summary>
        public void Undo(int commandCount = 1)
        {
            IsObserving = false;
            IsProcessingUndo = true;

            try
            {
                for (int i = 0; i < commandCount; i++)
                {
                    if (CanUndo)
                    {
                        // Popped before replay and pushed to the redo stack only after the
                        // document has applied the reversed changes.
                        UndoTransaction transaction = this._UndoStack.Pop();
                        transaction.Undo(this);
                        _RedoStack.Push(transaction);
                    }

                    if (i == commandCount - 1)
                    {
                        RaiseUndoRedoStackChangedEvent();
                    }
                }
            }
            finally
            {
                IsProcessingUndo = false;
                IsObserving = true;
            }
        }

        /// <summary>
        /// Needs at least count entries. The newest transaction's items are appended to the next
        /// older one's, repeatedly. With A, B, C on the stack and count 3, the result is A carrying
        /// the items of A, B and C in that order, with A's id and description.
        /// </summary>
        public void MergeTopTransactions(int count = 2)
        {
            if (_UndoStack.Count < count)
            {
                return;
            }

            FlowDocumentTransaction txn;
            var newestTransaction = _UndoStack.Pop();

            if (RetrieveTransaction(newestTransaction) is not FlowDocumentTransaction txnNew)
            {
                return;
            }

            txn = txnNew;

            for (int i = 1; i < count; i++)
            {
                txn = MergeWithPrevious(txn);
            }

            if (txn == null)
            {
                return;
            }

            // Wrapping the result in a new UndoTransaction writes the merged data to the file,
            // starting where the merged entries began.
            _UndoStack.Push(new UndoTransaction(this, txn));

            RaiseUndoRedoStackChangedEvent();
        }

        /// <summary>
        /// Merges transactions until, and including, the last transaction found, specified by txnId.
        /// </summary>
        /// <param name="lastTxnId">last transaction ID.</param>
        public void MergeTopTransactions(Guid lastTxnId)
        {
            // At least two entries are needed for a merge.
            if (_UndoStack.Count < 2)
            {
                return;
            }

            FlowDocumentTransaction txn;
            var newestTransaction = _UndoStack.Pop();

            if (RetrieveTransaction(newestTransaction) is not FlowDocumentTransaction txnNew)
            {
                return;
            }

            txn = txnNew;

            // Keeps merging older transactions until the merged transaction carries lastTxnId.
            // MergeWithPrevious returns the older transaction, so the id tested is that of the one
            // just absorbed. If the stack runs out first, the merged transaction is pushed back.
            while (txn.UniqueId != lastTxnId)
            {
                if (_UndoStack.Count == 0)
                {
                    break;
                }

                txn = MergeWithPrevious(txn);

                if (txn == null)
                {
                    return;
                }
            }

            _UndoStack.Push(new UndoTransaction(this, txn));

            RaiseUndoRedoStackChangedEvent();
        }

        /// <summary>
        /// Pops the older entry, appends current's items to it and returns the older transaction;
        /// returns null when the stored data is not a FlowDocumentTransaction.
        /// </summary>
        private FlowDocumentTransaction MergeWithPrevious(FlowDocumentTransaction current)
        {
            var prevTransaction = _UndoStack.Pop();

            if (RetrieveTransaction(prevTransaction) is not FlowDocumentTransaction txn)
            {
                return null;
            }

            txn.Items.AddRange(current.Items);
            current = txn;
            return current;
        }

        /// <summary>
        /// Mirrors Undo, except that IsProcessingUndo stays false and each entry goes back onto the
        /// undo stack before it is replayed.
        /// </summary>
        public void Redo(int commandCount = 1)
        {
            IsObserving = false;

            try
            {
                for (int i = 0; i < commandCount; i++)
                {
                    if (CanRedo)
                    {
                        UndoTransaction transaction = this._RedoStack.Pop();
                        this._UndoStack.Push(transaction);
                        transaction.Redo(this);
                    }

                    if (i == commandCount - 1)
                    {
                        RaiseUndoRedoStackChangedEvent();
                    }
                }
            }
            finally
            {
                IsObserving = true;
            }
        }

        #endregion

        #region Private methods

        private string[] GetItemDescriptions(Stack<UndoTransaction> stack)
        {
            return stack.Select(command => command.Description).ToArray();
        }

        /// <summary>
        /// Each entry needs a description for the undo and redo item lists, and a new entry
        /// discards any redo history.
        /// </summary>
        private void AddUndoItem(UndoTransaction transaction)
        {
            if (string.IsNullOrWhiteSpace(transaction.Description))
            {
                throw new TransferException(Localizable.Messages.UndoCommandDidNotHaveDescription);
            }

            this._UndoStack.Push(transaction);
            this._RedoStack.Clear();

            RaiseUndoRedoStackChangedEvent();
        }

        private void RaiseUndoRedoStackChangedEvent()
        {
            UndoRedoStackChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Storage

        #region Save/Restore

        /// <summary>
        /// Writes the transaction at NextItemPosition, stores the start and end offsets on the
        /// entry and cuts the file after it. If the stream is not writable, nothing is written and
        /// the offsets keep their defaults.
        /// </summary>
        internal void SaveData(UndoTransaction command, DocumentTransactionBase txn)
        {
            if (UndoStream != null && UndoStream.CanWrite)
            {
                UndoStream.Position = command.StartOffset = NextItemPosition;
                SaveData(txn);
                command.EndOffset = UndoStream.Position;

                UndoStream.SetLength(command.EndOffset);
            }
        }

        private void SaveData(DocumentTransactionBase txn)
        {
            try
            {
                XmlConverter.ClassObjectToXml(txn, UndoStream);

                // A newline byte follows each entry's XML and is counted within the entry's end
                // offset.
                var lineBreak = new[] { (byte)10 };

                UndoStream.Write(lineBreak, 0, 1);
            }
            catch (CPException cpe)
            {
                throw new TransferException(string.Format(Localizable.Messages.ErrorSavingUndoInfo_P0, cpe.Message),
                    cpe);
            }
        }

        private object RetrieveData(UndoTransaction command, Type itemType)
        {
            try
            {
                // Each read seeks afresh, so entries can be read in any order and more than once.
                UndoStream.Position = command.StartOffset;
                var txn = XmlConverter.XmlToClassObject(UndoStream, itemType);
                return txn;
            }
            catch (CPException cpe)
            {
                throw new TransferException(cpe.Message, cpe);
            }
        }

        internal DocumentTransactionBase RetrieveTransaction(UndoTransaction command)
        {
            return (DocumentTransactionBase)RetrieveData(command, _TransactionType);
        }

        /// <summary>
        /// Observer callback: every reported transaction becomes a new undo entry.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            AddUndoItem(new UndoTransaction(this, transaction));
        }

        #endregion

        #region Clear

        /// <summary>
        /// Empties both stacks but leaves the file as it is; the next entry is written from offset
        /// 0.
        /// </summary>
        public void Clear()
        {
            this._UndoStack.Clear();
            this._RedoStack.Clear();

            RaiseUndoRedoStackChangedEvent();
        }

        public void ToggleObservingState(bool observingState)
        {
            IsObserving = observingState;
        }

        #endregion

        #endregion

    }

    /// <summary>
    /// Stack entry holding only its description and where its transaction lies in the manager's
    /// file. Building one writes the transaction to disk at once.
    /// </summary>
    internal class UndoTransaction
    {
        public UndoTransaction(UndoManager manager, DocumentTransactionBase transaction)
        {
            manager.SaveData(this, transaction);
            Description = transaction.Description;
            TransactionId = transaction.UniqueId;
        }

        public long StartOffset { get; set; }

        public long EndOffset { get; set; }

        public string Description { get; }

        private Guid TransactionId { get; }

        /// <summary>
        /// Each call deserializes a fresh copy, so toggling it for undo leaves the stored data
        /// unchanged, and a later Redo replays the original direction.
        /// </summary>
        public void Undo(UndoManager manager)
        {
            DocumentTransactionBase undoItem = manager.RetrieveTransaction(this);
            undoItem.ToggleForUndo();
            manager.Document.ApplyChanges(undoItem);
        }

        public void Redo(UndoManager manager)
        {
            DocumentTransactionBase undoItem = manager.RetrieveTransaction(this);
            manager.Document.ApplyChanges(undoItem);
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
