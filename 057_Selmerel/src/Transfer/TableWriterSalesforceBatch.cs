/*
 * Writes batches of records to a Salesforce object through SalesforceDbProvider. Each batch is one
 * insert, update, upsert or delete, chosen by the DatabaseAction given to the constructor.
 * SendDataToDatabase turns the records into SObjects of field name/value pairs (for delete, into
 * an array of key strings) and calls the provider. It then walks the returned RowResult array in
 * step with the records. Each record gets either its resulting database action or its error
 * messages, and a write-completed notification is raised for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Salesforce.Ado.Net;
using SObject = Salesforce.Ado.Net.SalesforceRestV1.SObject;

namespace Selmerel.Transfer
{
    internal class TableWriterSalesforceBatch : TableWriterWithBulkDataContainer, ISupportsWriteCompleteNotification
    {
        /// <summary>
        /// Selects the provider operation; a value other than the four handled in the switch makes
        /// SendDataToDatabase send nothing.
        /// </summary>
        protected readonly DatabaseAction DbAction;

        public TableWriterSalesforceBatch(TableWriterContext writerContext, DatabaseAction dbAction) : base(writerContext)
        {
            DbAction = dbAction;
            BatchSize = 200;
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadDataContainerRecordList(WriterContext);
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            BulkLoadDataContainerRecordList records = (BulkLoadDataContainerRecordList)file;
            List<RecordObject> recordsToBeWritten = records.Records;

            // This return comes before the try, so ReleaseConnection is not reached for an empty
            // batch.
            if (recordsToBeWritten.Count == 0)
                return;

            try
            {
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
                // Every failure, including the TransferException thrown inside PerformDelete, is
                // rewrapped with the layout name.
                throw new TransferException(ex.Message, ex, WriterContext.DbLayout.Name);
            }
            finally
            {
                // Runs after success or failure, so the connection is released once per non-empty
                // batch.
                ReleaseConnection(connection);
            }
        }

        private SObject[] BuildObjects(List<RecordObject> recordsToBeWritten)
        {
            // Objects keep the record order, which RaiseWritesCompleted relies on to pair result i
            // with record i.
            List<SObject> objects = new List<SObject>();

            foreach (RecordObject record in recordsToBeWritten)
            {
                objects.Add(CreateObject(record));
            }

            return objects.ToArray();
        }

        private SObject CreateObject(RecordObject record)
        {
            SObject o = new SObject();

            foreach (DbLayoutField field in this.DbLayout.Fields)
            {
                object value = record[field.Index];

                // A null value is sent only for fields listed in WriteableFieldIndexes; other null
                // fields are left out of the object entirely.
                if (value != null || WriterContext.WriteableFieldIndexes.ContainsKey(field.Index))
                {
                    KeyValuePair<string, object> element = GetNewXmlElementREST(field.Name, value);
                    o.Add(element.Key, element.Value);
                }
            }
            return o;
        }

        private KeyValuePair<string, object> GetNewXmlElementREST(string name, object nodeValue)
        {
            XmlDocument document = new XmlDocument();

            // DateTime values are sent as strings in the round-trip form after conversion to
            // universal time.
            if (nodeValue is DateTime dt)
            {
                string formattedDate = GetDateTimeString(nodeValue);
                return new KeyValuePair<string, object>(name, formattedDate);
            }

            if (nodeValue is double d)
            {
                // Invariant culture keeps '.' as the decimal separator, so 1234.5 becomes "1234.5"
                // even under a culture that writes "1234,5".
                string formattedDate =
                    Convert.ToString(nodeValue, System.Globalization.CultureInfo.InvariantCulture);
                return new KeyValuePair<string, object>(name, formattedDate);
            }

            // Values of every other type are passed to the object unchanged.
            object nodeContent = nodeValue;
            return new KeyValuePair<string, object>(name, nodeContent);
        }

        private string GetDateTimeString(object nodeValue)
        {
            DateTime dateValue = ((DateTime)nodeValue).ToUniversalTimeWithMinMaxCheck();

            return dateValue.ToString("o"); // round-trip format
        }

        private void PerformUpsert(IDbConnection connection, List<RecordObject> list)
        {
            SObject[] objects = BuildObjects(list);
            // Only the first key field name is used as the matching field.
            var results = ((SalesforceDbProvider)DbInfo.GetProvider()).Upsert(WriterContext.KeyFieldNames[0], objects, connection as SfConnection, DbLayout.TableName);

            RaiseWritesCompleted(list, results);
        }

        private void PerformUpdate(IDbConnection connection, List<RecordObject> list)
        {
            SObject[] objects = BuildObjects(list);
            var results = ((SalesforceDbProvider)DbInfo.GetProvider()).Update(WriterContext.KeyFieldNames[0], objects,
                connection as SfConnection, DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        private void PerformInsert(IDbConnection connection, List<RecordObject> list)
        {
            SObject[] objects = BuildObjects(list);
            var results = ((SalesforceDbProvider)DbInfo.GetProvider()).Insert(objects, connection as SfConnection,
                DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        private void PerformDelete(IDbConnection connection, List<RecordObject> list)
        {
            int[] keyIndexes = WriterContext.KeyFieldIndexes;
            // Delete matches on exactly one key field; zero or several key indexes stop the batch
            // with an error.
            if (keyIndexes.Length != 1)
                throw new TransferException(string.Format(Localizable.Messages.ForSalesforceDeleteYouMustSpecifyASingleMatchingField.Text), null);

            string[] keyValues = new string[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                object keyValue = list[i].GetValue(keyIndexes[0]);
                // A null key aborts the whole batch, since the exception leaves the loop.
                keyValues[i] = keyValue?.ToString() ?? throw new TransferException(Localizable.Messages.DeleteKeyValueCannotBeNull.Text, null);
            }
                
            var results = ((SalesforceDbProvider)DbInfo.GetProvider()).Delete(WriterContext.KeyFieldNames[0], 
                keyValues, connection as SfConnection, DbLayout.TableName);
            RaiseWritesCompleted(list, results);
        }

        

        /// <summary>
        /// Assumes results holds one entry per record, in the same order as the list that was sent.
        /// </summary>
        protected void RaiseWritesCompleted(List<RecordObject> recordsToBeWritten, RowResult[] results)
        {
            for (int i = 0; i < recordsToBeWritten.Count; i++)
            {
                RecordObject record = recordsToBeWritten[i];
                RowResult result = results[i];

                if (result.Status == RowStatus.OK)
                {
                    SetDatabaseAction(record, result);
                }
                else
                {
                    SetErrors(record, result, WriterContext.DbLayout);
                }
                RaiseWriteCompleted(record);
            }
        }

        internal static void SetErrors(RecordObject record, RowResult result, DbLayout layout)
        {
            // A failed row with a null Errors list gets no messages but still raises its
            // notification.
            if (result.Errors == null)
                return;

            foreach (ErrorDetail detail in result.Errors)
            {
                string fieldName = String.Empty;
                int fieldIndex = -1;

                // Only the first field named in an error is used, and only if the layout has it.
                // For Fields ["Email","Phone"], the message is tied to Email; otherwise the index
                // stays -1 with an empty name.
                if (detail.Fields?.Length > 0 && 
                    !string.IsNullOrEmpty(detail.Fields[0]) && 
                    layout.Fields.Contains(detail.Fields[0]))
                {
                    fieldName = detail.Fields[0];
                    fieldIndex = layout.Fields.IndexOf(fieldName);
                }
                record.Messages.Add(new LogMessageInfo(fieldIndex, fieldName, detail.Message, ProcessingStep.Writing));
            }
        }

        private static void SetDatabaseAction(RecordObject record, RowResult result)
        {
            // Actions other than insert, update and delete leave the record's existing
            // DatabaseAction in place.
            record.DatabaseAction = result.Action switch
            {
                RowResult.DbAction.Insert => DatabaseAction.Inserted,
                RowResult.DbAction.Update => DatabaseAction.Updated,
                RowResult.DbAction.Delete => DatabaseAction.Deleted,
                _ => record.DatabaseAction
            };
        }
    }
}
