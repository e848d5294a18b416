/*
 * Writes a processed copy of the active dataflow to a file the user picks. It copies the selected
 * window's document and asks for a destination. It then runs the scoped transformation processor
 * for the MetaBuilding event on the copy and saves the result as dataflow XML.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	internal class FlowCommandProcessTreeNodeQuery : DataflowCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowCommandProcessTreeNodeQuery"/> class.
        /// </summary>
        public FlowCommandProcessTreeNodeQuery()
        {
            Descriptor = Localizable.Commands.FlowCommandProcessTreeNodeQuery;

            var image = IconManager.MissingIconImage;
            ToolbarImage = image;
            MenuImage = image;
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        protected override void Perform()
        {
            // Copying first means the processing below changes only lastDoc, not the document open
            // in the editor; the cast throws if the selected window is not a
            // DocumentWindowDataflowBaseWpf.
            var lastDoc = new DataflowDocument(((DocumentWindowDataflowBaseWpf)IdeManager.Instance.SelectedDocument).DataflowDocument);
            string destPath = GetFileToWrite(
                Localizable.Strings.ProcessFilePath,
                FileType.DataflowXml, "ProcessFilePath", null);
            // A cancelled or blank path ends the command before any processing or writing.
            if (string.IsNullOrWhiteSpace(destPath))
            {
                return;
            }

            try
            {
                new ScopedTransformationDocumentProcessor().Process(lastDoc, DocumentEvents.MetaBuilding, null, null);

                var dataflowPersister = new DataflowPersister(null);
                dataflowPersister.SaveXmlToFile(lastDoc, destPath);
            }
            catch (TransferException exception)
            {
                // Only TransferException is shown to the user; if processing fails, SaveXmlToFile
                // is never reached and no file is written.
                InfoBoxInvoker.ShowError(Form, exception);
            }
        }
    }
}
