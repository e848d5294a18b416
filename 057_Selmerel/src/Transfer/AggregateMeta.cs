/*
 * Metadata container whose elements are AggregateMetaElement instances, each carrying an aggregate
 * function.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class AggregateMeta : MetaBase<AggregateMetaElement>
    {
    }
}
