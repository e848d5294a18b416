/*
 * Exposes a settable, mutable list of commands held by an object.
 */
using System.Collections.Generic;

namespace Selmerel.IDE
{
    public interface IContainsCommands
    {
        List<CommandBaseWPF> Commands { get; set; }
    }
}
