using System.Collections;
using Selmerel.Core;

namespace Selmerel.Versioning
{
    public partial class ProjectParameterFile : PersistableBase, IProjectParameterFile
    {
        /// <inheritdoc />
        public ProjectParameterList Parameters { get; set; } = new ProjectParameterList();

        /// <summary>
        /// An unknown name throws, as the list's name indexer does.
        /// </summary>
        public ProjectParameter this[string name] => Parameters[name];

        /// <summary>
        /// Every parameter but the database ones, whose value is a whole connection rather than one
        /// value.
        /// </summary>
        public IEnumerable<ProjectParameter> SingleValues =>
            Parameters.Where(parameter => parameter.ParameterType != ProjectParameterType.DbInfo);

        /// <summary>
        /// The first parameter of the given type whose value equals the given value, or null.
        /// </summary>
        public ProjectParameter GetParameterForValue(object value, ProjectParameterType type)
        {
            return Parameters.FirstOrDefault(parameter => parameter.ParameterType == type && parameter.ValueEquals(value));
        }

        public bool Contains(string name) => Parameters.Contains(name);

        public bool ContainsValue(object value, ProjectParameterType type) => GetParameterForValue(value, type) != null;

        public void AddParameter(ProjectParameter parameter)
        {
            Parameters.Add(parameter);
        }

        /// <summary>
        /// A literal that a parameter of the type holds becomes that parameter's reference; any
        /// other value comes back unchanged.
        /// </summary>
        public string Parameterize(string value, ProjectParameterType type)
        {
            var parameter = GetParameterForValue(value, type);
            return parameter == null ? value : parameter.Parameterize(value);
        }

        /// <summary>
        /// Each parameter in turn replaces its own references; a parameter that finds none leaves the
        /// value as it is.
        /// </summary>
        public string Resolve(string value)
        {
            foreach (ProjectParameter parameter in Parameters)
            {
                value = parameter.Resolve(value) ?? value;
            }

            return value;
        }

        public IEnumerator<ProjectParameter> GetEnumerator() => ((IEnumerable<ProjectParameter>)Parameters).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
