/*
 * Metadata for an aggregate function, naming its instance class.
 */
#nullable enable
using System.Linq.Expressions;

namespace Selmerel.Core;

public interface IAggregateFunctionMeta : IMetaFunction
{
    string InstanceClassName { get; }

}
