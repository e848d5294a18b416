/*
 * Synchronizer context for converting an imported model. It adds the model object and the importer
 * to the base document and transaction, all settable after parameterless construction.
 */
using erwin = Selmerel.DataModel.Erwin;

namespace Selmerel.Transfer
{
    public class ErwinConverterContext : DataModelSynchronizerBaseContext
    {
        public erwin.erwin ErwinModel { get; set; }

        public ErwinImporter Importer { get; set; }

        public ErwinConverterContext()
        { }

        public ErwinConverterContext(
            DataModelDocumentBase document,
            erwin.erwin erwinModel,
            FlowDocumentTransaction txn,
            ErwinImporter importer) : base(document, txn)
        {
            Document = document;
            ErwinModel = erwinModel;
            Txn = txn;
            Importer = importer;
        }
    }
}
