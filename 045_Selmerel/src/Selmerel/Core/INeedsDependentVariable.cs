/*
 * Marks a component that needs a dependent variable, which it identifies both by index and by
 * name.
 */
namespace Selmerel.Core
{
    public interface INeedsDependentVariable
    {
        int DependentVariableIndex { get; set; }
        string DependentVariableName { get; set; }
    }
}
