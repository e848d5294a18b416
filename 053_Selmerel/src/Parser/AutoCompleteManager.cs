/*
 * An abstract base that keeps the NetInterpreter for its subclasses and requires each one to map
 * an expression string to an AutoCompleteInfo.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public abstract class AutoCompleteManager
	{
		protected readonly NetInterpreter Interpreter;

		public AutoCompleteManager(NetInterpreter interpreter)
		{
			Interpreter = interpreter;
		}

		public abstract AutoCompleteInfo GetInfo(string expression);
	}
}
