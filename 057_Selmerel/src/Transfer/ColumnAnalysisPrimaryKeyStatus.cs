/*
 * Primary key candidate states in column analysis: active, or eliminated for lacking references or
 * for being nullable.
 */
namespace Selmerel.Transfer;

public enum ColumnAnalysisPrimaryKeyStatus
{
    Active,
    EliminatedNoReferences,
    EliminatedNullable
}
