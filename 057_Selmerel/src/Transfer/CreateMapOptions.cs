/*
 * Carries the inputs for creating a map: the target map, auto-mapper match type, map action, start
 * and end paths, and transaction.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class CreateMapOptions
{
    public FlowDocumentItemMap Map { get; set; }

    public AutoMapperMatchType AutoMapperMatchType { get; set; }

    internal MapCreateAction MapAction { get; set; }

    public ObjectPath Start { get; set; }

    public ObjectPath End { get; set; }

    public FlowDocumentTransaction Transaction { get; set; }
}
