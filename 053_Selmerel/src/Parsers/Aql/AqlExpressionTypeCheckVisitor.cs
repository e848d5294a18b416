/*
 * Type-checks AQL expressions by reusing the base expression type checker with the given
 * interpreter and a false flag, and keeps a case-insensitive table of the aggregate names SUM,
 * COUNT, AVG, MIN and MAX.
 */
using System;
using System.Collections.Generic;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql
{
  public class AqlExpressionTypeCheckVisitor : AeTypeCheckVisitor
  {
    public AqlExpressionTypeCheckVisitor(NetInterpreter interpreter) : base(interpreter, false)
    {
    }

    private static readonly Dictionary<string, string> AggregateFunctions = new(StringComparer.OrdinalIgnoreCase)
    {
      {"SUM", string.Empty},
      {"COUNT", string .Empty},
      {"AVG", string .Empty},
      {"MIN", string.Empty},
      {"MAX", string.Empty}
    };

    private bool IsAggregateFunction(string functionName)
    {
      return AggregateFunctions.ContainsKey(functionName);
    }

  }
}
