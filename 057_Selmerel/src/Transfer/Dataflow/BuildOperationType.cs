/*
 * Record-building modes; BuildOneRecordPerOutput is labelled One Record Per Input, so names and
 * labels differ.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public enum BuildOperationType
{
    [EnumDescription("One Record Per Input")]
    BuildOneRecordPerOutput,
    [EnumDescription("One Record Per Transaction")]
    BuildAllRecordsInASingleOutput,
}
