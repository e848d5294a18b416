/*
 * Enumerable set of named project parameters. A parameter can be looked up by name or by value and
 * type, and new ones can be added. Parameterize converts a value of a given type, and Resolve
 * converts a string back.
 */
namespace Selmerel.Core;

public interface IProjectParameterFile : IEnumerable<ProjectParameter>
{
    ProjectParameter this[string name] { get; }

    IEnumerable<ProjectParameter> SingleValues { get; }

    ProjectParameter GetParameterForValue(object value, ProjectParameterType type);
    bool Contains(string name);
    bool ContainsValue(object value, ProjectParameterType type);
    void AddParameter(ProjectParameter parameter);

    string Parameterize(string value, ProjectParameterType type);
    string Resolve(string value);
}
