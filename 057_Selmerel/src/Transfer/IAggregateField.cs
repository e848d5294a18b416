/*
 * Layout field that also carries a readable and settable aggregate function.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface IAggregateField : ILayoutField
	{
		AggregateMapFunctionType AggregateFunction { get; set; }
	}
}
