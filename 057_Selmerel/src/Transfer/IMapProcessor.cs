/*
 * Internal processor that maps one source record into a destination record list; the dataflow task
 * argument is optional and defaults to null.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    internal interface IMapProcessor : IProcessor
    {
        void Process(IDataObject sourceRecord, RecordList destinationRecords, IDataflowTask task = null);
    }
}
