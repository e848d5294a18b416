/*
 * Chooses between default and specified schema usage for DynGp, where Default is 0.
 */
using System;

namespace Selmerel.DynamicsGp;

[Serializable]
public enum DynGpSchemaUsage
{
    Default,
    Specified
}
