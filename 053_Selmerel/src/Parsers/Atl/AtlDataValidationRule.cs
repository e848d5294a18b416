/*
 * Holds a rule's expression, optional message and description, and its warning-or-error severity;
 * visiting touches only the expression.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlDataValidationRule : AtlBase
{
	public AtlExpression RuleExpression { get; set; }
	public AeConstant ErrorMessage { get; set; }
	public AeConstant Description { get; set; }
	public bool IsWarning { get; set; }
	
	public override void Accept(AtlVisitor visitor)
	{
		RuleExpression?.Accept(visitor);
	}
}
