/*
 * Gets or sets a Guid that identifies the object.
 */
namespace Selmerel.Core;

public interface IHasUniqueId
{
    Guid UniqueId { get; set; }
}
