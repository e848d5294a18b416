/*
 * Contract for a control exposing an OnAuthListChanged event.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.WindowsControls
{
    public interface IAzureSQLConnectionControl
    {
        event AuthListChanged OnAuthListChanged;
    }
}
