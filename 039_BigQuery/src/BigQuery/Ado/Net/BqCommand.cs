using System;
using System.Data;
using System.Data.Common;

namespace BigQuery.Ado.Net
{
	/// <summary>
	/// Command that hands execution to the connection's client. Cancel, Prepare and parameter
	/// creation throw instead of doing anything.
	/// </summary>
	public class BqCommand : DbCommand
	{
		/// <summary>
		/// Checked by the reader before every value read and Read call. When true, those calls
		/// throw.
		/// </summary>
		internal bool Cancelled;

        /// <summary>
        /// Gets or sets the text command to run against the data source.
        /// </summary>
        public override string CommandText { get; set; }

        /// <summary>
        /// Gets or sets the wait time before terminating the attempt to execute a command and generating an error.
        /// </summary>
        public override int CommandTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how the CommandText property is to be interpreted.
        /// </summary>
        public override CommandType CommandType { get; set; }

        /// <summary>
        /// Gets or sets how command results are applied to the DataRow when used by the Update method of the DbDataAdapter.
        /// </summary>
        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>
        /// Gets or sets the System.Data.Common.DbConnection used by this instance of the System.Data.Common.DbCommand.
        /// </summary>
        protected override DbConnection DbConnection { get; set; }

        /// <summary>
        /// Gets the collection of System.Data.Common.DbParameter objects.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection { get; } = new BqParameterCollection();

        /// <summary>
        /// Gets or sets the System.Data.Common.DbTransaction within which this System.Data.Common.DbCommand object executes.
        /// </summary>
        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the command object should be visible in a customized interface control.
        /// </summary>
        public override bool DesignTimeVisible { get => false; set { } }

        /// <summary>
        /// Attempts to cancel the execution of the System.Data.Common.DbCommand.
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public override void Cancel()
        {
			throw new NotSupportedException();
        }

        /// <summary>
        /// Executes a SQL statement against the connection and returns the number of rows affected.
        /// </summary>
        /// <returns>The number of rows affected.</returns>
        public override int ExecuteNonQuery()
        {
	        // The connection is cast with "as", so a connection of another type arrives as null
	        // and fails only once the client is used.
	        BqNonQuery bqNonQuery = new BqNonQuery(Connection as BqConnection, this);
	        return bqNonQuery.Execute();
        }

        /// <summary>
        /// Executes the query and returns the total number of rows in its result.
        /// </summary>
        /// <returns>The total number of rows in the result.</returns>
        public override object ExecuteScalar()
        {
	        // The result is the total row count of the query as an int, not the value of the first
	        // cell.
	        BqNonQuery bqNonQuery = new BqNonQuery(Connection as BqConnection, this);
	        return bqNonQuery.ExecuteScalar();
        }

        /// <summary>
        /// Creates a prepared (or compiled) version of the command on the data source.
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public override void Prepare()
        {
			throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a new instance of a System.Data.Common.DbParameter object.
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        protected override DbParameter CreateDbParameter()
        {
			throw new NotSupportedException();
        }

        /// <summary>
        /// Executes the command text against the connection.
        /// </summary>
        /// <returns>A reader over the query results.</returns>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The query runs in the reader's constructor, so query errors surface here rather than
            // on the first Read. The behavior flags are ignored.
            return new BqDataReader(Connection as BqConnection, CommandText, this);
		}
    }
}
