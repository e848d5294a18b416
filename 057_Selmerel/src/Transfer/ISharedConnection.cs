using System.Data;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Interface for shared dbconnection
    /// </summary>
    public interface ISharedConnection
    {
        /// <summary>
        /// Gets or sets the db connection.
        /// </summary>
        IDbConnection Connection { get; set; }

        /// <summary>
        /// Gets or sets the transaction.
        /// </summary>
        IDbTransaction Transaction { get; set; }

        /// <summary>
        /// The flowname which holds this connection
        /// </summary>
        string CheckedOutBy { get; set; }

        /// <summary>
        /// Gets a value indicating whether to use a transaction or not.
        /// </summary>
        bool UseTransaction { get; }

        /// <summary>
        /// When set, the transaction is rolled back if errors were counted.
        /// </summary>
        bool RollbackOnError { get; set; }

        /// <summary>
        /// Errors counted against this connection so far.
        /// </summary>
        int ErrorCount { get; }

        /// <summary>
        /// Isolation level used when a transaction is started.
        /// </summary>
        IsolationLevel IsolationLevel { get; set; }

        /// <summary>
        /// Defaults to one error per call.
        /// </summary>
        void IncrementErrorCount(int incrementBy=1);

        /// <summary>
        /// Acquires the DB connection
        /// </summary>
        /// <param name="acquirer">Name of object acquiring the DB connection</param>
        /// <returns>Shared DB connection</returns>
        SharedConnection Acquire(string acquirer);

        /// <summary>
        /// Returns the db connection
        /// </summary>
        void Return();
    }
}
