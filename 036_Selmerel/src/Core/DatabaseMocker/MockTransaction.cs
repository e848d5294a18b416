/*
 * Stands in for a database transaction: Dispose and Commit do nothing, Rollback throws, and
 * Connection and IsolationLevel keep their default values.
 */
using System;
using System.Data;

namespace Selmerel.Core.DatabaseMocker
{
    public class MockTransaction : IDbTransaction
    {
        public void Dispose()
        {
        }

        public void Commit()
        {
        }

        public void Rollback()
        {
            throw new NotImplementedException();
        }

        public IDbConnection Connection { get; }
        public IsolationLevel IsolationLevel { get; }
    }
}
