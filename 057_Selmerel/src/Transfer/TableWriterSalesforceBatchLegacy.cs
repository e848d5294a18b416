/*
 * Sends buffered records to Salesforce through the legacy provider, one provider call per
 * container of records. SendDataToDatabase picks insert, update, upsert or delete from the action
 * fixed at construction. For the first three, each record becomes an sObject: each non-null field
 * is one XML element in Any, and each null writeable field is named in fieldsToNull. Delete sends
 * only the key-field values as record ids. The provider's per-row results are matched back to the
 * records by position, which sets each record's action or attaches error messages, and then raises
 * a write-complete notification for each record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Selmerel.Core;
using Selmerel.Database.Salesforce.Legacy;
using Selmerel.Salesforce.WebReference;
using Salesforce.Ado.Net.Legacy;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Buffers records in a record-list container and meets ISupportsWriteCompleteNotification by
    /// calling RaiseWriteCompleted once per record after each provider call.
    /// </summary>
    internal class TableWriterSalesforceBatchLegacy : TableWriterWithBulkDataContainer, ISupportsWriteCompleteNotification
    {
        /// <summary>
        /// Set once at construction and used for every batch, so one instance performs only one
        /// kind of operation.
        /// </summary>
        protected readonly DatabaseAction DbAction;

        public TableWriterSalesforceBatchLegacy(TableWriterContext writerContext, DatabaseAction dbAction) : base(writerContext)
        {
            DbAction = dbAction;
            // Batch size for the base writer; each container it fills is sent to the provider in a
            // single call below.
            BatchSize = 200;
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerRecordList(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            // The cast matches CreateContainer, which returns a BulkLoadDataContainerRecordList.
            var container = (BulkLoadDataContainerRecordList)file;
            var recordsToBeWritten = container.Records;
            // An empty container makes no provider call.
            if (recordsToBeWritten.Count == 0)
            {
                return;
            }

            try
            {
                // A DbAction outside these four cases sends nothing, and the finally still
                // releases the connection.
                switch (DbAction)
                {
                    case DatabaseAction.Inserted:
                        PerformInsert(connection, recordsToBeWritten);
                        break;
                    case DatabaseAction.Updated:
                        PerformUpdate(connection, recordsToBeWritten);
                        break;
                    case DatabaseAction.Upsert:
                        PerformUpsert(connection, recordsToBeWritten);
                        break;
                    case DatabaseAction.Deleted:
                        PerformDelete(connection, recordsToBeWritten);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a TransferException thrown by PerformDelete, is
                // rewrapped with the layout name and keeps the original as inner exception.
                throw new TransferException(ex.Message, ex, WriterContext.DbLayout.Name);
            }
            finally
            {
                ReleaseConnection(connection);
            }
        }

        /// <summary>
        /// Converts records in input order, so index i of the result matches index i of the input,
        /// which RaiseWritesCompleted relies on.
        /// </summary>
        private sObject[] BuildObjects(List<RecordObject> recordsToBeWritten)
        {
            var l = new List<sObject>();
            foreach (var record in recordsToBeWritten)
            {
                l.Add(CreateObject(record));
            }
            return l.ToArray();
        }

        /// <summary>
        /// Walks every layout field. A null value goes into fieldsToNull when the field is
        /// writeable, so the server clears it; otherwise it is left out and the stored value is
        /// kept. For example, a null writeable Phone is listed in fieldsToNull, while a null
        /// read-only Id appears nowhere.
        /// </summary>
        private sObject CreateObject(RecordObject record)
        {
            var o = new sObject { type = WriterContext.DbLayout.TableName };
            // These capacities come from the record's element count and only pre-size the lists.
            var elements = new List<XmlElement>(record.Meta.Elements.Count);
            var fieldsToNull = new List<string>(record.Meta.Elements.Count);
            foreach (var field in WriterContext.DbLayout.Fields)
            {
                var nodeValue = record[field.Index];
                if (nodeValue == null)
                {
                    if (WriterContext.WriteableFieldIndexes.ContainsKey(field.Index))
                    {
                        fieldsToNull.Add(field.Name);
                    }
                    continue;
                }

                elements.Add(GetNewXmlElement(field.Name, nodeValue));
            }
            o.Any = elements.ToArray();
            o.fieldsToNull = fieldsToNull.ToArray();
            return o;            
        }

        /// <summary>
        /// Each call builds its own XmlDocument, and the field name is spliced into markup, so it
        /// must be a valid XML element name or element creation throws.
        /// </summary>
        private XmlElement GetNewXmlElement(string name, object nodeValue)
        {
            var xmlDocument = new XmlDocument();
            // DateTime values are sent as UTC in round-trip form rather than through
            // Convert.ToString, whose text would follow the current culture.
            if (nodeValue is DateTime)
            {
                var element = xmlDocument.CreateElement(name);
                element.InnerText = GetDateTimeString(nodeValue);
                return element;
            }
            else if(nodeValue is double)
            {
                // Doubles use the invariant culture, so 1234.5 is sent as "1234.5" even where the
                // current culture would write "1234,5".
                xmlDocument.LoadXml($"<{name}></{name}>");
                xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateTextNode(Convert.ToString(nodeValue, System.Globalization.CultureInfo.InvariantCulture)));
                return xmlDocument.DocumentElement;
            }

            // Every other type, bool and decimal included, goes through Convert.ToString with the
            // current culture.
            xmlDocument.LoadXml($"<{name}></{name}>");
            xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateTextNode(Convert.ToString(nodeValue)));
            return xmlDocument.DocumentElement;           
        }

        private string GetDateTimeString(object nodeValue)
        {
            // The "o" pattern keeps fractional seconds; the conversion to universal time is done
            // by ToUniversalTimeWithMinMaxCheck first.
            return ((DateTime)nodeValue).ToUniversalTimeWithMinMaxCheck().ToString("o");
        }

        private void PerformUpsert(IDbConnection connection, List<RecordObject> list)
        {
            var objects = BuildObjects(list);
            // Upsert matches on the first key field name only, used as the external id field.
            // Further key fields are ignored, and an empty key list fails at the index.
            var results = ((SalesforceDbProviderLegacy)DbInfo.GetProvider()).Upsert(WriterContext.KeyFieldNames[0], objects, connection as SfConnection);
            RaiseWritesCompleted(list, results);
        }

        private void PerformUpdate(IDbConnection connection, List<RecordObject> list)
        {
            var objects = BuildObjects(list);
            var results = ((SalesforceDbProviderLegacy)DbInfo.GetProvider()).Update(objects, connection as SfConnection);
            RaiseWritesCompleted(list, results);
        }

        private void PerformInsert(IDbConnection connection, List<RecordObject> list)
        {
            var objects = BuildObjects(list);
            var results = ((SalesforceDbProviderLegacy)DbInfo.GetProvider()).Insert(objects, connection as SfConnection);
            RaiseWritesCompleted(list, results);
        }

        private void PerformDelete(IDbConnection connection, List<RecordObject> list)
        {
            var keyIndexes = WriterContext.KeyFieldIndexes;
            // Delete works from record ids, so exactly one key field is required; zero or two key
            // fields both throw before any id is read.
            if (keyIndexes.Length != 1)
            {
                throw new TransferException(string.Format(Messages.ForSalesforceDeleteYouMustSpecifyASingleMatchingField.Text), null);
            }

            var recordIds = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i].GetValue(keyIndexes[0]);
                // A null key value throws and stops the whole batch before the provider is called,
                // so no record in it is deleted. Other values are sent as their ToString text.
                recordIds[i] = item?.ToString() ?? throw new TransferException(Messages.DeleteKeyValueCannotBeNull.Text, null);                
            }

            var results = ((SalesforceDbProviderLegacy)DbInfo.GetProvider()).Delete(recordIds, connection as SfConnection);
            RaiseWritesCompleted(list, results);
        }

        /// <summary>
        /// Pairs records and results by position and relies on the provider returning one result
        /// per object in input order. Each record's completion is raised whether it succeeded or
        /// failed.
        /// </summary>
        protected void RaiseWritesCompleted(List<RecordObject> recordsToBeWritten, RowResult[] results)
        {
            for (var i = 0; i < recordsToBeWritten.Count; i++)
            {
                var record = recordsToBeWritten[i];
                var result = results[i];
                if (result.Status == RowStatus.OK)
                {
                    SetDatabaseAction(record, result);
                }
                else
                {
                    SerErrors(record, result, WriterContext.DbLayout);                    
                }
                RaiseWriteCompleted(record);
            }
        }

        /// <summary>
        /// Turns each error on a failed row into a Writing-step log message. Only the first named
        /// field is used, and only if it is in the layout. For example, Fields ["Phone","Fax"] with
        /// Phone in the layout gives Phone's index. No fields, or an unknown field, gives index -1
        /// and an empty name.
        /// </summary>
        internal static void SerErrors(RecordObject record, RowResult result, DbLayout layout)
        {
            // A failed row with no Errors array gets no messages.
            if (result.Errors == null) return;

            foreach (var error in result.Errors)
            {
                var fieldName = string.Empty;
                var fieldIndex = -1;
                if (error.Fields is { Length: > 0 } && !string.IsNullOrEmpty(error.Fields[0]) && layout.Fields.Contains(error.Fields[0]))
                {
                    fieldName = error.Fields[0];
                    fieldIndex = layout.Fields.IndexOf(fieldName);
                }
                record.Messages.Add(new LogMessageInfo(fieldIndex, fieldName, error.Message, ProcessingStep.Writing));
            }

        }


        /// <summary>
        /// Maps the provider's action back onto the record; any other action leaves the record's
        /// current value unchanged.
        /// </summary>
        private static void SetDatabaseAction(RecordObject record, RowResult result)
        {
            record.DatabaseAction = result.Action switch
            {
                RowResult.DbAction.Insert => DatabaseAction.Inserted,
                RowResult.DbAction.Update => DatabaseAction.Updated,
                RowResult.DbAction.Delete => DatabaseAction.Deleted,
                _ => record.DatabaseAction,
            };
        }
    }
}
