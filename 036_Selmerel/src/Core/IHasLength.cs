/*
 * Gets or sets a length, held as a 64-bit integer.
 */
namespace Selmerel.Core;

public interface IHasLength
{
    long Length { get; set; }
}
