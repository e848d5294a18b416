/*
 * Gets or sets an element's default value, held as a string.
 */
namespace Selmerel.Core;

public interface IHasDefaultValue
{
    string DefaultValue { get; set; }
}
