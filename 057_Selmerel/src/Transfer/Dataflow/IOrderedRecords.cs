/*
 * Collects records through Add and returns them as key-paired RecordWithKey values from
 * GetOrderedRecords.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

interface IOrderedRecords : IProcessor, IDisposable
{
    void Add(RecordObject obj);
    IEnumerable<RecordWithKey> GetOrderedRecords();
}
