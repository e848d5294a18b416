/*
 * Denormalization either by sequence or by pivot value.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DenormalizeType
{
    SequenceBased,
    PivotValueBased,
}
