/*
 * Identifies where a database provider factory was found or loaded from.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum DbProviderFactoryLocationType
{
    Registry,
    Plugin,
    Compiled,
    ModuleFolder,
    GAC,
    Default,
    System,
    Installed
}
