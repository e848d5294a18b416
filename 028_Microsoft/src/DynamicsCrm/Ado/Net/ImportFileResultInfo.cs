/*
 * Reads the outcome of an import: the import file's total, success and failure counts, and per-row
 * errors from its import log. Load runs a query through DynCommand, while ReportErrors queries
 * importlog records through the SDK and turns each into an ImportRecordResultInfo.
 */
using System;
using System.Linq;
using Selmerel.Localization;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Types;
using Microsoft.PowerPlatform.Dataverse.Client;
using System.Collections.Generic;
using System.Data;

namespace DynamicsCrm.Ado.Net
{
    class ImportFileResultInfo
    {
        public int FailureCount;
        public Guid importFileId;
        public int SuccessCount;
        public int TotalCount;

        public static ImportFileResultInfo Load(DynConnection connection, Guid importFileId)
        {
            var query = string.Format("select totalcount, successcount, failurecount from importfile where importfileid = '{0}'", importFileId);
            // Only the first row is used; returning inside the foreach disposes the iterator,
            // which closes the reader and the command. With no row the loop ends and an exception
            // follows.
            foreach (var reader in GetReader(connection, query))
            {
                return new ImportFileResultInfo
                {
                    importFileId = importFileId,
                    TotalCount = reader.GetInt32(0),
                    SuccessCount = reader.GetInt32(1),
                    FailureCount = reader.GetInt32(2)
                };
            }

            throw new DynException(Localizable.Messages.UnepectedError_ImportFileNotFound.Text);
        }

        private static IEnumerable<IDataReader> GetReader(DynConnection connection, string query)
        {
            using (var command = new DynCommand {CommandText = query, Connection = connection})
            using (var reader = command.ExecuteReader())
            {
                // Yields the same reader after each Read, so callers must take its values before
                // moving to the next row.
                while (reader.Read())
                    yield return reader;
            }
        }

        public static ImportRecordResultInfo[] ReportErrors(ServiceClient serviceProxy, Guid importFileId)
        {
            var columnSet = new ColumnSet(true);
            var query = new QueryByAttribute
            {
                ColumnSet = columnSet,
                EntityName = "importlog"
            };
            query.Attributes.Add("importfileid");
            // The placeholder added here is replaced by the id on the next line, leaving one value
            // for the one attribute.
            query.Values.Add(new object[1]);
            query.Values[0] = importFileId;
            var resulHolder = serviceProxy.RetrieveMultiple(query);
            var resultList = new List<ImportRecordResultInfo>();
            if (resulHolder.Entities.Count > 0)
            {
                foreach (var info in resulHolder.Entities.Cast<ImportLog>().Select(log => new ImportRecordResultInfo
                    {ColumnName = log.HeaderColumn, ColumnValue = log.ColumnValue, RecordIndex = log.LineNumber.Value - 1, ErrorInfo = log.ErrorDescription, Message = string.Format(Localizable.Messages.MicrosoftDynamicsCRMErrorCodeP0DescriptionP1.Text, log.ErrorNumber.Value.ToString("X"), CrmSdk.ErrorCodes.GetErrorMessage(log.ErrorNumber.Value))}))
                {
                    resultList.Add(info);
                }
            }

            return resultList.ToArray();
        }

        public static ImportRecordResultInfo[] LoadRowLevelErrorInfo(DynConnection connection, Guid importFileId)
        { 
            // Passes the connection's organization service, which ReportErrors takes as a
            // ServiceClient.
            return ReportErrors(connection.CrmOrganizationService, importFileId);
        }

        private static ImportRecordResultInfo BuildImportResult(IDataReader reader)
        {
            return new ImportRecordResultInfo
            {
                ColumnName = reader.GetString(0),
                ColumnValue = reader.GetString(1),
                RecordIndex = reader.GetInt32(2) - 1,
                ErrorInfo = reader.GetString(3)
            };
        }
    }
}
