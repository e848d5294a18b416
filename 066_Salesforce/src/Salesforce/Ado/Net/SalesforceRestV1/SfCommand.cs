/*
 * Wraps a SOQL query string as an ADO.NET command. Executing it builds an SfDataReader over the
 * command's SfConnection, and that reader runs the query when it is constructed. Cancel only sets
 * a flag, which the reader checks in Read and in its typed getters. Non-query execution always
 * throws.
 */
using System;
using System.Data;
using System.Data.Common;
using static Selmerel.Localization.Localizable;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfCommand : DbCommand
    {
        /// <summary>
        /// Set by Cancel and never reset here. Once it is true, the reader's next state check
        /// throws SfException.
        /// </summary>
        internal bool Cancelled;

        /// <summary>
        /// SOQL query
        /// </summary>
        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; } = 0;

        public override CommandType CommandType { get; set; }

        protected override DbConnection DbConnection { get; set; }


        protected override DbParameterCollection DbParameterCollection { get; } = new SfParameterCollection();

        protected override DbTransaction DbTransaction { get; set; }

        public override bool DesignTimeVisible
        {
            get => false;
            set { }
        }

        public int ArrayBindCount { get; set; }

        public SfRowStatus[] ArrayBindStatus { get; } = Array.Empty<SfRowStatus>();

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public override void Cancel() => this.Cancelled = true;

        protected override DbParameter CreateDbParameter() => new SfParameter();

        /// <summary>
        /// The behavior argument is ignored. The connection must already be open, or the reader's
        /// constructor throws SfException.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) =>
            new SfDataReader((object)this.Connection as SfConnection, this.CommandText)
            { 
                Command = this 
            };

        public override int ExecuteNonQuery() =>
            throw new SfException(
                Messages.SalesforceConnectorDoesNotSupportInsertUpdateAndDeleteStatements_YouCanOnlyRunSOQLQueries.Text);

        public override object ExecuteScalar()
        {
            // Disposing the reader also closes the connection it ran on, so the connection is
            // Closed when ExecuteScalar returns.
            using (var reader = this.ExecuteReader())
            {
                return reader.Read() && reader.FieldCount > 0 ? reader[0] : null;
            }
        }

        public override void Prepare()
        {
        }
    }
}
