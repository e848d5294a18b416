/*
 * Empty root type for action configuration states, with no data of its own.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Actions
{
    public class BaseActionState
    {
        public BaseActionState() { }
    }
}
