/*
 * Whether a delete writes its script to a file or executes it.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DeleteActionType
{
    WriteScriptToFile,
    ExecuteScript
}
