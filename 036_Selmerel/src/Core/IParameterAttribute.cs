/*
 * Exposes the label text for a parameter through a read-only property.
 */
namespace Selmerel.Core;

public interface IParameterAttribute
{
    string ParameterLabel { get; }
}
