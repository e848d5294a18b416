/*
 * Derives from PythonNetEnvironmentOptions and adds no members of its own.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class PythonEnvironmentManagerOptions : PythonNetEnvironmentOptions
{
}
