/*
 * Base for documents that pass each transaction to a list of observers and hold an undo manager,
 * which is created on first access and then joins that list. Subclasses supply the transaction
 * type for that manager, apply transactions, and create the persister that Save uses to write XML.
 * The static Load picks a document type from the file path and hands off to that type's loader or
 * persister. Observers and the undo manager are left out of serialization, and the copy
 * constructor does not carry them over.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    ///     An observed document used to execute a persist operation
    /// </summary>
    public abstract class ObservedDocument : PersistableBase, IUndoDocument, IDisposable
    {
        /// <summary>
        /// Stays null until the UndoManager getter first runs, so IsProcessingUndo and Dispose can
        /// check it without creating a manager.
        /// </summary>
        [NonSerialized]
        protected UndoManager _UndoManager;

        /// <summary>
        ///     Default constructor
        /// </summary>
        protected ObservedDocument()
        {
        }

        /// <summary>
        ///     Copy constructor
        /// </summary>
        /// <param name="other"></param>
        protected ObservedDocument(ObservedDocument other)
            : base(other)
        {
        }

        /// <summary>
        /// Every constructor makes a fresh empty list, the copy constructor included, and neither
        /// XML nor field serialization stores it.
        /// </summary>
        [XmlIgnore]
        [field: NonSerialized]
        private DocumentObserverList Observers { get; } = new DocumentObserverList();

        protected abstract Type DocumentTransactionType { get; }

        [XmlIgnore]
        public UndoManager UndoManager
        {
            get
            {
                // Creating and registering happen together, so from the moment it exists the
                // manager gets the DocumentModified calls from NotifyObservers.
                if (_UndoManager is null)
                {
                    _UndoManager = new UndoManager(this, DocumentTransactionType);
                    Observers.Add(_UndoManager);
                }

                return _UndoManager;
            }
        }

        /// <summary>
        /// Reports false instead of forcing creation when no undo manager exists yet.
        /// </summary>
        [XmlIgnore]
        public bool IsProcessingUndo => _UndoManager?.IsProcessingUndo ?? false;

        public void Dispose()
        {
            // Only the undo manager is disposed; the observer list keeps its entries.
            _UndoManager?.Dispose();
        }

        /// <summary>
        ///     Applies transaction
        /// </summary>
        /// <param name="transaction">Transaction object</param>
        public abstract void ApplyChanges(DocumentTransactionBase transaction);

        /// <summary>
        ///     Creates persister
        /// </summary>
        /// <param name="repository">Project context</param>
        public abstract IObjectPersister CreatePersister(IProjectContext repository=null);

        /// <summary>
        /// Puts the current _UndoManager field back into the list without creating a manager, for
        /// example after RemoveObserver took it out; does nothing if it is already listed.
        /// </summary>
        public void AddUndoManager()
        {
            if (Observers.Contains(_UndoManager))
            {
                return;
            }

            Observers.Add(_UndoManager);
        }

        /// <summary>
        ///     Attaches observers to document
        /// </summary>
        /// <param name="observer">Observer object</param>
        public void AddObserver(IDocumentObserver observer)
        {
            // The Contains check keeps each observer in the list at most once, so repeat calls
            // change nothing.
            if (!Observers.Contains(observer))
            {
                Observers.Add(observer);
            }
        }

        public void RemoveObserver(IDocumentObserver observer)
        {
            Observers.Remove(observer);
        }

        public void RemoveObserverType(Type type)
        {
            // Matches the exact runtime type, so observers of derived types stay.
            Observers.RemoveAll(r => r.GetType() == type);
        }

        /// <summary>
        ///     Notifies observers
        /// </summary>
        /// <param name="transaction">Transaction object</param>
        public void NotifyObservers(DocumentTransactionBase transaction)
        {
            Observers.DocumentModified(transaction);
        }

        /// <summary>
        /// The checks run in this order and the first match wins; AiToolFlow and AiMcpFlow files
        /// both go through AiToolFlowPersister, and any other path ends in a TransferException
        /// naming the file type.
        /// </summary>
        public static ObservedDocument Load(string filePath, IProjectContext repository, bool isRunTime = false, IFileContext context = null)
        {
            if (filePath.IsCatalogDocument())
            {
				return CatalogDocument.Load(filePath, repository, isRunTime, context);
			}

			if (filePath.IsReportDocument())
			{
                return UdDocument.Load(filePath, repository, isRunTime,context);
            }

            if (filePath.IsAnalyticsDocument())
            {
                return AnalyticsDocument.Load(filePath, repository, isRunTime,context);
            }

            if (filePath.IsFlowDocument())
            {
                return FlowDocument.Load(filePath, repository, isRunTime, context);
            }

            if (filePath.IsAiTemplate())
            {
                return new AiTemplateDocumentPersister().LoadXmlFromFile(filePath, context);
            }

            if (filePath.IsPromptAgent())
            {
                return new PromptAgentDocumentPersister().LoadXmlFromFile(filePath, context);
            }

            if (FilePath.GetFileType(filePath) == FileType.AiToolFlow)
            {
                return new AiToolFlowPersister().LoadXmlFromFile(filePath, context);
            }

            if (FilePath.GetFileType(filePath) == FileType.AiMcpFlow)
            {
                return new AiToolFlowPersister().LoadXmlFromFile(filePath, context);
            }

            throw new TransferException(string.Format(Localizable.Messages.FileTypeP0IsNotSupported.Text, StringExtensionMethods.GetFileType(filePath)));
        }
        public void Save(string filePath, IProjectContext repository=null)
        {
            try
            {
                // Only CPException is wrapped, kept as the inner exception; other exceptions pass
                // through as they are.
                CreatePersister(repository).SaveXmlToFile(this, filePath);
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

    }
}
