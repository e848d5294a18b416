/*
 * Sends buffered records to Salesforce through the REST provider, one provider call per container
 * of records. SendDataToDatabase picks insert, update, upsert or delete from the action fixed at
 * construction. For the first three, each record becomes an SObject of field-name and value pairs,
 * and every provider call also passes the layout's table name. The provider's per-row results are
 * matched back to the records by position, which sets each record's action or attaches error
 * messages, and then raises a write-complete notification for each record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using Selmerel.Core;
using Selmerel.Database.SalesforceRestV1;
using Salesforce.Ado.Net.SalesforceRestV1;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Meets ISupportsWriteCompleteNotification by calling RaiseWriteCompleted once per record
    /// after each provider call.
    /// </summary>
    internal class TableWriterSalesforceRestV1Batch : TableWriterWithBulkDataContainer, ISupportsWriteCompleteNotification
    {
        /// <summary>
        /// Set at construction and used for every batch, so one instance performs only one kind of
        /// operation.
        /// </summary>
        protected readonly DatabaseAction DbAction;

        public TableWriterSalesforceRestV1Batch(TableWriterContext writerContext, DatabaseAction dbAction) : base(writerContext)
        {
            DbAction = dbAction;
            // Batch size for the base writer; each container it fills goes to the provider in one
            // call.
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
                // An action outside these four sends nothing, and the finally still releases the
                // connection.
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
                // Every failure is rewrapped with the layout name and the original as inner
                // exception, including a TransferException thrown by PerformDelete.
                throw new TransferException(ex.Message, ex, WriterContext.DbLayout.Name);
            }
            finally
            {
                ReleaseConnection(connection);
            }
        }

        /// <summary>
        /// Keeps input order, so result index i belongs to record i in RaiseWritesCompleted.
        /// </summary>
        private SObject[] BuildObjects(List<RecordObject> recordsToBeWritten)
        {
            var l = new List<SObject>();
            foreach (var record in recordsToBeWritten)
            {
                l.Add(CreateObject(record));
            }
            return l.ToArray();
        }

        /// <summary>
        /// A field is sent when it has a value, or when it is null but writeable, in which case its
        /// pair carries an explicit null. A null read-only field is left out. For example, a null
        /// writeable Phone gives a Phone entry with null, while a null read-only Id gives no entry.
        /// </summary>
        private SObject CreateObject(RecordObject record)
        {
            var o = new SObject();

            foreach (var field in DbLayout.Fields)
            {
                var nodeValue = record[field.Index];

                if (nodeValue != null || WriterContext.WriteableFieldIndexes.ContainsKey(field.Index))
                {
                    var element = GetNewXmlElementREST(field.Name, nodeValue);
                    o.Add(element.Key, element.Value);
                }
            }
            return o;
        }

        private XmlElement GetNewXmlElement(string name, object nodeValue)
        {
            var xmlDocument = new XmlDocument();
            if (nodeValue is DateTime)
            {
                var element = xmlDocument.CreateElement(name);
                element.InnerText = GetDateTimeString(nodeValue);
                return element;
            }
            else if (nodeValue is double)
            {
                xmlDocument.LoadXml($"<{name}></{name}>");
                xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateTextNode(Convert.ToString(nodeValue, System.Globalization.CultureInfo.InvariantCulture)));
                return xmlDocument.DocumentElement;
            }

            xmlDocument.LoadXml($"<{name}></{name}>");
            xmlDocument.DocumentElement.AppendChild(xmlDocument.CreateTextNode(Convert.ToString(nodeValue)));
            return xmlDocument.DocumentElement;
        }

        /// <summary>
        /// Builds no XML; it returns a name/value pair. DateTime becomes UTC round-trip text, and a
        /// double becomes invariant-culture text, so 1234.5 is "1234.5" under any culture. Every
        /// other value, null included, passes through with its own type for the provider to
        /// serialise.
        /// </summary>
        private KeyValuePair<string, object> GetNewXmlElementREST(string name, object nodeValue)
        {
            if (nodeValue is DateTime dateTimeValue)
            {
                var formattedDateTime = GetDateTimeString(dateTimeValue);
                return new KeyValuePair<string, object>(name, formattedDateTime);
            }
            else if (nodeValue is double doubleValue)
            {
                // Directly convert and return without XmlDocument manipulations
                var formattedDouble = Convert.ToString(doubleValue, System.Globalization.CultureInfo.InvariantCulture);
                return new KeyValuePair<string, object>(name, formattedDouble);
            }
            else
            {
                // For handling other types, ensure we return with the original value without XmlDocument manipulation
                // This avoids unnecessary conversion to string and back
                var value = nodeValue;
                return new KeyValuePair<string, object>(name, value);
            }
        }

        private string GetDateTimeString(object nodeValue)
        {
            // The value is passed through ToUniversalTimeWithMinMaxCheck first, then written with
            // the "o" round-trip pattern, which keeps fractional seconds.
            return ((DateTime)nodeValue).ToUniversalTimeWithMinMaxCheck().ToString("o");
        }

        private void PerformUpsert(IDbConnection connection, List<RecordObject> list)
        {
            RowResult[] results;
            var objects = BuildObjects(list);
            // Upsert matches on the first key field name only, used as the external id; an empty
            // key list fails at the index.
            results = ((SalesforceDbProvider)DbInfo.GetProvider()).Upsert(WriterContext.KeyFieldNames[0], objects, connection as SfConnection, this.DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        private void PerformUpdate(IDbConnection connection, List<RecordObject> list)
        {
            RowResult[] results;
            var objects = BuildObjects(list);
            results = ((SalesforceDbProvider)DbInfo.GetProvider()).Update(objects, connection as SfConnection, this.DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        private void PerformInsert(IDbConnection connection, List<RecordObject> list)
        {
            RowResult[] results;
            var objects = BuildObjects(list);
            results = ((SalesforceDbProvider)DbInfo.GetProvider()).Insert(objects, connection as SfConnection, this.DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        private void PerformDelete(IDbConnection connection, List<RecordObject> list)
        {
            var keyIndexes = WriterContext.KeyFieldIndexes;
            // Delete needs record ids, so exactly one key field is required; any other count
            // throws before ids are read.
            if (keyIndexes.Length != 1)
            {
                throw new TransferException(string.Format(Messages.ForSalesforceDeleteYouMustSpecifyASingleMatchingField.Text), null);
            }

            var recordIds = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i].GetValue(keyIndexes[0]);
                // A null key throws and stops the batch before the provider call, so none of its
                // records is deleted. Other keys are sent as their ToString text.
                recordIds[i] = item?.ToString() ?? throw new TransferException(Messages.DeleteKeyValueCannotBeNull.Text, null);
            }

            var results = ((SalesforceDbProvider)DbInfo.GetProvider()).Delete(recordIds, connection as SfConnection, DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        /// <summary>
        /// Relies on the provider returning one result per object in input order. Each record's
        /// action or messages are set first, then its completion is raised, whether it succeeded or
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
        /// Each error becomes a Writing-step message tied to its first named field when that field
        /// is in the layout; otherwise it gets index -1 and an empty name. For example, Fields
        /// ["Phone","Fax"] attributes the error to Phone only.
        /// </summary>
        internal static void SerErrors(RecordObject record, RowResult result, DbLayout layout)
        {
            // A failed row without an Errors array adds no messages.
            if (result.Errors == null) return;

            foreach (var error in result.Errors)
            {
                var fieldName = string.Empty;
                var fieldIndex = -1;

                if (error.Fields is { Length: > 0} && !string.IsNullOrEmpty(error.Fields[0]) && layout.Fields.Contains(error.Fields[0]))
                {
                    fieldName = error.Fields[0];
                    fieldIndex = layout.Fields.IndexOf(fieldName);
                }
                record.Messages.Add(new LogMessageInfo(fieldIndex, fieldName, error.Message, ProcessingStep.Writing));
            }
        }

        /// <summary>
        /// An action other than insert, update or delete leaves the record's DatabaseAction as it
        /// was.
        /// </summary>
        private static void SetDatabaseAction(RecordObject record, RowResult result)
        {
            switch (result.Action)
            {
                case RowResult.DbAction.Insert:
                    record.DatabaseAction = DatabaseAction.Inserted;
                    break;
                case RowResult.DbAction.Update:
                    record.DatabaseAction = DatabaseAction.Updated;
                    break;
                case RowResult.DbAction.Delete:
                    record.DatabaseAction = DatabaseAction.Deleted;
                    break;
            }
        }
    }
}
