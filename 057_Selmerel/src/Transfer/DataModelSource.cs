/*
 * Where a data model comes from: built automatically, specified, or based on a connection.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DataModelSource
{
    AutoBuild,
    UseSpecified,
    UseConnectionBasedModel,
}
