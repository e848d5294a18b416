/*
 * Builds WHERE and ORDER BY expression lists from the same ParamExpressionGenerationInfo input,
 * plus a parameterless BuildInfo step.
 */
namespace Selmerel.Core
{
	public interface IBuildDynamicExpressions
	{
		SqlExpressionList BuildWhereClauseExpressions(ParamExpressionGenerationInfo info);
		SqlExpressionList BuildOrderByClauseExpressions(ParamExpressionGenerationInfo info);
		void BuildInfo();
	}
}
