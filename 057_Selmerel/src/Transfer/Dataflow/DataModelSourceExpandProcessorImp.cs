/*
 * Finds every document action whose template is the data-model source or the
 * "VirtualDatabaseSource" template and passes each to ProcessAction, which casts its item data to
 * DataflowItemDataSourceDataModelBase; an action with other item data throws InvalidCastException
 * there.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    class DataModelSourceExpandProcessorImp
    {

        private readonly DataflowDocument Document;

        public DataModelSourceExpandProcessorImp(DataflowDocument document) { Document = document; }



        public  void Process()
        {

            // The matching actions are copied into an array first, so the query has finished
            // reading Actions before any action is processed.
            Document
                .Actions.Where(IsDataModelSource)
            .ToArray()
                .ForEach(ProcessAction);
        }

        private static bool IsDataModelSource(FlowDocumentItemAction item)
        {
             return item.ActionTemplateName == TemplateNames.DataModelSource || item.ActionTemplateName == "VirtualDatabaseSource";
        }

        private void ProcessAction(FlowDocumentItemAction action)
        {
            var itemData = (DataflowItemDataSourceDataModelBase)action.ItemData;
        }

    }
}
