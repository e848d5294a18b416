/*
 * Builds a dependency list for an expression, given either as one string or as a string
 * collection, with an interpreter's help.
 */
using System.Collections.Specialized;

namespace Selmerel.Core.Functions
{
	public interface IDependencyBuilder
	{
		DependencyList GetDependencies(string expression, IInterpreter interpreter);

		DependencyList GetDependencies(StringCollection expression, IInterpreter interpreter);
	}
}
