/*
 * Named collection of ProjectParameter entries with no members of its own.
 */
namespace Selmerel.Core
{
    public class ProjectParameterList : NamedObjectList<ProjectParameter>
    {
    }
}
