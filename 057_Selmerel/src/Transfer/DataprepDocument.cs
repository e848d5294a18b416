/*
 * Holds an ATL query text together with saved UI layout settings for a data-prep document.
 * BuildScriptInfo parses the query against an archive, and a change of Query drops the parsed
 * result. Errors come out through ErrorInfo, either stored or taken from the first parse error.
 * ApplyChanges passes undo and redo transactions to the command editor controller. Load reads the
 * document from XML and attaches an archive to it.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Atl;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using Selmerel.Parser;
using Selmerel.Packaging;
using Selmerel.Parsers.Atl;
using System.Linq;
using Selmerel.Transfer.Server;
using System.IO;
using Selmerel.Persistence;
using System.Xml.Serialization;
using Selmerel.Transfer.Dataflow;
using AtlScript = Selmerel.Parsers.Atl.AtlScript;

namespace Selmerel.Transfer
{

    public class DataprepDocument : ObservedDocument, ILicensedObject, IProvidesDocumentDescriptor
    {

        private string _query = string.Empty;

        /// <summary>
        /// Not written to XML, so these settings are lost when the document is reloaded.
        /// </summary>
        [XmlIgnore]
        public VisualizationSettings VisualizationSettings { get; set; } = new();

        public bool IsHorizontal = true;

        public int SplitterDistance = 550;

        /// <summary>
        /// Assigning the same text does nothing; a different text clears the parsed script and
        /// errors, so BuildScriptInfo has to run again.
        /// </summary>
        public string Query { get => _query; set { if (_query == value) return; _query = value; Reset(); } }

        [XmlIgnore] public ICanSelectCommand ScriptPanel { get; set; }
        [XmlIgnore] public ISharedItemInfo SharedItemInfo { get; set; }

        /// <summary>
        /// Serialized under the element name "Repository" and used by BuildScriptInfo when Archive
        /// is null.
        /// </summary>
        [XmlElement("Repository")]
        public string ArchivePath { get; set; }

        [XmlIgnore]
        public IProjectContext Archive { get; set; } 

        /// <summary>
        /// Null until BuildScriptInfo has produced script info.
        /// </summary>
        [XmlIgnore]
        public IMetaObject Meta => ScriptInfo?.Script.Meta;

        [XmlIgnore]
        private AtlScriptInfo ScriptInfo { get; set; }

        [XmlIgnore]
        public AtlScript Script => ScriptInfo?.Script;

        [XmlIgnore]
        public IAtlCommandEditorController AtlCommandEditorController { get; set; }

        private ErrorInfo _errorInfo;

        [XmlIgnore]
        public ErrorInfo ErrorInfo
        {
            // A stored error wins; otherwise the first parse error message is wrapped. It yields
            // null when there are no errors or no script info, because a null count compared with
            // 0 is false.
            get => _errorInfo ??
                   (ScriptInfo?.Messages.ErrorCount > 0
                       ? new ErrorInfo(ScriptInfo?.Messages.Errors.First().Message)
                       : null);
            private set => _errorInfo = value;
        }

        [XmlIgnore]
        public IEnumerable<ParameterInfoBase> Variables => ScriptInfo?.Variables;

        /// <summary>
        /// The last action of the script's current dataset, saved with the document.
        /// </summary>
        public FlowDocumentItemAction PreviewAction { get; set; }

        public IEnumerable<FilePath> FilePaths => new FilePath[0];
        /// <summary>
        /// The runtime type's full name, e.g. "Selmerel.Transfer.DataprepDocument" for this class.
        /// </summary>
        public string LicenseCode => this.GetType().ToString();
        public IEnumerable<ILicensedConnector> SourceConnectors => new ILicensedConnector[0];
        public IEnumerable<ILicensedConnector> DestinationConnectors => new ILicensedConnector[0];

        /// <summary>
        /// Clears ScriptInfo and any stored ErrorInfo.
        /// </summary>
        private void Reset()
        {
            ScriptInfo = null;
            // Goes through the private setter, so only the stored error is cleared; the getter can
            // still compute one if script info exists.
            ErrorInfo = null;
        }

        protected override Type DocumentTransactionType => typeof(DataPrepTransaction);

        public override void ApplyChanges(DocumentTransactionBase transaction)
        {
            // Throws InvalidCastException for any transaction that is not a DataPrepTransaction.
            var change = (DataPrepTransaction)transaction;
            UpdateDtTm = DateTime.Now;
            bool isSelectingCommand = change.ActionType == DataPrepActionType.CommandSelected;

            // For selection changes the script panel is flagged while the transaction is applied
            // and unflagged afterwards.
            if (isSelectingCommand)
                ScriptPanel?.ToggleIsSelectingCommand(true);


            // Observers are attached only for the duration of the deposit and removed right after;
            // with no controller, only the timestamp changes.
            AtlCommandEditorController?.InitializeAndAddObservers();
            AtlCommandEditorController?.DepositTransaction(change);
            AtlCommandEditorController?.RemoveObserversFromDocument();


            if (isSelectingCommand)
                ScriptPanel?.ToggleIsSelectingCommand(false);
        }

        public override IObjectPersister CreatePersister(IProjectContext repository = null)
        {
            return new DataprepPersister(repository,false);
        }

        /// <summary>
        /// Looks for an archive in this order: the Archive property, then one created from
        /// ArchivePath, then the global project controller's archive.
        /// </summary>
        public void BuildScriptInfo(DependencyTracker tracker)
        {
            try
            {
                // Clearing first means an exception or missing archive leaves no stale script info
                // or error behind.
                Reset();
                IArchive archive = Archive;

                if (archive == null)
                {
                    if (!string.IsNullOrEmpty(ArchivePath))
                    {
                        archive = LorlaviaArchive.Create(ArchivePath);
                    }
                }

                if (archive == null)
                {
                    archive = Selmerel.Core.JaldaLinContext.ProjectController?.GetArchive();
                }

                // A blank query or no archive gives null script info without recording an error.
                ScriptInfo = string.IsNullOrWhiteSpace(Query) || archive == null
                ? null
                : new AtlScriptInfo(new StringReader(Query), archive, tracker);

                if (ScriptInfo == null)
                {
                    return;
                }

                var firstError = ScriptInfo.Messages.Errors.FirstOrDefault();

                if (firstError != null)
                {
                    // Stored so the first parse error stays available through ErrorInfo.
                    ErrorInfo = new ErrorInfo(firstError.Message);
                }
            }
            catch (Exception exc)
            {
                // Any failure during archive lookup or parsing is recorded here instead of being
                // thrown.
                ErrorInfo = new ErrorInfo(exc);
            }
        }

        public static DataprepDocument Load(string filePath, IArchive archive)
        {
            var persister = new DataprepPersister();
            var result = persister.LoadXmlFromFile(filePath);
            // The archive's project context and path are attached after loading, since Archive is
            // not read from XML.
            result.Archive = archive.GetProjectContext();
            result.ArchivePath = archive.Path;
            return result;
        }

        public virtual IDocumentDescriptor GetDescriptor()
        {
            throw new NotImplementedException();
        }
    }
}
