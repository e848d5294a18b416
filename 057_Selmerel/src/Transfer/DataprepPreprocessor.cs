/*
 * Checks conditions before a dataflow that contains Dataprep runs. The file of the first action
 * with the "Dataprep" template must still exist at its resolved path, checked against the document
 * context. The job must also have an archive path. If either check fails, it throws a
 * TransferException with a localized message; the file check comes first.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class DataprepPreprocessor : IDocumentProcessor
    {
        public DocumentEvents ApplicableEvents =>
            DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;
        
        public bool IsApplicable(FlowDocument document, Job job = null) 
            => document is DataflowDocument && document.Actions.Any(action => action.ItemData is DataflowItemDataDataprep);

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
        {
            //check if dataprep file is still in the same path that it was loaded from
            var actionIndex = document.Actions.IndexOf(action => action.ActionTemplateName == "Dataprep");
            if (actionIndex != -1)
            {
                var dataprepAction = document.Actions[actionIndex];
                // The cast expects the action found by template name to hold
                // DataflowItemDataDataprep item data.
                var dataprepItemData = (DataflowItemDataDataprep)dataprepAction.ItemData;
                var path = dataprepItemData.FilePathResolved.Path;
                var documentContext = document.GetDesignerContext().DocumentContext;

                if (!FilePath.FileExists(path, documentContext))
                {
                    string message =
                        Localizable.Messages.DataprepExecuteErrorFileNotFound.Text;
                    // The localized message receives the missing path as its format argument.
                    string errorMessage = string.Format(message, path);
                    throw new TransferException(errorMessage);
                }
            }

            if (document.Actions.Any(action => action.ActionTemplateName == "Dataprep"))
            {
                // A null job fails this check as well, because job?.ArchivePath yields null.
                if (job?.ArchivePath == null)
                {
                    throw new TransferException(Localizable.Messages.DataprepExecuteErrorIfRelevantProjectIsNotOpen.Text);
                }
            }
        }
    }
}
