/*
 * Gets or sets the REST response options of an implementer.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface ISupportsRestResponseOptions
{
    public RestResponseOptions ResponseOptions { get; set; }
}
