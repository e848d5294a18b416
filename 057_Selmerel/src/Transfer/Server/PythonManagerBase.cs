/*
 * Base for Python managers, supplying the fixed interpreter path that PythonManager passes to
 * every PyProcess it creates.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

internal abstract class PythonManagerBase : NullServerComponent
{
    protected const string ExecutablePath = "C:\\Program Files\\Selmerel Software\\Softwares\\Python311\\python.exe";
    protected PythonManagerBase(IServerComponentHost host, ErrorInfo errorInfo = null!) : base(host, errorInfo)
    {
    }
}
