/*
 * Supplies headers as name-to-value strings for a Python server request.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.PythonServer;

public interface IHeaderProvider
{
    Dictionary<string, string> GetHeaders();
}
