/*
 * Stages of an ATL script: initial, parsed, type-checked.
 */
using Selmerel.Parser;

namespace Selmerel.Parser
{
    public enum AtlScriptStatus
    {
        Initial, Parsed, TypeChecked
    }
}
