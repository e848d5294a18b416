/*
 * Adds nothing to AtlServerObject; each instance still gets a new Guid Id.
 */
namespace Selmerel.Transfer;

public class AtlServerReader : AtlServerObject
{
}
