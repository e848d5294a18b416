/*
 * Toolbox exposing its groups in a string-keyed dictionary that callers can modify.
 */
using System.Collections.Generic;

namespace Selmerel.TransferControls
{
    public interface IToolbox
    {
        Dictionary<string, ToolboxGroup> Groups { get; }
    }
}
