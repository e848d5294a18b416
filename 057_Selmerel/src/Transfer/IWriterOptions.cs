/*
 * Verifiable writer options carrying data quality filter rules.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public interface IWriterOptions : IVerifiable
{
    DataQualityRuleList FilterRules { get; }
}
