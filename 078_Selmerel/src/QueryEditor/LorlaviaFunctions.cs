/*
 * Pairs a rule function list with the local time of its creation.
 */
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor;

public class LorlaviaFunctions
{
    public List<RuleFunction> Functions;
    public DateTime GeneratedOn = DateTime.Now;
}
