/*
 * Narrows a validation rule to one column: it visits that column before the rule and, after the
 * base Boolean check, verifies that the column exists in the previous command's metadata.
 */
using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

public class AtlDataQualityRuleField : AtlDataQualityRule
{
	public AtlColumn RuleField { get; set; }
	
	public override void Accept(AtlVisitor visitor)
	{
		RuleField?.Accept(visitor);
		base.Accept(visitor);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		base.OnVerify(script, previousCommand);
		script.VerifyElementExists(RuleField, previousCommand.Meta);
	}
}
