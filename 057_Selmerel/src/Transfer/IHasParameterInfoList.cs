/*
 * Exposes a read-only ParameterInfoList of parameters.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IHasParameterInfoList
{
    ParameterInfoList Parameters { get; }
}
