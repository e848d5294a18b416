/*
 * Holds an init-only column and a settable name, exposed through INamed.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class AggregateField : INamed
    {
        public string Column { get; init; }

        public string Name { get; set; }
    }
}
