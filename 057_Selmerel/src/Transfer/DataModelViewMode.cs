/*
 * View modes for a data model, where Entity is the default.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DataModelViewMode
{
    Entity,
    Keys,
    Elements,
    Instances,
    Schema
}
