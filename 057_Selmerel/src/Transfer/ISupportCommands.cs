/*
 * Supplies the array of page commands an implementer offers.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ISupportCommands
    {
        ICommand[] GetPageCommands();
    }
}
