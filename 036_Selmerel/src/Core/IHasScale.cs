/*
 * Gets or sets the decimal length of an element, as an int.
 */
namespace Selmerel.Core;

public interface IHasScale
{
    int DecimalLength { get; set; }
}
