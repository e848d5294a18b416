using System.Data;
using System.Data.Common;
using Selmerel.Localization;
using SfRowStatus = Salesforce.Ado.Net.SalesforceRestV1.SfRowStatus;

namespace Salesforce.Ado.Net.Legacy
{
    /// <summary>
    /// Read-only command: only reader-based execution reaches the service.
    /// </summary>
    public class SfCommand : DbCommand
    {
        internal bool Cancelled;

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }


        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        public override bool DesignTimeVisible
        {
            get => false;
            set { }
        }

        /// <summary>
        /// Returns/sets the number of command executions to occur if an array of parameter values are used. 
        /// </summary>
        public int ArrayBindCount { get; set; }


        public override UpdateRowSource UpdatedRowSource { get; set; }

        public override void Cancel()
        {
            // Makes no service call; it only sets the flag.
            Cancelled = true;
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SfParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The behavior argument is not passed on. A connection that is not an SfConnection
            // reaches the reader as null.
            return new SfDataReader(Connection as SfConnection, CommandText) { Command = this };
        }

        public override int ExecuteNonQuery()
        {
            // Every non-query call throws, whatever the command text.
            throw new SfException(Localizable.Messages.SalesforceConnectorDoesNotSupportInsertUpdateAndDeleteStatements_YouCanOnlyRunSOQLQueries.Text);
        }

        public override object ExecuteScalar()
        {
            // By default, returns the first column of the first row in the result set 
            // returned by the query. Extra columns or rows are ignored.
            using (var dr = ExecuteReader())
            {
                // Returns null when there is no row or no column. A DBNull cell is returned as is.
                return dr.Read() && dr.FieldCount > 0 ? dr[0] : null;
            }
        }

        /// <summary>
        /// Intentionally empty: there is nothing to prepare on the client.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameterCollection DbParameterCollection { get; } = new SfParameterCollection();

        /// <summary>
        /// Used to obtain the results of statement batching.
        /// </summary>
        public SfRowStatus[] ArrayBindStatus { get; } = new SfRowStatus[0];
    }
}
