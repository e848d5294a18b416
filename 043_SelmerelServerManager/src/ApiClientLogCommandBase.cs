/*
 * Base for the API log commands: it sets their category to ApiLog, names each one after its
 * runtime type, and holds the list control they act on.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class ApiClientLogCommandBase : ServerCommandBaseWPF
    {
        public ApiClientLogCommandBase()
        {
            Category = "ApiLog";
            Name = GetType().Name;
        }
        public ApiClientLogListControlWPF ApiClientLogListControl { get; set; }

    }
}
