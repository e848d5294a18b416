/*
 * Verification modes for a data model, where ReadAndWriteDeployment is value 0.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DataModelVerifictionMode
{
    ReadAndWriteDeployment,
    ReadOnlyDeployment,
    ForwardEngineering,
    Minimal,
    WithoutForwardEngineeringIssues
}
