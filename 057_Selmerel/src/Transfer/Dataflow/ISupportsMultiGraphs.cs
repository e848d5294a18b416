/*
 * Internal contract holding a settable list of graph strings and the outbound metadata object.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal interface ISupportsMultiGraphs
    {
        List<string> Graphs { get; set; }
        IMetaObject OutboundMeta { get; set; }
    }
}
