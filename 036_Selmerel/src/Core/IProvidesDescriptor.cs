/*
 * Lets an object hand out its descriptor on request.
 */
namespace Selmerel.Core;

public interface IProvidesDescriptor
{
    IDescriptor GetDescriptor();
}
