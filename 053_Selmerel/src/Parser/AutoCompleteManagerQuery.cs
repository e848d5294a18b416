/*
 * The query variant of the autocomplete manager stores an IDbDataModel alongside the interpreter
 * held by the base class, and its GetInfo throws NotSupportedException whatever expression it
 * receives.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using System;

namespace Selmerel.Parser
{
	public class AutoCompleteManagerQuery : AutoCompleteManager
	{
		private readonly IDbDataModel Model;

		public AutoCompleteManagerQuery(NetInterpreter interpreter, IDbDataModel model) : base(interpreter)
		{
			Model = model;
		}

		public override AutoCompleteInfo GetInfo(string expression)
		{
			throw new NotSupportedException();
		}
	}
}
