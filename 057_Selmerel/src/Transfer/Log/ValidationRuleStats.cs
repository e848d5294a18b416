using Selmerel.Core;

namespace Selmerel.Transfer.Log;

/// <summary>
/// The pass and fail counts of one validation rule as written to the log's data profile. The
/// statistics object is the rule's own, so the counts are those of the run when the profile is
/// written.
/// </summary>
public class ValidationRuleStats
{
	public ValidationRuleStats()
	{
	}

	public ValidationRuleStats(ValidationRule rule)
	{
		Description = rule.Description;
		IsActive = rule.IsActive;
		IsWarning = rule.IsWarning;
		FieldName = rule.FieldName;
		Statistics = rule.Statistics;
	}

	public string Description { get; set; }

	public bool IsActive { get; set; }

	public bool IsWarning { get; set; }

	public string FieldName { get; set; }

	public ValidationRuleSummary Statistics { get; set; } = new();
}
