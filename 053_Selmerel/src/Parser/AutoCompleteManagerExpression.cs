/*
 * The expression variant of the autocomplete manager hands the interpreter to the base class, and
 * its GetInfo throws NotSupportedException for every input.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System;

namespace Selmerel.Parser
{
	public class AutoCompleteManagerExpression : AutoCompleteManager
	{
		public AutoCompleteManagerExpression(NetInterpreter interpreter) : base(interpreter)
		{
		}

		public override AutoCompleteInfo GetInfo(string expression)
		{
			throw new NotSupportedException();
		}
	}
}
