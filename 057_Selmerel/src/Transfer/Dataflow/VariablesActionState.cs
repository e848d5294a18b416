/*
 * Holds the list of variable parameters for a variables action; the list starts out empty.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class VariablesActionState
{
	public List<VariableParameter> Parameters { get; set; } = new List<VariableParameter>();
}
