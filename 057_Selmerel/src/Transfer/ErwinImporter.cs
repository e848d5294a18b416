/*
 * Loads an ERwin XML file from disk and starts the conversion as a background task. When the task
 * completes, it applies the result to the document. StartTask deserializes the file into the erwin
 * object model and hands it, along with the document, a new transaction and this importer, to the
 * task context. The completion handler restores that context from the task's result XML, then
 * repairs the model, notifies observers and reports that the import is finished.
 */
using Selmerel.Core;
using System;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.DataModel.Erwin;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public class ErwinImporter : DataModelOperation
    {
        private readonly DataModelDocumentBase Document;

        private readonly string ErWinFilePath;

        private ErwinConverter Converter;

        public ErwinImporter(DataModelDocumentBase dataModel, string erwinFilePath)
        {
            Document = dataModel;
            ErWinFilePath = erwinFilePath;
        }

        public override string Description => "Erwin Model Import";

        public override void Cancel()
        {
            base.Cancel();

            Converter?.Cancel();
        }

        /// <summary>
        /// Reads and deserializes the whole file before the task starts, so a malformed file throws
        /// here rather than in the background.
        /// </summary>
        public override void StartTask()
        {
            using (var fileStream = CPFileStream.CreateRead(ErWinFilePath))
            using (var reader = new System.IO.StreamReader(fileStream))
            {
                // XML validation is off, so the file is checked only by the serializer's mapping
                // onto the erwin classes.
                var readerSettings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.None
                };

                var txn = new FlowDocumentTransaction(Strings.ImportErwinDataModel);

                RaiseProgressEvent(string.Format(Strings.LoadingErwinDataModelP0, ErWinFilePath));

                using (var xmlReader = XmlReader.Create(reader, readerSettings))
                {
                    var serializer = new XmlSerializer(typeof(erwin));
                    var erwinModel = (erwin)serializer.Deserialize(xmlReader);

                    RaiseProgressEvent(Strings.StartingConversion);

                    // The converter runs inside the background task. The context passes this
                    // importer along for progress reporting and cancellation.
                    var task = new BackgroundTask("DataModelErwinConverter", Strings.ImportErwinDataModel, new ErwinConverterContext(Document, erwinModel, txn, this));
                    task.Completed += ErwinConversionCompleted;
                    JaldaLinContext.Client.BackgroundTaskManager.StartTask(task);
                }
            }
        }

        private void ErwinConversionCompleted(object sender, BackgroundTaskEventArgs e)
        {
            // Without result XML there is nothing to apply, so neither a repair nor a finished
            // message happens.
            if (e.Task?.ResultXml == null)
            {
                return;
            }

            var context = XmlConverter.XmlToClassObject<ErwinConverterContext>(e.Task.ResultXml);

            // Only a DataModelDocument gets the model repair step before observers are notified.
            if (context.Document is DataModelDocument document)
            {
                document.RepairModel();
            }

            var modifier = new DataModelModifier(context.Document, context.Txn);

            modifier.NotifyObservers();

            RaiseProgressEvent(Strings.FinishedConversion, true);
        }
    }
}
