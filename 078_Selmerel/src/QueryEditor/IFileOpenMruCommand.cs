/*
 * Command with a name that carries a file path and a project path.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    public interface IFileOpenMruCommand : ICommand, INamed
    {
        string FilePath { get; set; }
        string ProjectPath { get; set; }
    }
}
