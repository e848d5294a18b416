/*
 * Deletes the rows matched by a DML statement's WHERE clause through a server-side bulk delete job
 * and reports how many were removed. Execute turns the statement into a key retrieval query,
 * converts it to a QueryExpression and submits it as a job. It then blocks in WaitForCompletion,
 * which polls the job's bulkdeleteoperation row through GetDeleteStatus every 100 ms for up to 120
 * seconds. Connection and Dml come from BulkOperationBase.
 */
using System;
using System.ServiceModel;
using System.Threading;
using Selmerel.Oql;
using Selmerel.Oql.Ado;
using Selmerel.Core;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Selmerel.Localization;

namespace DynamicsCrm.Ado.Net
{
    internal class BulkDelete : BulkOperationBase
    {
        public BulkDelete(DynConnection connection, OqlDelete delete)
            : base(connection, delete)
        {
        }

        public int Execute()
        {
            var connection = Connection;
            // The cast requires a statement with a WHERE clause; the key retrieval query becomes
            // the job's only query and so selects the rows the job deletes.
            var statement = ((OqlDmlWithWhere) Dml).BuildKeyRetrievalQuery();
            var oqlQuery = (OqlQuery) Oql.GetOqlDom(connection.DataModelContext, statement);

            var builder = new DynCrmFetchBuilder();
            var query = builder.BuildQueryExpression(oqlQuery);

            // The job starts at once, sends no email and has no recurrence, so it runs one time;
            // its name combines the table name and the current time.
            var request = new BulkDeleteRequest
            {
                JobName = string.Format(Localizable.Strings.
                    LorlaviaBulkDeleteForTableP0P1, Dml.Table.Path.Meta.Name, DateTime.Now.ToString()),
                QuerySet = new[] {query},
                StartDateTime = DateTime.Now,
                SendEmailNotification = false,
                ToRecipients = new Guid[0],
                CCRecipients = new Guid[0],
                RecurrencePattern = string.Empty,
            };

            try
            {
                var response = (BulkDeleteResponse)connection.CrmOrganizationService.Execute(request);
                return WaitForCompletion(response);
            }
            catch (FaultException<OrganizationServiceFault> ex)
            {
                // Service faults are rethrown as DynException carrying the server's own message.
                throw new DynException(ex.Detail.Message, ex);
            }
        }

        private int WaitForCompletion(BulkDeleteResponse response)
        {
            const int Timeout = 120; // seconds
            var started = DateTime.Now;
            // The timeout is checked before every poll; on expiry the message carries the JobId so
            // the job can still be looked up afterwards.
            Thread.Sleep(100);

            BulkDeleteStatus status;
            while (true)
            {
                var elapsed = DateTime.Now - started;
                if (elapsed.TotalSeconds > Timeout)
                    throw new DynException(string.Format(Localizable.Messages.
                        TimeoutExpiredWaitingForTheDeleteOperationToComplete_DeleteMayStillBeRunningAndWillCompleteSoon_CheckStatusByQueryingBulkdeleteoperationForJobId.Text, response.JobId));

                status = GetDeleteStatus(response.JobId);

                // A missing row (null) or any State other than 3 counts as still running; once the
                // loop breaks, status is non-null, so SuccessCount can be read.
                if (status != null && status.State == 3) break;

                Thread.Sleep(100);
            }

            return status.SuccessCount;
        }

        private BulkDeleteStatus GetDeleteStatus(Guid jobId)
        {
            // The job row is found by asyncoperationid matching the response's JobId, and
            // Convert.ToInt32 reads each column by its position in the select list.
            var query = string.Format("select statuscode, statecode, successcount, failurecount from " +
                "bulkdeleteoperation where asyncoperationid = '{0}'", jobId);

            var command = new DynCommand {CommandText = query, Connection = Connection};
            using (var reader = command.ExecuteReader())
            {
                if (reader.Read())
                    return new BulkDeleteStatus
                    {
                        Status = Convert.ToInt32(reader[0]),
                        State = Convert.ToInt32(reader[1]),
                        SuccessCount = Convert.ToInt32(reader[2]),
                        FailureCount = Convert.ToInt32(reader[3])
                    };

                return null;
            }
        }

        private class BulkDeleteStatus
        {
            public int FailureCount;
            public int State;
            public int Status;
            public int SuccessCount;
        }
    }
}
