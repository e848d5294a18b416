/*
 * Builds filter parsed parameter info without arguments, so input comes from the implementing
 * object.
 */
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Server;

public interface IParameterParser
{
    FilterParsedParameterInfo BuildParameterInfo();
}
