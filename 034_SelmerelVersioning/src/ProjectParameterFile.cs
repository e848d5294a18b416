using Selmerel.Core;

namespace Selmerel.Versioning
{
    public partial class ProjectParameterFile : PersistableBase, IProjectParameterFile
    {
        /// <inheritdoc />
        public ProjectParameterList Parameters { get; set; } = new ProjectParameterList();
    }
}
