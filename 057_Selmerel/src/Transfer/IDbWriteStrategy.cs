/*
 * Disposable processor that writes records over a connection and flushes on request, optionally
 * with another connection. It runs a drop-create or truncate step, holds a DbWriterBase writer,
 * and exposes a transaction.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IDbWriteStrategy : IProcessor, IDisposable
    {
        DbWriterBase Writer { get; set; }

        IDbConnection Connection { get; set; }

        IDbTransaction Transaction { get; }

        void Flush(IDbConnection connection = null);

        void Write(RecordObject record);

        void ExecuteDropCreateOrTruncate();
    }
}
